/*
 * Wraps one System.IO.DirectoryInfo, fixed at construction and never replaced; FullName, the path
 * every delegated call uses, comes from it. Root, Parent and CreateSubdirectory wrap the
 * DirectoryInfo objects that type returns through the private constructor, which skips the path
 * check. Listings build fresh wrappers from the string paths AlsarenDirectory returns.
 */
using System;
using System.IO;
using System.Linq;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// DirectoryInfo over the provider: existence and listings answer from the provider, names,
    /// times and changes from the disk.
    /// </summary>
    public class AlsarenDirectoryInfo
    {
        private readonly DirectoryInfo _info;

        public AlsarenDirectoryInfo(string path)
        {
            AlsarenIO.VerifyPath(path);
            _info = new DirectoryInfo(path);
        }

        private AlsarenDirectoryInfo(DirectoryInfo info)
        {
            _info = info;
        }

        public string Name => _info.Name;

        public string FullName => _info.FullName;

        /// <summary>
        /// Asks the provider on every read instead of keeping a stored value.
        /// </summary>
        public bool Exists => AlsarenDirectory.Exists(FullName);

        public AlsarenDirectoryInfo Root => new AlsarenDirectoryInfo(_info.Root);

        /// <summary>
        /// Null at a root, where DirectoryInfo.Parent is null.
        /// </summary>
        public AlsarenDirectoryInfo Parent => _info.Parent == null ? null : new AlsarenDirectoryInfo(_info.Parent);

        /// <summary>
        /// Each setter first checks the directory with Directory.Exists on disk, not through the
        /// provider, and throws DirectoryNotFoundException before any time is written.
        /// </summary>
        public DateTime CreationTime { get => _info.CreationTime; set { AlsarenFile.VerifyExists(FullName, true); _info.CreationTime = value; } }

        public DateTime CreationTimeUtc { get => _info.CreationTimeUtc; set { AlsarenFile.VerifyExists(FullName, true); _info.CreationTimeUtc = value; } }

        public DateTime LastWriteTime { get => _info.LastWriteTime; set { AlsarenFile.VerifyExists(FullName, true); _info.LastWriteTime = value; } }

        public DateTime LastWriteTimeUtc { get => _info.LastWriteTimeUtc; set { AlsarenFile.VerifyExists(FullName, true); _info.LastWriteTimeUtc = value; } }

        public DateTime LastAccessTime { get => _info.LastAccessTime; set { AlsarenFile.VerifyExists(FullName, true); _info.LastAccessTime = value; } }

        public DateTime LastAccessTimeUtc { get => _info.LastAccessTimeUtc; set { AlsarenFile.VerifyExists(FullName, true); _info.LastAccessTimeUtc = value; } }

        /// <summary>
        /// Paths come from the provider's listing, so a result can name a file that only the
        /// provider holds.
        /// </summary>
        public AlsarenFileInfo[] GetFiles(string searchPattern, SearchOption searchOption)
            => AlsarenDirectory.GetFiles(FullName, searchPattern, searchOption).Select(x => new AlsarenFileInfo(x)).ToArray();

        public AlsarenDirectoryInfo[] GetDirectories(string searchPattern, SearchOption searchOption)
            => AlsarenDirectory.GetDirectories(FullName, searchPattern, searchOption).Select(x => new AlsarenDirectoryInfo(x)).ToArray();

        public void Create() => _info.Create();

        /// <summary>
        /// Goes through the provider with an existence check first, unlike Create and MoveTo, which
        /// act on the disk through DirectoryInfo.
        /// </summary>
        public void Delete(bool recursive) => AlsarenDirectory.Delete(FullName, recursive);

        public void MoveTo(string destDirName) => _info.MoveTo(destDirName);

        public AlsarenDirectoryInfo CreateSubdirectory(string path)
        {
            // Null or empty throws here, under the parameter name "path", before DirectoryInfo
            // sees the value.
            AlsarenIO.VerifyPath(path);
            return new AlsarenDirectoryInfo(_info.CreateSubdirectory(path));
        }

        public override string ToString() => _info.ToString();
    }
}
