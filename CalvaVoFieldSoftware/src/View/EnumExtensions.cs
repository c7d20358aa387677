using System;

namespace CalvaVo.FieldSoftware.View
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Parses the value as the name of a member of T; otherwise returns false and the default.
        /// </summary>
        public static bool TryParse<T>(T defaultValue, object value, out T result) where T : struct
        {
            result = defaultValue;
            return value != null && Enum.TryParse(value.ToString(), out result) && Enum.IsDefined(typeof(T), result);
        }
    }
}
