using System;

namespace EvreTix.Common
{
    /// <summary>
    /// Converts form fields and data values; what doesn't convert gives the type's default.
    /// </summary>
    public static class DataConverter
    {
        public static int CLng(object input)
        {
            int result;
            // On a failed parse, result is left at 0. Null and DBNull become an empty string, so
            // they also give 0.
            int.TryParse(Convert.ToString(input), out result);
            return result;
        }

        public static double CDouble(object input)
        {
            double result;
            double.TryParse(Convert.ToString(input), out result);
            return result;
        }

        public static DateTime CDate(object input)
        {
            DateTime result;
            // A value that fails to parse gives DateTime.MinValue.
            DateTime.TryParse(Convert.ToString(input), out result);
            return result;
        }
    }
}
