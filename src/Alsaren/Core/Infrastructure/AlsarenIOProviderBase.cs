/*
 * Default IAlsarenIOProvider that maps each member one to one onto System.IO File, Directory,
 * FileStream or FileInfo. All members except DeleteFile and DeleteDirectory are virtual, so a
 * derived provider can answer from another store member by member; those two always act on the
 * disk. Dispose does nothing here.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alsaren.Infrastructure
{
    /// <summary>
    /// Serves every call from the disk; a provider that also serves other places overrides the
    /// members it answers differently.
    /// </summary>
    public abstract class AlsarenIOProviderBase : IAlsarenIOProvider, IDisposable
    {
        /// <summary>
        /// Nothing to release in the base; virtual so a derived provider can release what it holds.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public virtual bool FileExists(string path) => File.Exists(path);

        public virtual bool DirectoryExists(string path) => Directory.Exists(path);

        /// <summary>
        /// These default values apply only to calls made through the class type; calls through
        /// IAlsarenIOProvider take the interface's defaults, which are the same.
        /// </summary>
        public virtual Stream NewFileStream(string path, FileMode mode, FileAccess access, FileShare share = FileShare.Read, int bufferSize = 4096, FileOptions options = FileOptions.None)
            => new FileStream(path, mode, access, share, bufferSize, options);

        public virtual string[] GetFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Directory.GetFiles(path, searchPattern, searchOption);

        public virtual string[] GetFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Directory.GetFileSystemEntries(path, searchPattern, searchOption);

        public virtual IEnumerable<string> EnumerateFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Directory.EnumerateFiles(path, searchPattern, searchOption);

        public virtual IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption);

        public virtual string[] GetDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Directory.GetDirectories(path, searchPattern, searchOption);

        public virtual IEnumerable<string> EnumerateDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
            => Directory.EnumerateDirectories(path, searchPattern, searchOption);

        /// <summary>
        /// Builds a fresh FileInfo on each call, so the length is current; a missing file throws
        /// FileNotFoundException.
        /// </summary>
        public virtual long GetFileLength(string fullPath) => new FileInfo(fullPath).Length;

        public virtual DateTime GetLastWriteTimeUtc(string path) => File.GetLastWriteTimeUtc(path);

        public virtual void CopyFile(string sourceFileName, string destFileName, bool overwrite = false)
            => File.Copy(sourceFileName, destFileName, overwrite);

        /// <summary>
        /// Not virtual, unlike the members above.
        /// </summary>
        public void DeleteFile(string path) => File.Delete(path);

        public void DeleteDirectory(string path, bool recursive) => Directory.Delete(path, recursive);
    }
}
