/*
 * Reads a zip archive from a stream with System.IO.Compression and answers lookups by
 * case-insensitive internal path. The constructor opens the archive, and InitializeMap builds two
 * indexes once: _entryMap, from lowercased full name to entry, and the inherited folder index,
 * which also holds folders that have no entry of their own. File contents are read whole into
 * memory under a lock and returned as AlsarenMemStream. Uncompress writes each entry beneath a
 * target folder and refuses paths that resolve outside it, and Dispose closes both the archive and
 * the source stream.
 */
using Alsaren.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Zalrezo.MainMonitor.Zip.DotNetZipLib
{
    internal class AlsarenZipReader : AlsarenZipReaderBase
    {
        private readonly Stream _stream;
        private readonly ZipArchive _zipArchive;
        private readonly List<ZipArchiveEntry> _entryList;
        private readonly Dictionary<string, int> _entryMap;
        /// <summary>
        /// Serialises reads of entry streams, since every entry reads from the one underlying
        /// archive stream.
        /// </summary>
        private object _mutex = new object();

        internal AlsarenZipReader(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            this._stream = stream;
            // With leaveOpen false, disposing the archive also disposes the stream; UTF-8 decodes
            // entry names that lack the Unicode flag.
            this._zipArchive = new ZipArchive(stream, ZipArchiveMode.Read, false, Encoding.UTF8);
            this._entryList = new List<ZipArchiveEntry>();
            this._entryMap = new Dictionary<string, int>();
            InitializeMap();
        }

        private void InitializeMap()
        {
            // init 'file map'
            int entryIndex = 0;
            // Index 0, keyed by the empty string, is the root's child list; it is passed to
            // GetDirectoryIndex so top-level folders can be attached to it.
            List<EntryInfo> rootEntryInfoList = new List<EntryInfo>();
            _directoryList.Add(rootEntryInfoList);
            _directoryMap.Add(string.Empty, 0);

            foreach (ZipArchiveEntry entry in _zipArchive.Entries)
            {
                string lowerName = entry.FullName.ToLower();
                _entryList.Add(entry);
                // Add throws on names that are equal after lowercasing, so an archive holding both
                // A.txt and a.txt fails to open.
                _entryMap.Add(lowerName, entryIndex);
                ++entryIndex;

                // Folder entries are those with an empty name part, meaning their full name ends
                // with '/'.
                bool isDirectory = IsDirectory(entry);
                if (isDirectory)
                {
                    // A folder already added for an entry inside it is listed in its parent.
                    if (_directoryMap.ContainsKey(lowerName))
                    {
                        continue;
                    }
                    _directoryList.Add(new List<EntryInfo>());
                    _directoryMap.Add(lowerName, _directoryList.Count - 1);
                }
                string parentEntryName;
                if (TryGetParentName(entry.FullName, isDirectory, out parentEntryName))
                {
                    int parentEntryIndex = GetDirectoryIndex(parentEntryName, rootEntryInfoList);
                    _directoryList[parentEntryIndex].Add(new EntryInfo(entry.FullName, isDirectory, !isDirectory));
                }
                else
                {
                    rootEntryInfoList.Add(new EntryInfo(entry.FullName, isDirectory, !isDirectory));
                }
            }
        }

        /// <summary>
        /// A folder that has no entry of its own, as many zip tools write, is added with its
        /// missing parents when an entry inside it is met.
        /// </summary>
        private int GetDirectoryIndex(string directoryName, List<EntryInfo> rootEntryInfoList)
        {
            int directoryIndex;
            // Example for an archive whose only entry is a/b/c.txt: a/b/ is unknown, so list 1 is
            // created for it; its parent a/ is also unknown, so list 2 is created. a/ is then
            // added to the root and a/b/ to list 2, and the caller adds c.txt to list 1.
            if (!_directoryMap.TryGetValue(directoryName.ToLower(), out directoryIndex))
            {
                directoryIndex = _directoryList.Count;
                _directoryList.Add(new List<EntryInfo>());
                _directoryMap.Add(directoryName.ToLower(), directoryIndex);
                string parentName;
                var siblings = TryGetParentName(directoryName, true, out parentName)
                    ? _directoryList[GetDirectoryIndex(parentName, rootEntryInfoList)]
                    : rootEntryInfoList;
                siblings.Add(new EntryInfo(directoryName, true, false));
            }
            return directoryIndex;
        }

        private bool IsDirectory(ZipArchiveEntry entry)
        {
            return string.IsNullOrEmpty(entry.Name);
        }

        public override void Dispose()
        {
            base.Dispose();
            _entryList.Clear();
            _entryMap.Clear();
            _zipArchive.Dispose();
            _stream.Close();
        }

        /// <summary>
        /// True for real entries, and also for folders known only from the paths inside them.
        /// </summary>
        public override bool EntryExists(string internalPath)
        {
            return !string.IsNullOrEmpty(internalPath)
                && (_entryMap.ContainsKey(internalPath.ToLower()) || _directoryMap.ContainsKey(internalPath.ToLower()));
        }

        public override DateTime GetEntryLastWriteTime(string internalPath)
        {
            ZipArchiveEntry entry = FindEntry(internalPath);
            if (entry == null)
            {
                // A missing entry yields FromFileTimeUtc(0), the file-time epoch, because
                // MinValue.Ticks is 0; no exception is thrown.
                return DateTime.FromFileTimeUtc(DateTime.MinValue.Ticks);
            }
            else
            {
                // The offset is dropped, so the stored clock time is returned.
                return entry.LastWriteTime.DateTime;
            }
        }

        public override long GetFileLength(string internalPath)
        {
            ZipArchiveEntry entry = FindEntry(internalPath);
            if (entry != null && !IsDirectory(entry))
            {
                return entry.Length;
            }
            // Folders, including implied ones, throw just like missing entries: FindEntry only
            // knows real entries, and directory entries are rejected.
            throw new FileNotFoundException(internalPath);
        }

        public override Stream GetFileStream(string internalPath)
        {
            ZipArchiveEntry entry = FindEntry(internalPath);
            if (entry != null && !IsDirectory(entry))
            {
                // The whole entry is held in a buffer sized from its uncompressed length.
                byte[] buffer = new byte[entry.Length];
                lock (this._mutex)
                {
                    try
                    {
                        using (Stream stream = entry.Open())
                        {
                            int realLength = 0;
                            int readLength;
                            // Read may return fewer bytes than asked, so reading loops until the
                            // buffer is full or the stream ends. An entry that comes up short
                            // leaves zeroed bytes at the end; the shortfall is logged, but the
                            // buffer is still returned.
                            while (realLength < buffer.Length
                                   && (readLength = stream.Read(buffer, realLength, buffer.Length - realLength)) > 0)
                            {
                                realLength += readLength;
                            }
                            if (buffer.Length > realLength)
                            {
                                Logger.WriteLineError("ZipRead.GetFileStream, expected length:{0}, real length:{1}", buffer.Length, realLength);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLineError($"ZipRead.{nameof(GetFileStream)}({{0}}) failed. ex:{{1}}", internalPath, ex);
                        throw;
                    }
                }
                //init MemStream...
                return new AlsarenMemStream(buffer, internalPath);
            }
            // Returns null, not an exception, for missing entries and for folders.
            return null;
        }

        private ZipArchiveEntry FindEntry(string internalPath)
        {
            int entryIdx;
            if (internalPath != null && _entryMap.TryGetValue(internalPath.ToLower(), out entryIdx))
            {
                return _entryList[entryIdx];
            }
            return null;
        }

        /// <summary>
        /// Lists real file entries in archive order with their original case; folders are skipped.
        /// </summary>
        public override string[] GetAllFiles()
        {
            List<string> fileList = new List<string>();
            foreach (ZipArchiveEntry zipArchiveEntry in _zipArchive.Entries)
            {
                if (!IsDirectory(zipArchiveEntry))
                {
                    fileList.Add(zipArchiveEntry.FullName);
                }
            }
            return fileList.ToArray();
        }

        /// <summary>
        /// Folder entries become directories and file entries are written through UncompressFile,
        /// but only the written file paths are returned. A null or empty target gives an empty
        /// array without touching the disk.
        /// </summary>
        public override string[] Uncompress(string uncompressPath)
        {
            if (string.IsNullOrEmpty(uncompressPath))
            {
                return new string[0];
            }

            var fullPath = AlsarenZipPath.GetFullPath(uncompressPath);
            var fileList = new List<string>();
            foreach (var entry in this._zipArchive.Entries)
            {
                if (IsDirectory(entry))
                {
                    var folder = GetExtractPath(fullPath, entry.FullName);
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                }
                else
                {
                    var file = GetExtractPath(fullPath, entry.FullName);
                    //file
                    using (var stream = entry.Open())
                    {
                        UncompressFile(stream, file);
                    }
                    fileList.Add(file);
                }
            }
            return fileList.ToArray();
        }

        /// <summary>
        /// Example: root C:\out and entry ../x.txt normalise to C:\x.txt, which neither starts with
        /// C:\out\ nor equals C:\out, so an IOException is thrown and entries already extracted
        /// stay on disk. The path returned is the unnormalised one.
        /// </summary>
        private static string GetExtractPath(string fullRoot, string internalPath)
        {
            var path = AlsarenZipPath.InternalPathToPath(fullRoot, internalPath);
            var normalized = Path.GetFullPath(path);
            var rootWithSeparator = fullRoot + Path.DirectorySeparatorChar;
            if (!normalized.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(normalized, fullRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(string.Format("Entry '{0}' is outside of the target directory.", internalPath));
            }
            return path;
        }
    }
}
