/*
 * Text helpers for search: one normalizes a string for comparison, the other checks whether any
 * space-separated word begins with a search string.
 */
using System;
namespace Reskin.Soundboard.Core.Extensions
{
    public static class StringExtensions
    {
        public static String SafeText(this String incomingText)
        {
            // Null becomes empty, so the result is never null.
            if (String.IsNullOrEmpty(incomingText))
            {
                incomingText = String.Empty;
            }

            incomingText = incomingText.Trim();
            // Lowering comes first because the replacements only cover lower-case letters; e.g. "
            // Şehir " becomes "sehir".
            incomingText = incomingText.ToLower();
            incomingText = incomingText.Replace("ş", "s");
            incomingText = incomingText.Replace("ı", "i");
            incomingText = incomingText.Replace("ö", "o");
            incomingText = incomingText.Replace("ü", "u");
            incomingText = incomingText.Replace("ç", "c");
            incomingText = incomingText.Replace("ğ", "g");

            return incomingText;
        }

        public static Boolean AnyWordStartsWith(this String text, String searchText)
        {
            if (String.IsNullOrEmpty(text))
            {
                return false;
            }

            Boolean anyWordStartsWith = false;
            // Splits on single spaces only and compares case-sensitively; e.g. "red fox" with "fo"
            // gives true but "red Fox" gives false.
            String[] words = text.Split(' ');

            foreach (String word in words)
            {
                if (word.StartsWith(searchText))
                {
                    anyWordStartsWith = true;

                    break;
                }
            }

            return anyWordStartsWith;
        }
    }
}
