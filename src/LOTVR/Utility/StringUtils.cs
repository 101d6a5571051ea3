/*
 * String extension that puts one space between each pair of characters; null or empty input yields
 * an empty string.
 */
using UnityEngine;

namespace LOTVR.Utility
{
    public static class StringUtils
    {
        public static string DoubleSpace(this string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;

            char[] chars = s.ToCharArray();

            // n characters need n-1 gaps, so "abc" becomes "a b c" with length 5.
            char[] newChars = new char[chars.Length * 2 - 1];
            int index = 0;
            for (int i = 0; i < chars.Length; i++)
            {
                newChars[index++] = chars[i];
                if (i < chars.Length - 1)
                    newChars[index++] = ' ';
            }
            return new string(newChars);
        }
    }
}
