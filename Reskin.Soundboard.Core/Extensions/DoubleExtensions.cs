/*
 * Limits a double to min..max; e.g. 7 with 0 and 5 gives 5.
 */
using System;
namespace Reskin.Soundboard.Core.Extensions
{
    public static class DoubleExtensions
    {
        public static Double Clamp(this Double self, Double min, Double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
