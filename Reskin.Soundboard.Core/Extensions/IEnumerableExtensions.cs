/*
 * Tells whether a sequence exists and has at least one element; a null sequence gives false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Reskin.Soundboard.Core.Extensions
{
    public static class IEnumerableExtensions
    {
        public static Boolean HasElements<T>(this IEnumerable<T> source)
        {
            if (source != null && source.Any())
            {
                return true;
            }

            return false;
        }
    }
}
