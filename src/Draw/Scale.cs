/*
 * Holds a pair of horizontal and vertical scale factors as a mutable value type. The arithmetic
 * operators delegate to Add, Subtract, Multiply and Divide, which work on each axis separately.
 * Equality compares both floats exactly. The identity (1, 1) serves as Empty, and ScaleConverter
 * supplies string parsing and designer support through the TypeConverter attribute.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw
{
    [Serializable]
    [ComVisible(true)]
    [TypeConverter(typeof(ScaleConverter))]
    public struct Scale
    {
        /// <summary>
        /// Empty is the identity factor, not zero, so IsEmpty tests for 1 on both axes. A
        /// default-constructed Scale holds (0, 0) and is not Empty.
        /// </summary>
        public static readonly Scale Empty = new Scale(1.0f, 1.0f);
        private float xscale;
        private float yscale;
        public Scale(Scale scale)
        {
            xscale = scale.xscale;
            yscale = scale.yscale;
        }
        public Scale(SizeF size)
        {
            xscale = size.Width;
            yscale = size.Height;
        }
        public Scale(PointF pt)
        {
            xscale = pt.X;
            yscale = pt.Y;
        }
        public Scale(float xScale, float yScale)
        {
            xscale = xScale;
            yscale = yScale;
        }
        public static Scale operator +(Scale sz1, Scale sz2)
        {
            return Add(sz1, sz2);
        }
        public static Scale operator -(Scale sz1, Scale sz2)
        {
            return Subtract(sz1, sz2);
        }
        public static Scale operator *(Scale sz1, Scale sz2)
        {
            return Multiply(sz1, sz2);
        }
        public static Scale operator /(Scale sz1, Scale sz2)
        {
            return Divide(sz1, sz2);
        }
        public static bool operator ==(Scale sz1, Scale sz2)
        {
            // The comparison is exact, so factors reached by different arithmetic may compare
            // unequal even when they print the same.
            return sz1.xscale == sz2.xscale && sz1.yscale == sz2.yscale;
        }
        public static bool operator !=(Scale sz1, Scale sz2)
        {
            return !(sz1 == sz2);
        }
        public static explicit operator PointF(Scale scale)
        {
            return new PointF(scale.xscale, scale.yscale);
        }
        public static explicit operator SizeF(Scale scale)
        {
            return new SizeF(scale.xscale, scale.yscale);
        }
        [Browsable(false)]
        public bool IsEmpty => xscale == 1f && yscale == 1f;

        public float XScale
        {
            get
            {
                return xscale;
            }
            set
            {
                xscale = value;
            }
        }
        public float YScale
        {
            get
            {
                return yscale;
            }
            set
            {
                yscale = value;
            }
        }
        public static Scale Add(Scale left, Scale right)
        {
            return new Scale(left.XScale + right.XScale, left.YScale + right.YScale);
        }
        public static Scale Subtract(Scale left, Scale right)
        {
            return new Scale(left.XScale - right.XScale, left.YScale - right.YScale);
        }
        /// <summary>
        /// Componentwise, so (2, 3) * (0.5, 4) gives (1, 12).
        /// </summary>
        public static Scale Multiply(Scale left, Scale right)
        {
            return new Scale(left.XScale * right.XScale, left.YScale * right.YScale);
        }
        public static Scale Divide(Scale left, Scale right)
        {
            // A zero on either axis rejects the whole division, so (4, 4) / (2, 0) throws instead
            // of returning an infinity on one axis.
            if (right.XScale == 0f || right.YScale == 0f)
            {
                throw new ArgumentException(nameof(right));
            }
            return new Scale(left.XScale / right.XScale, left.YScale / right.YScale);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public PointF ToPointF()
        {
            return (PointF)this;
        }
        public SizeF ToSizeF()
        {
            return (SizeF)this;
        }
        /// <summary>
        /// Truncates toward zero, so (2.7, 1.9) becomes (2, 1).
        /// </summary>
        public Size ToSize()
        {
            return Size.Truncate(ToSizeF());
        }
        public override string ToString()
        {
            string[] array = new string[5];
            array[0] = "{X=";
            // Uses the current culture, so in a culture with a decimal comma 1.5 prints as 1,5 and
            // the text reads {X=1,5, Y=2}.
            array[1] = xscale.ToString(CultureInfo.CurrentCulture);
            array[2] = ", Y=";
            array[3] = yscale.ToString(CultureInfo.CurrentCulture);
            array[4] = "}";
            return string.Concat(array);
        }
    }
}
