using System;
using System.Globalization;

namespace Quanedex.Common
{
    public static class DFormat
    {
        private static readonly string[] SizeUnits = { "Bytes", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// Gibt eine Dateigröße lesbar aus, z. B. "1,5 MB".
        /// </summary>
        public static string ToFileSize(long bytes)
        {
            double size = bytes;
            var unit = 0;
            while (size >= 1024 && unit < SizeUnits.Length - 1)
            {
                size /= 1024;
                unit++;
            }

            return string.Format(CultureInfo.GetCultureInfo("de-DE"), unit == 0 ? "{0:0} {1}" : "{0:0.##} {1}", size, SizeUnits[unit]);
        }

        public static bool CompareByteArray(byte[] first, byte[] second)
        {
            return first != null && second != null && System.Linq.Enumerable.SequenceEqual(first, second);
        }

        /// <summary>
        /// Liest eine Zahl aus einem Text; 0, wenn der Text keine Zahl ist.
        /// </summary>
        public static int ToInt(string text)
        {
            return int.TryParse(text?.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out var value) ? value : 0;
        }

        /// <summary>
        /// Liest eine Zahl aus einem Text und begrenzt sie auf den Bereich <paramref name="min"/> bis <paramref name="max"/>.
        /// </summary>
        public static int ToInt(string text, int min, int max)
        {
            return Math.Min(max, Math.Max(min, ToInt(text)));
        }
    }
}
