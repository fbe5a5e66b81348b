/*
 * Provides the folder index and listing logic shared by zip readers, plus a helper that writes an
 * entry's stream to disk. A derived reader fills _directoryList and _directoryMap while scanning
 * its archive. GetFiles, GetEntries and GetDirectories then answer from that index without
 * touching the archive, either for one folder or recursively. Lookups lowercase the requested
 * path, so the derived class must key folders by lowercased names ending in '/'. Dispose empties
 * the index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Zalrezo.MainMonitor.Zip
{
    /// <summary>
    /// Holds an entry's full internal name in the archive's own case, flagged as either a folder or
    /// a file.
    /// </summary>
    internal class EntryInfo
    {
        internal string Name { get; }
        internal bool IsDirectory { get; }
        internal bool IsFile { get; }

        internal EntryInfo(string name, bool isDirectory, bool isFile)
        {
            this.Name = name;
            this.IsDirectory = isDirectory;
            this.IsFile = isFile;
        }
    }

    internal abstract class AlsarenZipReaderBase : IAlsarenZipReader, IDisposable
    {
        /// <summary>
        /// One child list per folder, addressed by position; _directoryMap gives that position for
        /// a lowercased folder name.
        /// </summary>
        protected readonly List<List<EntryInfo>> _directoryList;
        protected readonly Dictionary<string, int> _directoryMap;

        public abstract bool EntryExists(string internalPath);
        public abstract DateTime GetEntryLastWriteTime(string internalPath);
        public abstract long GetFileLength(string internalPath);
        public abstract Stream GetFileStream(string internalPath);
        public abstract string[] GetAllFiles();
        public abstract string[] Uncompress(string uncompressPath);

        internal AlsarenZipReaderBase()
        {
            this._directoryList = new List<List<EntryInfo>>();
            this._directoryMap = new Dictionary<string, int>();
        }

        /// <summary>
        /// Parent names keep their trailing '/', matching the folder keys. Example: a/b/c.txt gives
        /// a/b/, and folder a/b/ gives a/. Folder a/ and file x.txt have no '/' left, so the method
        /// returns false, meaning the entry belongs to the root.
        /// </summary>
        protected bool TryGetParentName(string name, bool isDirectory, out string parentName)
        {
            string fixedName = name;
            if (isDirectory)
            {
                fixedName = fixedName.TrimEnd('/');
            }

            int endIdx = fixedName.LastIndexOf('/');

            if (endIdx == -1)
            {
                parentName = null;
                return false;
            }

            parentName = fixedName.Substring(0, endIdx + 1);
            return true;
        }

        public virtual void Dispose()
        {
            _directoryList.Clear();
            _directoryMap.Clear();
        }

        public string[] GetFiles(string internalPath, SearchOption option)
        {
            if (option == SearchOption.AllDirectories)
            {
                return GetEntryNamesAllDirectories(internalPath, containDirectory: false, containFile: true);
            }
            else
            {
                return GetEntryNamesTopDirectoryOnly(internalPath, containDirectory: false, containFile: true);
            }
        }

        public string[] GetEntries(string internalPath, SearchOption option)
        {
            if (option == SearchOption.AllDirectories)
            {
                return GetEntryNamesAllDirectories(internalPath, containDirectory: true, containFile: true);
            }
            else
            {
                return GetEntryNamesTopDirectoryOnly(internalPath, containDirectory: true, containFile: true);
            }
        }

        public string[] GetDirectories(string internalPath, SearchOption option)
        {
            if (option == SearchOption.AllDirectories)
            {
                return GetEntryNamesAllDirectories(internalPath, containDirectory: true, containFile: false);
            }
            else
            {
                return GetEntryNamesTopDirectoryOnly(internalPath, containDirectory: true, containFile: false);
            }
        }

        private string[] GetEntryNamesAllDirectories(string internalPath, bool containDirectory, bool containFile)
        {
            List<string> entryNames = new List<string>();
            FillByDirectory(entryNames, internalPath, containDirectory, containFile);
            return entryNames.ToArray();
        }

        /// <summary>
        /// Works depth-first: each folder adds its sub-folder names, then its file names, then
        /// recurses into each sub-folder in that order. Stored names keep the archive's case and
        /// are lowercased again for the next lookup. A null, empty or unknown path adds nothing.
        /// </summary>
        private void FillByDirectory(List<string> entryNames, string internalPath, bool containDirectory, bool containFile)
        {
            int directoryIdx;
            if (!string.IsNullOrEmpty(internalPath) && _directoryMap.TryGetValue(internalPath.ToLower(), out directoryIdx))
            {
                List<string> directoryNames = new List<string>();
                List<string> fileNames = new List<string>();
                foreach (EntryInfo entry in _directoryList[directoryIdx])
                {
                    if (entry.IsDirectory)
                    {
                        directoryNames.Add(entry.Name);
                    }
                    if (entry.IsFile)
                    {
                        fileNames.Add(entry.Name);
                    }
                }

                if (containDirectory)
                {
                    entryNames.AddRange(directoryNames);
                }
                if (containFile)
                {
                    entryNames.AddRange(fileNames);
                }
                foreach (string directoryName in directoryNames)
                {
                    FillByDirectory(entryNames, directoryName, containDirectory, containFile);
                }
            }
        }

        /// <summary>
        /// Applies the same filtering for one folder only; a null, empty or unknown path gives an
        /// empty array.
        /// </summary>
        private string[] GetEntryNamesTopDirectoryOnly(string internalPath, bool containDirectory, bool containFile)
        {
            List<string> entryNames = new List<string>();
            int directoryIdx;
            if (!string.IsNullOrEmpty(internalPath) && _directoryMap.TryGetValue(internalPath.ToLower(), out directoryIdx))
            {
                foreach (EntryInfo entry in _directoryList[directoryIdx])
                {
                    if (containDirectory && entry.IsDirectory)
                    {
                        entryNames.Add(entry.Name);
                    }
                    if (containFile && entry.IsFile)
                    {
                        entryNames.Add(entry.Name);
                    }
                }
            }
            return entryNames.ToArray();
        }

        /// <summary>
        /// Creates missing parent folders, then overwrites any existing file through File.Create.
        /// When GetDirectoryName returns null, as it does for a root path, nothing is written.
        /// </summary>
        protected void UncompressFile(Stream stream, string file)
        {
            var folder = Path.GetDirectoryName(file);
            if (folder == null)
            {
                return;
            }

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            using (var fileStream = File.Create(file))
            {
                int length;
                // read buffer is 4k
                var buffer = new byte[4096];
                // The stream is copied in 4 KB reads until Read returns 0; that last pass writes
                // zero bytes, so the loop needs no special case.
                do
                {
                    length = stream.Read(buffer, 0, buffer.Length);
                    fileStream.Write(buffer, 0, length);
                }
                while (length > 0);
            }
        }
    }
}
