/*
 * Lists the values of two enums and converts them between member names, integers and fixed display
 * text. Each enum gets the same three pieces: a static accessor that returns its values, a
 * TypeConverter that maps strings and ints, and an IValueConverter for WPF bindings that casts
 * between the enum and int.
 */
using System;
using System.ComponentModel;
using Utilities;
using System.Globalization;
using System.Windows.Data;
using DataAccess.Entities;

namespace DataAccess.Enums
{
    public static class UserRights
    {
        /// <summary>
        /// Enum.GetValues builds a new array on each read, ordered by the underlying values.
        /// </summary>
        public static Array Rights { get { return Enum.GetValues(typeof(E_UserRights)); } }
    }

    public class E_UserRightsTypeConverter : TypeConverter
    {
        /// <summary>
        /// Strings are compared case-sensitively with the enum member names. Any other string,
        /// including the display text ConvertTo returns, falls back to User. A value that is not a
        /// string is unboxed as int, so anything other than a boxed int or an int-based enum throws
        /// InvalidCastException.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                if ((string)value == E_UserRights.User.ToString())
                {
                    return E_UserRights.User;
                }

                else if ((string)value == E_UserRights.Admin.ToString())
                {
                    return E_UserRights.Admin;
                }

                else return E_UserRights.User;
            }

            else return (int)value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a string destination gets display text, and an undefined value gives an empty
            // string. Any other destination gets the enum itself, unboxed from value.
            if (destinationType == typeof(string))
            {
                switch ((E_UserRights)value)
                {
                    case E_UserRights.User:
                        return "Пользователь";

                    case E_UserRights.Admin:
                        return "Администратор";

                    default:
                        return "";
                }
            }

            else return (E_UserRights)value;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(int);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(int);
        }
    }

    public class E_UserRightsToIntConverter : IValueConverter
    {
        /// <summary>
        /// Casting unboxes a bound int into the enum, so a bound 1 becomes the member whose value
        /// is 1. ConvertBack reverses this by unboxing as int.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (E_UserRights)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value;
        }
    }

    public static class MatrixSourceType
    {
        public static Array SourceTypes { get { return Enum.GetValues(typeof(E_MatrixSourceType)); } }
    }

    public class E_MatrixSourceTypeTypeConverter : TypeConverter
    {
        /// <summary>
        /// Matching works as in the user-rights converter: member names only, with Device as the
        /// fallback for unknown strings.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                if ((string)value == E_MatrixSourceType.Device.ToString())
                {
                    return E_MatrixSourceType.Device;
                }

                else if ((string)value == E_MatrixSourceType.CalculationFunction.ToString())
                {
                    return E_MatrixSourceType.CalculationFunction;
                }

                else if ((string)value == E_MatrixSourceType.MethodicResult.ToString())
                {
                    return E_MatrixSourceType.MethodicResult;
                }

                else return E_MatrixSourceType.Device;
            }

            else return (int)value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Each of the three members maps to its own text, and an undefined value gives an
            // empty string.
            if (destinationType == typeof(string))
            {
                switch ((E_MatrixSourceType)value)
                {
                    case E_MatrixSourceType.Device:
                        return "Прибор";

                    case E_MatrixSourceType.CalculationFunction:
                        return "Функция расчёта";

                    case E_MatrixSourceType.MethodicResult:
                        return "Результаты методики";

                    default:
                        return "";
                }
            }

            else return (E_MatrixSourceType)value;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(int);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(int);
        }
    }

    /// <summary>
    /// Mirrors E_UserRightsToIntConverter for E_MatrixSourceType.
    /// </summary>
    public class E_MatrixSourceTypeToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (E_MatrixSourceType)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value;
        }
    }
}
