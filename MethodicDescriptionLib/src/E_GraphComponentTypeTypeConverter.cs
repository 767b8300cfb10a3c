/*
 * Converts E_GraphComponentType values for TypeDescriptor-based consumers and for WPF bindings.
 * E_GraphComponentTypeTypeConverter reads strings by enum member name and writes Russian display
 * labels, while E_GraphComponentTypeToIntConverter only unboxes values in each direction.
 */
using System;

using System.Windows.Data;
using System.ComponentModel;
using System.Globalization;
using MethodicDescriptionLib;

namespace MethodicDescriptionLib
{
	public class E_GraphComponentTypeTypeConverter : TypeConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Strings are compared with the enum member names, so any other string, including the
			// labels ConvertTo returns, yields Point. A non-string is unboxed as an int and
			// returned as that int, not as the enum.
			if (value is string)
			{
				if ((string)value == E_GraphComponentType.Point.ToString())
				{
					return E_GraphComponentType.Point;
				}
				else if ((string)value == E_GraphComponentType.Line.ToString())
				{
					return E_GraphComponentType.Line;
				}
				else if ((string)value == E_GraphComponentType.Polygone.ToString())
				{
					return E_GraphComponentType.Polygone;
				}
				else if ((string)value == E_GraphComponentType.Points.ToString())
				{
					return E_GraphComponentType.Points;
				}
				else
					return E_GraphComponentType.Point;
			}
			else
				return (int)value;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// An undefined numeric member yields an empty string.
				switch ((E_GraphComponentType)value)
				{
				case E_GraphComponentType.Point:
					return "Точка";

				case E_GraphComponentType.Line:
					return "Прямая линия";

				case E_GraphComponentType.Polygone:
					return "Ломаная линия";

				case E_GraphComponentType.Points:
					return "Набор точек";

				default:
					return "";
				}
			}
			// Any other destination, int included, gets the value unboxed as the enum and returned
			// unchanged.
			return (E_GraphComponentType)value;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string) || sourceType == typeof(int))
				return true;
			else
				return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string) || destinationType == typeof(int))
				return true;
			else
				return false;
		}
	}

	/// <summary>
	/// Convert unboxes the value as the enum and ConvertBack as an int, so a string or other
	/// unrelated boxed type throws InvalidCastException.
	/// </summary>
	public class E_GraphComponentTypeToIntConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (E_GraphComponentType)value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (int)value;
		}
	}
}
