/*
 * Reads a file's length in bytes and formats a byte count as a short size text in B, KB, MB or GB.
 */
using System.IO;

namespace Tao.Helper
{
    public static class FileHelper
    {
        public static long GetFileSize(string path)
        {
            return new FileInfo(path).Length;
        }

        /// <summary>
        /// 532 gives "532 B", 1229 gives "1.2 KB", 3565158 gives "3.4 MB".
        /// </summary>
        public static string ToFileSize(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB" };
            double size = bytes;
            int unit = 0;
            // Divides by 1024 until the value is below 1024 or the unit is GB, so larger values
            // stay in GB: 2 TB shows as "2048 GB".
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            // Plain bytes keep their integer form; larger units show at most one decimal, so 1024
            // gives "1 KB".
            return unit == 0 ? bytes + " B" : size.ToString("0.#") + " " + units[unit];
        }
    }
}
