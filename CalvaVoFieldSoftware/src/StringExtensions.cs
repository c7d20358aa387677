using System.Collections.Generic;
using System.Globalization;

namespace CalvaVo.FieldSoftware
{
    public static class StringExtensions
    {
        /// <summary>
        /// The number the text holds, or null when it holds none.
        /// </summary>
        public static int? ToInt32(this string value)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (int?)null;
        }

        public static string DelimitStrings(this IEnumerable<string> values, string delimiter)
        {
            return string.Join(delimiter, values);
        }
    }
}
