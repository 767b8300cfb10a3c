/*
 * Converts between .NET values and the text forms used in the RotorGene3000 XML: "True"/"False"
 * for booleans and a year-month-dayThour:minute:second layout for date-times.
 */
using System;
using CommonLib;

namespace RotorGene6000.XmlParsing
{
    public static class Utils
    {
        private static readonly string trueValue = "True";
        private static readonly string falseValue = "False";

        public static string TrueValue
        {
            get { return trueValue; }
        }

        public static string FalseValue
        {
            get { return falseValue; }
        }



        /// <summary>
        /// Null or empty text gives null. Text that does not split into exactly two parts at 'T',
        /// with three '-' parts and three ':' parts, gives the default DateTime (year 1, January 1,
        /// midnight).
        /// </summary>
        public static DateTime? ConvertDateTimeFromRotorGene3000String(string rDateTime)
        {
            var result = new DateTime();
            if (string.IsNullOrEmpty(rDateTime))
                return null;
            try
            {
                if (!string.IsNullOrEmpty(rDateTime))
                {
                    var dateTime = rDateTime.Split('T');
                    if (dateTime.Length == 2)
                    {
                        var date = dateTime[0].Split('-');
                        var time = dateTime[1].Split(':');
                        if (date.Length == 3 && time.Length == 3)
                        {
                            result = new DateTime(
                                int.Parse(date[0]),
                                int.Parse(date[1]),
                                int.Parse(date[2]),
                                int.Parse(time[0]),
                                int.Parse(time[1]),
                                int.Parse(time[2]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A part that is not an integer, or a date or time out of range, lands here; a
                // CommonLib.SystemException is created from the exception and the default DateTime
                // is returned.
                new CommonLib.SystemException(ex);
            }
            return result;
        }

        public static string ConvertDateTimeToRotorGene3000String(DateTime dateTime)
        {
            // Fields are not zero-padded, so 09:05:07 becomes 9:5:7; int.Parse in the reverse
            // method reads both padded and unpadded parts.
            return string.Format("{0}-{1}-{2}T{3}:{4}:{5}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        public static string ConvertBoolToRotorGene3000String(bool? val)
        {
            if (val == null)
                return String.Empty;
            if (val == true)
            {
                return TrueValue;
            }
            return FalseValue;
        }
    }
}
