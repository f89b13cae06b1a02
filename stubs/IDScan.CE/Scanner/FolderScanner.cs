// Stand-in for the scanner device: each file dropped into a folder is one scan, its whole text.
using System;
using System.IO;

namespace IDScan.CE.Scanner
{
    /// <summary>
    /// Reads scans from the files of a folder, oldest first; a scan read is removed.
    /// </summary>
    public sealed class FolderScanner : IScanner
    {
        private readonly string _folder;

        public FolderScanner(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// There is no device when the folder is not there.
        /// </summary>
        public bool IsVirtual
        {
            get { return !Directory.Exists(_folder); }
        }

        /// <summary>
        /// The size of the oldest waiting scan, 0 when none waits.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                string file = GetOldest();
                return file == null ? 0 : (int)new FileInfo(file).Length;
            }
        }

        /// <summary>
        /// Returns the oldest waiting scan and removes it; empty when none waits.
        /// </summary>
        public string ReadExisting()
        {
            string file = GetOldest();
            if (file == null)
            {
                return string.Empty;
            }
            string text = File.ReadAllText(file);
            File.Delete(file);
            return text;
        }

        public void Close()
        {
        }

        private string GetOldest()
        {
            if (IsVirtual)
            {
                return null;
            }
            string oldest = null;
            foreach (string file in Directory.GetFiles(_folder))
            {
                if (oldest == null || File.GetLastWriteTimeUtc(file) < File.GetLastWriteTimeUtc(oldest)
                    || (File.GetLastWriteTimeUtc(file) == File.GetLastWriteTimeUtc(oldest) && string.CompareOrdinal(file, oldest) < 0))
                {
                    oldest = file;
                }
            }
            return oldest;
        }
    }
}
