/*
 * Contract for the file store behind AlsarenIO.Provider: existence, opening streams, listings,
 * length, last-write time, copy and delete. The optional values declared here are the defaults a
 * caller gets through the interface: FileShare.Read, a 4096-byte buffer, no options, pattern "*"
 * and top directory only.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alsaren.Infrastructure
{
    /// <summary>
    /// What the Alsaren.Core.IO layer asks of the place files are read from.
    /// </summary>
    public interface IAlsarenIOProvider
    {
        bool FileExists(string path);
        bool DirectoryExists(string path);
        Stream NewFileStream(string path, FileMode mode, FileAccess access, FileShare share = FileShare.Read, int bufferSize = 4096, FileOptions options = FileOptions.None);
        string[] GetFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);
        string[] GetFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);
        IEnumerable<string> EnumerateFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);
        IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);
        string[] GetDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);
        IEnumerable<string> EnumerateDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);
        /// <summary>
        /// AlsarenFileInfo passes its FullName here.
        /// </summary>
        long GetFileLength(string fullPath);
        DateTime GetLastWriteTimeUtc(string path);
        void CopyFile(string sourceFileName, string destFileName, bool overwrite = false);
        void DeleteFile(string path);
        void DeleteDirectory(string path, bool recursive);
    }
}
