/*
 * Helpers that turn strings into byte arrays for CByte: text in a given code page, Base64 and hex.
 * FromHexString does no checking of its own, so callers validate with IsValidHexString first.
 */
using System;
using System.Text;

namespace RaldaVia.SmartCard
{
    /// <summary>
    /// Преобразования строк в байты для CByte.
    /// </summary>
    public static class StringExtensions
    {
        public static byte[] GetBytes(this string value, int codePage)
        {
            return Encoding.GetEncoding(codePage).GetBytes(value);
        }

        public static byte[] FromBase64String(this string value)
        {
            return Convert.FromBase64String(value);
        }

        /// <summary>
        /// Четное число шестнадцатеричных цифр.
        /// </summary>
        public static bool IsValidHexString(this string value)
        {
            // Null, empty and odd-length strings fail: "0A1" is rejected.
            if (string.IsNullOrEmpty(value) || value.Length % 2 != 0)
                return false;
            foreach (char c in value)
            {
                // Uri.IsHexDigit accepts both upper and lower case letters.
                if (!Uri.IsHexDigit(c))
                    return false;
            }
            return true;
        }

        public static byte[] FromHexString(this string value)
        {
            // Length is halved with rounding down, so a trailing odd character is ignored: "ABC"
            // gives the single byte 0xAB.
            byte[] result = new byte[value.Length / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
            return result;
        }
    }
}
