/*
 * Converts E_MethodicStatus values to and from the Russian display texts shown to users, and adds
 * a plain cast pair for WPF bindings. The TypeConverter's ConvertTo gives a display string for
 * each of the eight statuses. ConvertFrom uses ConvertTo as its fallback lookup, so both enum
 * names and display texts parse back to the same member. E_MethodicStatusToIntConverter only
 * unboxes values and does no text work.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
namespace MethodicDescriptionLib
{
    public class E_MethodicStatusTypeConverter : TypeConverter
    {
        /// <summary>
        /// Non-string input is unboxed as int and returned boxed, so an int stays an int rather
        /// than becoming an E_MethodicStatus.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Strings are matched against enum member names, then against the display texts
            // ConvertTo returns; any other text becomes Draft.
            if (value is string)
            {
                if ((string)value == E_MethodicStatus.Draft.ToString())
                {
                    return E_MethodicStatus.Draft;
                }
                else if ((string)value == E_MethodicStatus.Complete.ToString())
                {
                    return E_MethodicStatus.Complete;
                }
                else if ((string)value == E_MethodicStatus.AtPublication.ToString())
                {
                    return E_MethodicStatus.AtPublication;
                }
                else if ((string)value == E_MethodicStatus.Analysing.ToString())
                {
                    return E_MethodicStatus.Analysing;
                }
                else if ((string)value == E_MethodicStatus.Publicate.ToString())
                {
                    return E_MethodicStatus.Publicate;
                }
                else if ((string)value == E_MethodicStatus.Repair.ToString())
                {
                    return E_MethodicStatus.Repair;
                }
                else if ((string)value == E_MethodicStatus.Publicated.ToString())
                {
                    return E_MethodicStatus.Publicated;
                }
                else if ((string)value == E_MethodicStatus.Archive.ToString())
                {
                    return E_MethodicStatus.Archive;
                }
                else
                {
                    // As a fallback, ConvertTo is asked for each member's display text and the
                    // first equal one is returned. For example, "Архив" matches no enum name but
                    // equals the Archive text, so Archive is returned. Text that matches neither,
                    // such as "xyz", falls through to Draft.
                    foreach (E_MethodicStatus status in Enum.GetValues(typeof(E_MethodicStatus)))
                        if (Equals(ConvertTo(context, culture, status, typeof(string)), value))
                            return status;
                    return E_MethodicStatus.Draft;
                }
            }
            else
                return (int)value;
        }
        /// <summary>
        /// Only a string destination gets text; every other destination type, int included, gets
        /// the value cast back to E_MethodicStatus.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                switch ((E_MethodicStatus)value)
                {
                    case E_MethodicStatus.Draft:
                        {
                            return "Черновик";
                        }
                    case E_MethodicStatus.Complete:
                        {
                            return "Готова";
                        }
                    case E_MethodicStatus.AtPublication:
                        {
                            return "На публикации";
                        }
                    case E_MethodicStatus.Analysing:
                        {
                            return "На рассмотрении";
                        }
                    case E_MethodicStatus.Publicate:
                        {
                            return "Публиковать";
                        }
                    case E_MethodicStatus.Repair:
                        {
                            return "На доработку";
                        }
                    case E_MethodicStatus.Publicated:
                        {
                            return "Опубликована";
                        }
                    case E_MethodicStatus.Archive:
                        {
                            return "Архив";
                        }
                    // Reached only for values outside the eight named members, such as a number
                    // cast to the enum; their text is empty.
                    default:
                        {
                            return "";
                        }
                }

            }
            return (E_MethodicStatus)value;
        }
        /// <summary>
        /// Declares string and int as sources, matching the two branches of ConvertFrom.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(int);
        }
        /// <summary>
        /// Declares string and int as targets, though ConvertTo builds text only for string.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(int);
        }
    }
    /// <summary>
    /// Pairs plain unbox casts for bindings: Convert returns the value as E_MethodicStatus and
    /// ConvertBack returns it as int. Neither method reads targetType, parameter or culture.
    /// </summary>
    public class E_MethodicStatusToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (E_MethodicStatus)value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value;
        }
    }



}
