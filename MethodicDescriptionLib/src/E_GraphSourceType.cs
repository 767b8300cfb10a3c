/*
 * Lists the graph source kinds and converts them for display and binding. A static helper exposes
 * every enum value. A TypeConverter maps values to display labels and parses member names back. A
 * binding converter casts between the enum and its integer form.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace MethodicDescriptionLib
{
    public static class GraphSourceType
    {
        /// <summary>
        /// Enum.GetValues returns a new array holding every declared E_GraphSourceType member, so
        /// adding a member to the enum adds it here with no further code.
        /// </summary>
        public static Array GraphSourceTypes
        {
            get
            {
                return Enum.GetValues(typeof(E_GraphSourceType));
            }
        }
    }

    public class E_GraphSourceTypeTypeConverter : TypeConverter
    {
        /// <summary>
        /// Strings are compared with the enum member names exactly, case-sensitively, and not with
        /// the labels ConvertTo returns. Any other string, including an empty one, yields Device.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                if ((string)value == E_GraphSourceType.Device.ToString())
                {
                    return E_GraphSourceType.Device;
                }
                else if ((string)value == E_GraphSourceType.ResultCalculationFunction.ToString())
                {
                    return E_GraphSourceType.ResultCalculationFunction;
                }
                else if ((string)value == E_GraphSourceType.SerieValues.ToString())
                {
                    return E_GraphSourceType.SerieValues;
                }
                else
                    return E_GraphSourceType.Device;
            }
            else
                return (int)value;
        }

        /// <summary>
        /// For a string destination, each known member maps to a fixed label and any other value
        /// maps to an empty string. For every other destination the value is cast back to
        /// E_GraphSourceType, so it must be a boxed enum or its underlying integer.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                switch ((E_GraphSourceType)value)
                {
                    case E_GraphSourceType.Device:
                        return "Прибор";

                    case E_GraphSourceType.ResultCalculationFunction:
                        return "Функция";

                    case E_GraphSourceType.SerieValues:
                        return "Серия реагентов";
                    
                    default:
                        return "";
                }
            }

            return (E_GraphSourceType)value;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Advertises string and int, the two branches ConvertFrom handles.
            return sourceType == typeof(string) || sourceType == typeof(int);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(int);
        }
    }

    /// <summary>
    /// Convert casts the bound value to E_GraphSourceType and ConvertBack unboxes it as int. Target
    /// type, parameter and culture are ignored.
    /// </summary>
    public class E_GraphSourceTypeToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (E_GraphSourceType)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value;
        }
    }
}
