using System;
using System.IO;

namespace Tao.Helper
{
    public static class LogHelper
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Tao's own folder under the user's application data: the log, and the database beside it.
        /// </summary>
        public static readonly string DataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Tao");
        private static readonly string LogFile = Path.Combine(DataFolder, "Tao.log");

        /// <summary>
        /// Appends a timestamped line; workers log at the same time, so writes are serialized.
        /// </summary>
        public static void WriteLog(Type type, object message)
        {
            try
            {
                lock (_lock)
                {
                    Directory.CreateDirectory(DataFolder);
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
