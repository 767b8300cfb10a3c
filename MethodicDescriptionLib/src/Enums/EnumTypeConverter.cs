/*
 * Generic TypeConverter that parses a string into a member of enum T by its name.
 */
using System;
using System.ComponentModel;

namespace MethodicDescriptionLib.Enums
{
    public class EnumTypeConverter<T> : TypeConverter 
       
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) 
        {
       
            // Enum.Parse is case-sensitive here. An unknown name, or a T that is not an enum,
            // throws ArgumentException, and a non-string value fails the cast.
            return Enum.Parse(typeof(T), (string)value);
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }
    }
}
