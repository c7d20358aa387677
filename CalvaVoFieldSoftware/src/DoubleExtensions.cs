using System;

namespace CalvaVo.FieldSoftware
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// The value held between minimum and maximum.
        /// </summary>
        public static double Restrict(this double value, double minimum, double maximum)
        {
            return Math.Max(minimum, Math.Min(maximum, value));
        }
    }
}
