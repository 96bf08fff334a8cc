/*
 * Reads a world-transform change and applies it to the image's Graphics during playback. XFORM is
 * a six-float layout that converts both ways with a GDI+ Matrix, in the order M11, M12, M21, M22,
 * Dx, Dy, which matches Matrix.Elements.
 */
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_ModifyWorldTransform : EMFRecord
    {
    
        [DllImport("gdi32.dll")]
        private static extern bool ModifyWorldTransform(IntPtr hdc,[In] ref XFORM lpXform, ModifyWorldTransformMode iMode);
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_MODIFYWORLDTRANSFORM;
            }
        }
        public Matrix Transform { get; set; }
        public ModifyWorldTransformMode Mode { get; set; }
        public EMR_ModifyWorldTransform(EMFReader es, int size)
        {
            Transform = es.Read_Xform();
            // 32 is the 8-byte header plus the six 4-byte floats read by Read_Xform; the mode
            // DWORD adds 4 more.
            int position = 32;
            Mode = (ModifyWorldTransformMode)es.Read_UINT32();
            position = position + 4;
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        {
            ModifyWorldTransformMode mode = Mode;
            switch (mode)
            {
                // The identity mode only calls UpdateGraphicsTransform. The set mode makes the
                // same call before it prepends the record's matrix.
                case ModifyWorldTransformMode.MWT_IDENTITY:
                    img.UpdateGraphicsTransform();
                    break;
                case ModifyWorldTransformMode.MWT_LEFTMULTIPLY:
                    // Prepend applies the record's matrix to points before the existing transform.
                    // Append, used in the next case, applies it after.
                    img.Graphics.MultiplyTransform(this.Transform, MatrixOrder.Prepend);
                    break;
                case ModifyWorldTransformMode.MWT_RIGHTMULTIPLY:
                    img.Graphics.MultiplyTransform(this.Transform, MatrixOrder.Append);
                    break;
                case ModifyWorldTransformMode.MWT_SETITENTITY:
                    img.UpdateGraphicsTransform();
                    img.Graphics.MultiplyTransform(this.Transform, MatrixOrder.Prepend);
                    break;
                // Unknown mode values leave the transform unchanged.
                default:
                    break;
            }
        }

        public override string ToString()
        {
            return String.Format("ModifyWorldTransform (Mode={0}, Transform={1})", Mode.ToString(),Transform.ToString() );
        }
    }
    internal struct XFORM
    {
        public float M11;
        public float M12;
        public float M21;
        public float M22;
        public float Dx;
        public float Dy;
        public XFORM(float m11, float m12, float m21, float m22, float dx, float dy)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            Dx = dx;
            Dy = dy;
        }
        /// <summary>
        /// Elements returns a new array, which holds the six values in the same order as the
        /// fields.
        /// </summary>
        public XFORM(Matrix m)
        {
            float[] matrixElements = m.Elements;
            this.M11 = matrixElements[0];
            this.M12 = matrixElements[1];
            this.M21 = matrixElements[2];
            this.M22 = matrixElements[3];
            this.Dx = matrixElements[4];
            this.Dy = matrixElements[5];
        }

        /// <summary>
        /// Each conversion builds a new Matrix, which the caller then owns.
        /// </summary>
        public static implicit operator Matrix(XFORM xf)
        {
            return new Matrix( xf.M11, xf.M12, xf.M21, xf.M22,xf.Dx,xf.Dy);
        }

        public static implicit operator XFORM(Matrix m)
        {
            float[] matrixElements = m.Elements;
            return new XFORM(matrixElements[0], matrixElements[1], matrixElements[2], matrixElements[3],matrixElements[4], matrixElements[5]);
        }
    }
}
