/*
 * Maps Cyrillic characters typed on a Russian keyboard layout to the Latin characters on the same
 * keys. rus and lat are index-aligned at 66 characters each, so a character at position j in rus
 * is replaced by lat[j], and anything not found in rus is kept as it is.
 */
namespace WinTerminal.Controls
{
    using System;
    using System.Text;
    using System.Windows;

    using WinTerminal.MsgServiceReference;
    /// <summary>
    /// Utils
    /// </summary>
    public static class Utils
    {
        private const string lat = "QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>?qwertyuiop[]asdfghjkl;'zxcvbnm,./";
        private const string rus = "ЙЦУКЕНГШЩЗХЪФЫВАПРОЛДЖЭЯЧСМИТЬБЮ,йцукенгшщзхъфывапролджэячсмитьбю.";

        /// <summary>
        /// Локализует текст на анлийский
        /// </summary>
        /// <param name="text">Текст</param>
        /// <returns>Трранслит</returns>
        public static string GetLatin(this string text)
        {
            // Null returns null and an empty string returns string.Empty; a single character and
            // longer text take separate paths that apply the same mapping.
            if (text == null)
            {
                return null;
            }
            if (text.Length > 1)
            {
                var result = new StringBuilder();
                for (int i = 0; i < text.Length; i++)
                {
                    // For example, "йцу" gives indexes 33, 34 and 35 and becomes "qwe", while a
                    // Latin letter or digit is not found and is copied unchanged.
                    int j = rus.IndexOf(text[i]);
                    if (j >= 0)
                    {
                        result.Append(lat[j]);
                    }
                    else
                    {
                        result.Append(text[i]);
                    }
                }
                return result.ToString();
            }
            if (text.Length == 1)
            {
                var res = rus.IndexOf(text);
                if (res >= 0)
                {
                    return lat[res].ToString();
                }
                return text;
            }
            return string.Empty;
        }
    }
}
