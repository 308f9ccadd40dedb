// Stand-in for the maker's MPModel library, written from DecodeUtils' calls.
using System;

namespace MPModel.Tools.ExtensionMethods
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// True when the two values agree to 10 decimal places.
        /// </summary>
        public static bool MpEqual10DigitsPrecision(this double value, double other)
        {
            return Math.Abs(value - other) < 1e-10;
        }
    }
}
