/*
 * Lists the members of E_ThreasholdSourceType for binding and converts them to and from display
 * captions. The static SourceTypes property supplies the list of choices. The TypeConverter maps
 * each of the three known members to a caption string and back, accepting either the member name
 * or the caption. The IValueConverter performs plain casts between the enum and int for data
 * binding.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Globalization;

namespace DataAccess.Enums
{
    public static class ThreasholdSourceType
    {
        public static Array SourceTypes
        {
            // Enum.GetValues builds a fresh array on every read, so a caller that wants one shared
            // instance must cache it, as vmMatrixClauseColumn does.
            get { return Enum.GetValues(typeof(E_ThreasholdSourceType)); }
        }
    }

    public class E_ThreasholdSourceTypeTypeConverter : TypeConverter
    {
        /// <summary>
        /// Strings that match no member name or caption fall back to StaticValue; any other value is cast to int,
        /// and a non-int value throws.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Each branch accepts either the member's name or its caption, so captions written
                // by ConvertTo and raw member names both convert back.
                if ((string)value == E_ThreasholdSourceType.StaticValue.ToString() || (string)value == "Значение")
                {
                    return E_ThreasholdSourceType.StaticValue;
                }
                else if ((string)value == E_ThreasholdSourceType.CalculationFunction.ToString() || (string)value == "Функция расчёта")
                {
                    return E_ThreasholdSourceType.CalculationFunction;
                }
                else if ((string)value == E_ThreasholdSourceType.ReagentsSerie.ToString() || (string)value == "Параметры серии")
                {
                    return E_ThreasholdSourceType.ReagentsSerie;
                }
                else return E_ThreasholdSourceType.StaticValue;
            }
            else return (int)value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                switch ((E_ThreasholdSourceType)value)
                {
                    case E_ThreasholdSourceType.StaticValue: return "Значение";
                    case E_ThreasholdSourceType.CalculationFunction: return "Функция расчёта";
                    case E_ThreasholdSourceType.ReagentsSerie: return "Параметры серии";
                    // Members other than the three listed get an empty caption, which ConvertFrom
                    // reads back as StaticValue.
                    default: return "";
                }
            }
            return (E_ThreasholdSourceType)value;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only string and int sources are advertised, matching the two branches of
            // ConvertFrom.
            return sourceType == typeof(string) || sourceType == typeof(int);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(int);
        }
    }

    public class E_ThreasholdSourceTypeToIntConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (E_ThreasholdSourceType)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value;
        }
    }
}
