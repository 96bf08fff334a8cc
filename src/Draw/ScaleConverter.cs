/*
 * Lets designers and property grids convert Scale to and from text and code. Text is parsed as two
 * floats separated by the culture's list separator, and ConvertTo builds an InstanceDescriptor.
 * CreateInstance and GetProperties let a property grid edit XScale and YScale as sub-properties
 * and rebuild the struct.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace EVRALIX.Draw
{
	internal class ScaleConverter : System.ComponentModel.TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (!(sourceType == typeof(string)))
			{
				return base.CanConvertFrom(context, sourceType);
			}
			return true;
		}

		/// <summary>
		/// InstanceDescriptor support is declared; ConvertTo builds it from the two-float
		/// constructor.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (!(destinationType == typeof(InstanceDescriptor)))
			{
				return base.CanConvertTo(context, destinationType);
			}
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is Scale)
			{
				Scale scale = (Scale)value;
				ConstructorInfo constructor = typeof(Scale).GetConstructor(new Type[2] { typeof(float), typeof(float) });
				if (constructor != null)
				{
					return new InstanceDescriptor(constructor, new object[2] { scale.XScale, scale.YScale });
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			string trimmed = text.Trim();
			// Blank or whitespace-only text gives null rather than a Scale.
			if (trimmed.Length == 0)
			{
				return null;
			}
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			// Only the first character of the list separator is used. With a comma separator,
			// "1.5, 2" splits into "1.5" and " 2", and each part is parsed by the float converter
			// in the same culture.
			char separator = culture.TextInfo.ListSeparator[0];
			string[] parts = trimmed.Split(new char[1] { separator });
			float[] values = new float[parts.Length];
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(float));
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = (float)converter.ConvertFromString(context, culture, parts[i]);
			}
			// Any count other than two, such as "1, 2, 3" or a single "1", throws once all the
			// parts have been parsed.
			if (values.Length == 2)
			{
				return new Scale(values[0], values[1]);
			}
			throw new ArgumentException("Invalid ArgumentException format - should be 'x, y'");
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// A missing key unboxes null and throws, so both entries must be present as floats.
			float xscale = (float)propertyValues["XScale"];
			float yscale = (float)propertyValues["YScale"];
			return new Scale(xscale, yscale);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(Scale), attributes);
			string[] values = new string[2] { "XScale", "YScale" };
			// Sorting puts XScale before YScale in the grid, whatever order reflection returns.
			return properties.Sort(values);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public ScaleConverter()
		{
		}
	}
}
