using System;
using System.Linq;
using System.Text;

namespace SecretText.Utilities
{
    public static class StringUtility
    {
        // The zero-width characters that stand for '0', '1' and ' ' in that order.
        const string Binary = "01 ";
        const string Hidden = "\u200B\u200C\u200D";

        public static string ConvertBinaryToHidden(string binaryText)
        {
            return new string(binaryText.Select(c => Hidden[Binary.IndexOf(c)]).ToArray());
        }

        /// <summary>
        /// Reads the hidden characters of a text back as UTF-8 bytes of eight binary digits each.
        /// Returns string.Empty when the text holds none.
        /// </summary>
        public static string ConvertHiddenToString(string text)
        {
            var digits = new string(text.Select(c => Hidden.IndexOf(c)).Where(i => i == 0 || i == 1).Select(i => Binary[i]).ToArray());
            var bytes = new byte[digits.Length / 8];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(digits.Substring(i * 8, 8), 2);
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
