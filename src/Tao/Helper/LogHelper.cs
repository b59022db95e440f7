using System;
using System.IO;

namespace Tao.Helper
{
    public static class LogHelper
    {
        private static readonly object _lock = new object();
        private static readonly string LogFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Tao", "Tao.log");

        /// <summary>
        /// Appends a timestamped line; workers log at the same time, so writes are serialized.
        /// </summary>
        public static void WriteLog(Type type, object message)
        {
            try
            {
                lock (_lock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                    File.AppendAllText(LogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}",
                        DateTime.Now, type.Name, message, Environment.NewLine));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
