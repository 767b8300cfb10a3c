/*
 * Converts E_ReagentType values for TypeDescriptor-based consumers and WPF bindings in the same
 * way as the graph-component converters. ConvertTo writes Russian labels, ConvertFrom reads
 * strings and boxed ints, and E_ReagentTypeToIntConverter only unboxes.
 */
using System;

using System.Windows.Data;
using System.ComponentModel;
using System.Globalization;
using MethodicDescriptionLib;

namespace MethodicDescriptionLib
{
	public class E_ReagentTypeTypeConverter : TypeConverter
	{
		/// <summary>
		/// A non-string value is unboxed as an int and returned as that int, not converted to the
		/// enum.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Strings are matched against enum names and the Calibrator label. Any other string falls back
				// to Control.
				if ((string)value == E_ReagentType.Control.ToString())
				{
					return E_ReagentType.Control;
				}
				else if ((string)value == E_ReagentType.Calibrator.ToString() || (string)value == "Калибратор")
				{
					return E_ReagentType.Calibrator;
				}
				else
					return E_ReagentType.Control;
			}
			else
				return (int)value;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// Both labels round-trip through ConvertFrom: the Calibrator label is matched
				// explicitly and the Control label lands in the Control fallback.
				switch ((E_ReagentType)value)
				{
				case E_ReagentType.Control:
					return "Контроль";

				case E_ReagentType.Calibrator:
					return "Калибратор";

				default:
					return "";
				}
			}
			// Any other destination, int included, gets the value back unboxed as the enum.
			return (E_ReagentType)value;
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
	/// Each direction is a plain unboxing cast.
	/// </summary>
	public class E_ReagentTypeToIntConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (E_ReagentType) value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (int)value;
		}
	}
}
