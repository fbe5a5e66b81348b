/*
 * Wraps one FileInfo fixed at construction; FullName comes from it and is the path every delegated
 * call uses. Reads, Create, Delete and CopyTo go through AlsarenFile. Open and Length call the
 * provider directly. Names, times and MoveTo use the FileInfo itself.
 */
using System;
using System.IO;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// FileInfo over the provider: existence, length, reads and copies answer from the provider,
    /// names and times from the disk.
    /// </summary>
    public class AlsarenFileInfo
    {
        private readonly FileInfo _info;

        public AlsarenFileInfo(string fileName)
        {
            AlsarenIO.VerifyPath(fileName, nameof(fileName));
            _info = new FileInfo(fileName);
        }

        public string Name => _info.Name;

        public string FullName => _info.FullName;

        public string Extension => _info.Extension;

        public string DirectoryName => _info.DirectoryName;

        /// <summary>
        /// Null when FileInfo reports no directory name; otherwise each read builds a new wrapper.
        /// </summary>
        public AlsarenDirectoryInfo Directory => DirectoryName == null ? null : new AlsarenDirectoryInfo(DirectoryName);

        public bool Exists => AlsarenFile.Exists(FullName);

        /// <summary>
        /// No existence check is made; a missing file gets whatever the provider's GetFileLength
        /// does, and the base provider's FileInfo.Length throws FileNotFoundException.
        /// </summary>
        public long Length => AlsarenIO.Provider.GetFileLength(FullName);

        /// <summary>
        /// Each setter checks the file with File.Exists on disk and throws FileNotFoundException
        /// before writing.
        /// </summary>
        public DateTime CreationTime { get => _info.CreationTime; set { AlsarenFile.VerifyExists(FullName, false); _info.CreationTime = value; } }

        public DateTime CreationTimeUtc { get => _info.CreationTimeUtc; set { AlsarenFile.VerifyExists(FullName, false); _info.CreationTimeUtc = value; } }

        public DateTime LastWriteTime { get => _info.LastWriteTime; set { AlsarenFile.VerifyExists(FullName, false); _info.LastWriteTime = value; } }

        public DateTime LastWriteTimeUtc { get => _info.LastWriteTimeUtc; set { AlsarenFile.VerifyExists(FullName, false); _info.LastWriteTimeUtc = value; } }

        public DateTime LastAccessTime { get => _info.LastAccessTime; set { AlsarenFile.VerifyExists(FullName, false); _info.LastAccessTime = value; } }

        public DateTime LastAccessTimeUtc { get => _info.LastAccessTimeUtc; set { AlsarenFile.VerifyExists(FullName, false); _info.LastAccessTimeUtc = value; } }

        public Stream OpenRead() => AlsarenFile.OpenRead(FullName);

        /// <summary>
        /// No path check is needed here: the constructor already rejected null and empty names.
        /// </summary>
        public Stream Open(FileMode mode, FileAccess access, FileShare share) => AlsarenIO.Provider.NewFileStream(FullName, mode, access, share);

        public Stream Create(int bufferSize, FileOptions options) => AlsarenFile.Create(FullName, bufferSize, options);

        public void Delete() => AlsarenFile.Delete(FullName);

        public AlsarenFileInfo CopyTo(string destFileName, bool overwrite)
        {
            // Checked here under the same parameter name that AlsarenFile.Copy uses, before the
            // source is looked up.
            AlsarenIO.VerifyPath(destFileName, nameof(destFileName));
            AlsarenFile.Copy(FullName, destFileName, overwrite);
            return new AlsarenFileInfo(destFileName);
        }

        /// <summary>
        /// FileInfo.MoveTo updates the object's own path, so after the move FullName names the
        /// destination.
        /// </summary>
        public void MoveTo(string destFileName) => _info.MoveTo(destFileName);

        public override string ToString() => _info.ToString();
    }
}
