using System;
using System.Collections.Generic;
using System.IO;

namespace Tao.Helper
{
    /// <summary>
    /// Hands out the output paths of one batch; workers call it at the same time.
    /// </summary>
    public class OutputNameAllocator
    {
        private readonly string _folder;
        private readonly bool _overwrite;
        private readonly HashSet<string> _used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public OutputNameAllocator(string folder, bool overwrite)
        {
            _folder = folder;
            _overwrite = overwrite;
        }

        /// <summary>
        /// Never gives the same path twice. Without overwrite, files already on disk are stepped
        /// past too: "name (1).ext", "name (2).ext", ...
        /// </summary>
        public string Allocate(string name, string ext)
        {
            lock (_used)
            {
                string path = Path.Combine(_folder, name + "." + ext);
                for (int i = 1; _used.Contains(path) || (!_overwrite && File.Exists(path)); i++)
                {
                    path = Path.Combine(_folder, string.Format("{0} ({1}).{2}", name, i, ext));
                }
                _used.Add(path);
                return path;
            }
        }
    }
}
