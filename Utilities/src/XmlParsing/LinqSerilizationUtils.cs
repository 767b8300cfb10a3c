using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Utilities.XmlParsing
{
    /// <summary> Чтение значений дочерних элементов XML (LINQ to XML) </summary>
    public static class LinqSerilizationUtils
    {
        /// <summary> Первый дочерний элемент с заданным именем или null </summary>
        public static XElement GetElementByName(this XContainer container, string name)
        {
            if (container == null)
                return null;
            return container.Element(name);
        }

        /// <summary> Все дочерние элементы с заданным именем в порядке документа </summary>
        public static IEnumerable<XElement> GetElementsByName(this XContainer container, string name)
        {
            if (container == null)
                return Enumerable.Empty<XElement>();
            return container.Elements(name);
        }

        /// <summary> Текст дочернего элемента или null, если элемента нет </summary>
        public static string GetElementStringValue(this XContainer container, string name)
        {
            XElement element = GetElementByName(container, name);
            if (element == null)
                return null;
            return element.Value;
        }

        /// <summary> Целое значение дочернего элемента; null, если элемента нет или он пуст </summary>
        public static int? GetElementIntValue(this XContainer container, string name)
        {
            string value = GetElementStringValue(container, name);
            int result;
            if (string.IsNullOrEmpty(value) || !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return null;
            return result;
        }

        /// <summary> Длинное целое значение дочернего элемента; null, если элемента нет или он пуст </summary>
        public static long? GetElementLongValue(this XContainer container, string name)
        {
            string value = GetElementStringValue(container, name);
            long result;
            if (string.IsNullOrEmpty(value) || !long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return null;
            return result;
        }

        /// <summary> Вещественное значение дочернего элемента (разделитель - точка); null, если элемента нет или он пуст </summary>
        public static double? GetElementDoubleValue(this XContainer container, string name)
        {
            string value = GetElementStringValue(container, name);
            double result;
            if (string.IsNullOrEmpty(value) || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return null;
            return result;
        }

        /// <summary> Логическое значение дочернего элемента: trueValue - true, falseValue - false, иначе null </summary>
        public static bool? GetElementBoolValue(this XContainer container, string name, string trueValue, string falseValue)
        {
            string value = GetElementStringValue(container, name);
            if (value == trueValue)
                return true;
            if (value == falseValue)
                return false;
            return null;
        }
    }
}
