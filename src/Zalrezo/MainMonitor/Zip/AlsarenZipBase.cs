/*
 * Presents a set of zip archives as an overlay on the real file system, driven by an XML config
 * whose ZipConfigItem entries each name an archive, its root directory, an encrypt flag and the
 * tree of directories and files it holds. The constructor parses that config into a map from
 * lower-cased full paths to ZipMapItem. Every query (exists, open, list, length, write time) tries
 * the disk first, then walks the queried path up through its parents to the nearest mapped entry,
 * whose archive reader is opened on first use. CompressZips packs configured disk content into
 * archives, passing each added file to DeleteFile and optionally encrypting the result in place.
 * UncompressZips extracts each archive and deletes it, and Dispose releases the readers held by
 * the map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Alsaren.Infrastructure;

namespace Zalrezo.MainMonitor.Zip
{
    public abstract class AlsarenZipBase : AlsarenIOProviderBase
    {
        /// <summary>
        /// Decrypts archives when they are opened and encrypts them after compression; both
        /// constructors create it.
        /// </summary>
        private readonly IAlsarenCryptor _alsarenCryptor;
        /// <summary>
        /// When true, listing a directory that exists both on disk and in an archive merges both
        /// sets of entries; when false, the disk listing alone is returned.
        /// </summary>
        private readonly bool _allowLoadNotInZipFiles;
        /// <summary>
        /// Keys are lower-cased full paths of every configured directory and file, and lookups
        /// depend on that, so every insert applies ToLower. The map stays empty when the
        /// constructor gets a null config path or root.
        /// </summary>
        private readonly Dictionary<string, ZipMapItem> _zipMap = new Dictionary<string, ZipMapItem>();

        /// <summary>
        /// Receives either the raw archive file stream or the cryptor's decrypting stream from
        /// DecryptFile.
        /// </summary>
        protected abstract IAlsarenZipReader CreateZipReader(Stream stream);
        protected abstract IAlsarenZipWriter CreateZipWriter(string zipFile, AlsarenZipCompressionLevel level = AlsarenZipCompressionLevel.Best);

        /// <summary>
        /// Leaves the map empty and merging off, so only AddAssemblyZipMap can make archive content
        /// visible.
        /// </summary>
        protected AlsarenZipBase()
        {
            _alsarenCryptor = new AlsarenCryptor();
        }

        protected AlsarenZipBase(string configFilePath, string root, bool allowLoadNotInZipFiles)
        {
            _alsarenCryptor = new AlsarenCryptor();
            // With either argument null, the initializer's empty map is kept; a config path that
            // doesn't exist also yields an empty map, because LoadZipConfig then returns no items.
            if (configFilePath != null && root != null)
            {
                var fullRoot = AlsarenZipPath.GetFullPath(root);
                var zipConfigItems = LoadZipConfig(configFilePath);
                _zipMap = ParseToZipMap(zipConfigItems, fullRoot);
            }

            _allowLoadNotInZipFiles = allowLoadNotInZipFiles;
        }

        /// <summary>
        /// Reads the direct ZipConfigItem children of the root element. RootPath defaults to empty,
        /// which resolves to the root itself, and Encrypt defaults to true; OutputFilePath has no
        /// default, so the attribute is required and a missing one makes the .Value access throw
        /// NullReferenceException.
        /// </summary>
        private IEnumerable<ZipConfigItem> LoadZipConfig(string configFilePath)
        {
            var zipConfigItems = new List<ZipConfigItem>();
            if (configFilePath != null && File.Exists(configFilePath))
            {
                var doc = new XmlDocument();
                doc.Load(configFilePath);
                var root = doc.DocumentElement;
                if (root != null)
                {
                    var xmlNodeList = root.SelectNodes("./ZipConfigItem");
                    if (xmlNodeList != null)
                    {
                        foreach (XmlElement element in xmlNodeList)
                        {
                            var rootPath = string.Empty;
                            if (element.HasAttribute("RootPath"))
                                rootPath = element.Attributes["RootPath"].Value;
                            var encrypt = true;
                            if (element.HasAttribute("Encrypt"))
                                encrypt = Convert.ToBoolean(element.Attributes["Encrypt"].Value);
                            var outputFilePath = element.Attributes["OutputFilePath"].Value;
                            var directories = new List<DirectoryItem>();
                            var files = new List<FileItem>();
                            LoadSubItems(directories, files, element);
                            zipConfigItems.Add(new ZipConfigItem(rootPath, outputFilePath, encrypt, directories, files));
                        }
                    }
                }
            }
            return zipConfigItems;
        }

        /// <summary>
        /// Reads DirectoryItem children, each with its own recursively loaded subtree, before
        /// FileItem children. Only direct children are selected at each level, so nesting in the
        /// XML mirrors nesting on disk.
        /// </summary>
        private void LoadSubItems(List<DirectoryItem> directoryList, List<FileItem> fileList, XmlElement element)
        {
            var directoryElements = element.SelectNodes("./DirectoryItem");
            if (directoryElements != null)
            {
                foreach (XmlElement directoryElement in directoryElements)
                {
                    var directory = new DirectoryItem();
                    SetFileItem(directory, directoryElement);
                    var directories = new List<DirectoryItem>();
                    var files = new List<FileItem>();
                    LoadSubItems(directories, files, directoryElement);
                    directory.SetDirectoriesAndFiles(directories, files);
                    directoryList.Add(directory);
                }
            }
            var fileElements = element.SelectNodes("./FileItem");
            if (fileElements != null)
            {
                foreach (XmlElement fileElement in fileElements)
                {
                    var file = new FileItem();
                    SetFileItem(file, fileElement);
                    fileList.Add(file);
                }
            }
        }

        /// <summary>
        /// A missing or empty Name throws XmlException; Ignore defaults to false.
        /// </summary>
        private void SetFileItem(FileItem item, XmlElement element)
        {
            var name = string.Empty;
            if (element.HasAttribute("Name"))
                name = element.Attributes["Name"].Value;
            if (name == string.Empty)
                throw new XmlException("The value of the [Name] attribute can't be empty.");
            var ignore = false;
            if (element.HasAttribute("Ignore"))
                ignore = Convert.ToBoolean(element.Attributes["Ignore"].Value);
            item.SetFileItem(name, ignore);
        }

        /// <summary>
        /// For each archive whose output file currently exists, one ZipReaderProvider is shared by
        /// all of that archive's entries, so the archive is opened at most once and only when first
        /// queried; archives not yet on disk contribute nothing. Example: root C:\app, RootPath
        /// "bin", OutputFilePath "data.zip" and a DirectoryItem "cfg" containing FileItem "a.xml"
        /// give the keys c:\app\bin\cfg and c:\app\bin\cfg\a.xml, both with RootPath C:\app\bin.
        /// </summary>
        private Dictionary<string, ZipMapItem> ParseToZipMap(IEnumerable<ZipConfigItem> zipConfigItems, string fullRoot)
        {
            var zipMapItems = new Dictionary<string, ZipMapItem>();
            foreach (var zipConfigItem in zipConfigItems)
            {
                var directoryPath = CombineFullPath(fullRoot, zipConfigItem.RootPath);
                var outputFilePath = CombineFullPath(directoryPath, zipConfigItem.OutputFilePath);
                if (File.Exists(outputFilePath))
                {
                    var zipReaderProvider = new ZipReaderProvider(outputFilePath, zipConfigItem.Encrypt, GetZipReader);
                    foreach (var directory in zipConfigItem.Directories)
                    {
                        AddDirectoryItem(zipMapItems, directoryPath, directoryPath, directory, zipReaderProvider);
                    }
                    foreach (var file in zipConfigItem.Files)
                    {
                        AddFileItem(zipMapItems, directoryPath, directoryPath, file, zipReaderProvider);
                    }
                }
            }
            return zipMapItems;
        }

        /// <summary>
        /// Serves as the lazy factory handed to ZipReaderProvider: it opens the archive, decrypting
        /// when configured, and wraps the resulting stream.
        /// </summary>
        private IAlsarenZipReader GetZipReader(string outputFilePath, bool encrypt)
        {
            var stream = DecryptFile(outputFilePath, encrypt);
            return CreateZipReader(stream);
        }

        /// <summary>
        /// Adds the directory itself, then its children with the directory's path as their parent.
        /// rootPath stays the archive root throughout, so every entry's internal path is measured
        /// from the same root. Returns the directory's full path.
        /// </summary>
        private string AddDirectoryItem(Dictionary<string, ZipMapItem> zipMapItems, string directoryPath, string rootPath, DirectoryItem item, ZipReaderProvider zipReaderProvider)
        {
            var zipMapItem = AddFileItem(zipMapItems, directoryPath, rootPath, item, zipReaderProvider);
            foreach (var itemDir in item.Directories)
                AddDirectoryItem(zipMapItems, zipMapItem.Path, rootPath, itemDir, zipReaderProvider);
            foreach (var itemFile in item.Files)
                AddFileItem(zipMapItems, zipMapItem.Path, rootPath, itemFile, zipReaderProvider);
            return zipMapItem.Path;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same lower-cased path is already mapped,
        /// for example when a name is listed twice or two archives claim one path.
        /// </summary>
        private ZipMapItem AddFileItem(Dictionary<string, ZipMapItem> zipMapItems, string directoryPath, string rootPath, FileItem item, ZipReaderProvider zipReaderProvider)
        {
            var itemPath = Path.Combine(directoryPath, item.Name);
            var zipMapItem = new ZipMapItem(itemPath, rootPath, item.Ignore, zipReaderProvider);
            zipMapItems.Add(itemPath.ToLower(), zipMapItem);
            return zipMapItem;
        }

        /// <summary>
        /// A rooted path is used as given and a relative one is resolved against root; an empty
        /// path resolves to root itself.
        /// </summary>
        private string CombineFullPath(string root, string path)
        {
            var fullPath = Path.IsPathRooted(path) ? path : Path.Combine(root, path);
            return AlsarenZipPath.GetFullPath(fullPath);
        }

        /// <summary>
        /// Finds the nearest mapped ancestor-or-self of fullPath. Example: with c:\app\bin\cfg
        /// mapped, c:\app\bin\cfg\sub\x.xml climbs to c:\app\bin\cfg and returns that entry, so
        /// unlisted descendants inherit their mapped ancestor. An Ignore entry stops the climb and
        /// yields null, which hides an ignored directory's whole subtree. The method also returns
        /// null when the climb passes the drive root without a hit.
        /// </summary>
        private ZipMapItem GetMapItemAndNonIgnore(Dictionary<string, ZipMapItem> zipMapItems, string fullPath)
        {
            var lowerPath = fullPath.ToLower();
            while (!zipMapItems.ContainsKey(lowerPath))
            {
                var directory = Directory.GetParent(lowerPath);
                if (directory == null)
                    return null;
                lowerPath = directory.FullName.ToLower();
            }
            var mapItem = zipMapItems[lowerPath];
            return mapItem.Ignore ? null : mapItem;
        }

        /// <summary>
        /// Does nothing if either argument is null.
        /// </summary>
        public void UncompressZips(string configFilePath, string directoryPath)
        {
            if (configFilePath != null && directoryPath != null)
            {
                var fullRoot = AlsarenZipPath.GetFullPath(directoryPath);
                var zipConfigItems = LoadZipConfig(configFilePath);
                DoUncompressZips(zipConfigItems, fullRoot);
            }
        }

        /// <summary>
        /// Extracts each existing archive into its root directory and then deletes the archive. The
        /// delete runs only after the using block has disposed the reader, and an extraction
        /// failure leaves the archive in place.
        /// </summary>
        private void DoUncompressZips(IEnumerable<ZipConfigItem> configItems, string fullRoot)
        {
            foreach (var item in configItems)
            {
                var directoryPath = CombineFullPath(fullRoot, item.RootPath);
                var outputFilePath = CombineFullPath(directoryPath, item.OutputFilePath);
                if (File.Exists(outputFilePath))
                {
                    var stream = DecryptFile(outputFilePath, item.Encrypt);
                    using (var zipReader = CreateZipReader(stream))
                    {
                        zipReader.Uncompress(directoryPath);
                    }
                    File.Delete(outputFilePath);
                }
            }
        }

        /// <summary>
        /// Returns a stream the caller owns: either the raw file stream or the cryptor's decrypting
        /// stream over it. If opening or decrypting throws, the file stream is disposed before the
        /// exception propagates, so no handle stays open.
        /// </summary>
        private Stream DecryptFile(string path, bool encrypt)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(path, FileMode.Open);
                return encrypt ? _alsarenCryptor.Decrypt(fileStream) : fileStream;
            }
            catch (Exception)
            {
                fileStream?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Encrypts in place. The cryptor's output is taken while the plaintext file is open, that
        /// file is then closed, and File.Create truncates and rewrites it. This relies on the
        /// returned stream staying readable after its source stream is disposed.
        /// </summary>
        private void EncryptFile(string path)
        {
            Stream encryptStream;
            using (var fileStream = new FileStream(path, FileMode.Open))
            {
                encryptStream = _alsarenCryptor.Encrypt(fileStream);
            }
            using (var fileStream = File.Create(path))
            {
                encryptStream.CopyTo(fileStream);
            }
            encryptStream.Dispose();
        }

        /// <summary>
        /// Does nothing if either argument is null.
        /// </summary>
        public void CompressZips(string configFilePath, string directoryPath)
        {
            if (configFilePath != null && directoryPath != null)
            {
                var fullRoot = AlsarenZipPath.GetFullPath(directoryPath);
                var zipConfigItems = LoadZipConfig(configFilePath);
                DoCompressZips(zipConfigItems, fullRoot);
            }
        }

        /// <summary>
        /// An archive whose output file already exists is skipped, so repeated runs don't rebuild
        /// it. The writer is disposed before EncryptFile runs, so encryption reads the finished
        /// file.
        /// </summary>
        private void DoCompressZips(IEnumerable<ZipConfigItem> configItems, string fullRoot)
        {
            foreach (var item in configItems)
            {
                var directoryPath = CombineFullPath(fullRoot, item.RootPath);
                var outputFilePath = CombineFullPath(directoryPath, item.OutputFilePath);
                if (!File.Exists(outputFilePath))
                {
                    using (var zipWriter = CreateZipWriter(outputFilePath, AlsarenZipCompressionLevel.Best))
                    {
                        FillZipWriter(zipWriter, directoryPath, item);
                        zipWriter.Compress();
                    }
                    if (item.Encrypt)
                        EncryptFile(outputFilePath);
                }
            }
        }

        /// <summary>
        /// Each DirectoryItem gets its own throwaway map, with no reader provider, used only for
        /// Ignore checks while walking the real disk tree. Top-level FileItems are added directly
        /// if they exist and are not ignored. Finally, the root is deleted if nothing at all
        /// remains beneath it.
        /// </summary>
        private void FillZipWriter(IAlsarenZipWriter zipWriter, string rootPath, ZipConfigItem zipConfigItem)
        {
            foreach (var item in zipConfigItem.Directories)
            {
                var zipMap = new Dictionary<string, ZipMapItem>();
                var directoryPath = AddDirectoryItem(zipMap, rootPath, rootPath, item, null);
                if (Directory.Exists(directoryPath))
                    AddDirectoryInZip(zipWriter, directoryPath, rootPath, zipMap);
            }
            foreach (var item in zipConfigItem.Files)
            {
                var filePath = Path.Combine(rootPath, item.Name);
                if (File.Exists(filePath) && !item.Ignore)
                    AddFileInZip(zipWriter, filePath, rootPath);
            }

            if (Directory.GetFileSystemEntries(rootPath, "*", SearchOption.AllDirectories).Length == 0)
                DeleteDirectory(rootPath, false);
        }

        /// <summary>
        /// Skips the whole subtree when the directory is ignored or unmapped. Otherwise it adds a
        /// directory entry, recurses into subdirectories, then adds each file not under an ignored
        /// entry. Added files are passed to DeleteFile, so a directory left with no entries is
        /// removed, while one that still holds ignored files stays.
        /// </summary>
        private void AddDirectoryInZip(IAlsarenZipWriter zipWriter, string directoryPath, string rootPath, Dictionary<string, ZipMapItem> zipMap)
        {
            var map = GetMapItemAndNonIgnore(zipMap, directoryPath);
            if (map == null)
                return;
            var internalPath = AlsarenZipPath.PathToInternalPath(directoryPath, rootPath, true);
            zipWriter.AddDirectory(internalPath, directoryPath);
            foreach (var directory in Directory.GetDirectories(directoryPath))
                AddDirectoryInZip(zipWriter, directory, rootPath, zipMap);
            foreach (var file in Directory.GetFiles(directoryPath))
            {
                // Directory.GetFiles returns rooted paths here, so Path.Combine yields the file
                // path unchanged.
                var filePath = Path.Combine(rootPath, file);
                map = GetMapItemAndNonIgnore(zipMap, filePath);
                if (map != null)
                    AddFileInZip(zipWriter, filePath, rootPath);
            }
            if (Directory.GetFileSystemEntries(directoryPath, "*", SearchOption.AllDirectories).Length == 0)
                DeleteDirectory(directoryPath, false);
        }

        /// <summary>
        /// The internal path is measured from the archive root. DeleteFile runs only after AddFile
        /// returns; on failure the error is logged and rethrown, and the source file is left
        /// untouched.
        /// </summary>
        private void AddFileInZip(IAlsarenZipWriter zipWriter, string filePath, string rootPath)
        {
            var internalPath = AlsarenZipPath.PathToInternalPath(filePath, rootPath, false);
            try
            {
                zipWriter.AddFile(internalPath, filePath);
            }
            catch (Exception e)
            {
                Logger.WriteLineError("Zip compressing:Failed to add file to zip. path:{0}. ex:{1}", filePath, e);
                throw;
            }
            DeleteFile(filePath);
        }

        /// <summary>
        /// Registers an already open reader for path. The trimmed path serves as both key and root,
        /// so entries resolve relative to it. Null arguments are ignored, and a path that is
        /// already mapped makes Dictionary.Add throw.
        /// </summary>
        internal void AddAssemblyZipMap(string path, IAlsarenZipReader zipReader)
        {
            if (path != null && zipReader != null)
            {
                path = path.TrimEnd(Path.DirectorySeparatorChar);
                _zipMap.Add(path.ToLower(), new ZipMapItem(path, path, false, new ZipReaderProvider(zipReader)));
            }
        }

        /// <summary>
        /// Disposes each entry's provider; a provider only disposes a reader it actually opened or
        /// was given.
        /// </summary>
        public override void Dispose()
        {
            if (_zipMap != null)
            {
                foreach (var pair in _zipMap)
                {
                    pair.Value.ZipReaderProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Resolves path to its mapped archive. The internal path is measured from the entry's
        /// RootPath, the archive root, not from the matched entry's own path. isDirectory is passed
        /// through so the same full path can be looked up as a file entry or a directory entry. A
        /// match doesn't prove the entry exists in the archive; callers ask the reader for that.
        /// </summary>
        internal bool TryGetMapItem(string path, bool isDirectory, out MapItemContext context)
        {
            if (_zipMap != null)
            {
                var finalPath = AlsarenZipPath.GetFullPath(path);
                var mapItem = GetMapItemAndNonIgnore(_zipMap, finalPath);
                if (mapItem != null)
                {
                    var internalPath = AlsarenZipPath.PathToInternalPath(finalPath, mapItem.RootPath, isDirectory);
                    context = new MapItemContext(finalPath, mapItem, internalPath);
                    return true;
                }
            }
            context = null;
            return false;
        }

        /// <summary>
        /// The disk wins. Otherwise the path must be mapped and the archive must contain the entry;
        /// a null or empty path skips the archive lookup.
        /// </summary>
        public override bool FileExists(string path)
        {
            if (File.Exists(path))
                return true;
            if (!string.IsNullOrEmpty(path) && TryGetMapItem(path, false, out var context) && context.ZipMapItem.ZipReader.EntryExists(context.InternalPath))
                return true;
            return false;
        }

        private bool DirectoryExistsInZip(string path)
        {
            if (!string.IsNullOrEmpty(path) && TryGetMapItem(path, true, out var context) && context.ZipMapItem.ZipReader.EntryExists(context.InternalPath))
                return true;
            return false;
        }

        public override bool DirectoryExists(string path)
        {
            if (Directory.Exists(path))
                return true;
            return DirectoryExistsInZip(path);
        }

        /// <summary>
        /// Only an Open with read access of a file missing from disk goes to the archive. Every
        /// other mode creates or opens a real FileStream, so writes always land on disk. An Open
        /// with write-only access of a missing file throws NotImplementedException.
        /// </summary>
        public override Stream NewFileStream(string path, FileMode mode, FileAccess access, FileShare share = FileShare.Read, int bufferSize = 4096, FileOptions options = FileOptions.None)
        {
            if (File.Exists(path) || mode != FileMode.Open)
                return new FileStream(path, mode, access, share, bufferSize, options);
            if (mode == FileMode.Open && (access & FileAccess.Read) != 0)
                return GetZipFileStream(path);
            throw new NotImplementedException(path);
        }

        /// <summary>
        /// Tries the path as a file entry, then as a directory entry. If neither is mapped, it
        /// returns file time zero as a UTC value instead of throwing, since DateTime.MinValue.Ticks
        /// is 0.
        /// </summary>
        internal DateTime ZipGetEntryLastWriteTime(string path)
        {
            VerifyParameter(path);
            if (!TryGetMapItem(path, false, out var context) && !TryGetMapItem(path, true, out context))
                return DateTime.FromFileTimeUtc(DateTime.MinValue.Ticks);
            return context.ZipMapItem.ZipReader.GetEntryLastWriteTime(context.InternalPath);
        }

        /// <summary>
        /// A null stream from the reader means the entry is missing; both that case and an unmapped
        /// path throw FileNotFoundException.
        /// </summary>
        private Stream GetZipFileStream(string path)
        {
            VerifyParameter(path);
            if (TryGetMapItem(path, false, out var context))
                return context.ZipMapItem.ZipReader.GetFileStream(context.InternalPath) ?? throw new FileNotFoundException(path);
            throw new FileNotFoundException(path);
        }

        private void VerifyParameter(string path)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (path == string.Empty)
                throw new ArgumentException(nameof(path));
        }

        /// <summary>
        /// searchOption must be one of the two defined enum values, or ArgumentOutOfRangeException
        /// is thrown.
        /// </summary>
        private void VerifyParameter(string path, string searchPattern, SearchOption searchOption)
        {
            VerifyParameter(path);
            if (searchPattern == null)
                throw new ArgumentNullException(nameof(searchPattern));

            if (searchOption != SearchOption.TopDirectoryOnly && searchOption != SearchOption.AllDirectories)
                throw new ArgumentOutOfRangeException(nameof(searchOption));
        }

        /// <summary>
        /// Keeps all of paths and adds an appendPath only when no item in paths has the same full
        /// path ignoring case, so disk spellings win; Union also drops exact duplicates. Example:
        /// disk C:\d\A.txt and zip c:\d\a.txt give only C:\d\A.txt.
        /// </summary>
        private IEnumerable<string> UnionArray(IEnumerable<string> paths, IEnumerable<string> appendPaths)
        {
            var pathsLower = paths.Select(x => Path.GetFullPath(x).ToLower()).ToArray();

            var newAppendPaths = new List<string>();
            foreach (var appendPath in appendPaths)
            {
                var lower = Path.GetFullPath(appendPath).ToLower();
                if (!pathsLower.Contains(lower))
                    newAppendPaths.Add(appendPath);
            }

            return paths.Union(newAppendPaths);
        }

        /// <summary>
        /// The result is disk-only when the directory exists on disk and either merging is off or
        /// the archive lacks that directory. It is merged when both exist and merging is on, and
        /// archive-only when the disk has no such directory. The other listing methods follow the
        /// same rule.
        /// </summary>
        public override string[] GetFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (Directory.Exists(path))
            {
                return !_allowLoadNotInZipFiles || !DirectoryExistsInZip(path)
                    ? Directory.GetFiles(path, searchPattern, searchOption)
                    : UnionArray(Directory.GetFiles(path, searchPattern, searchOption), GetZipFiles(path, searchPattern, searchOption)).ToArray();
            }
            return GetZipFiles(path, searchPattern, searchOption).ToArray();
        }

        public override string[] GetFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (Directory.Exists(path))
            {
                return !_allowLoadNotInZipFiles || !DirectoryExistsInZip(path)
                    ? Directory.GetFileSystemEntries(path, searchPattern, searchOption)
                    : UnionArray(Directory.GetFileSystemEntries(path, searchPattern, searchOption), GetZipEntries(path, searchPattern, searchOption)).ToArray();
            }
            return GetZipEntries(path, searchPattern, searchOption).ToArray();
        }

        public override IEnumerable<string> EnumerateFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (Directory.Exists(path))
            {
                return !_allowLoadNotInZipFiles || !DirectoryExistsInZip(path)
                    ? Directory.EnumerateFiles(path, searchPattern, searchOption)
                    : UnionArray(Directory.EnumerateFiles(path, searchPattern, searchOption), GetZipFiles(path, searchPattern, searchOption));
            }
            return GetZipFiles(path, searchPattern, searchOption);
        }

        public override IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (Directory.Exists(path))
            {
                return !_allowLoadNotInZipFiles || !DirectoryExistsInZip(path)
                    ? Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption)
                    : UnionArray(Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption), GetZipEntries(path, searchPattern, searchOption));
            }
            return GetZipEntries(path, searchPattern, searchOption);
        }

        /// <summary>
        /// Lists file entries below the mapped directory and converts them back to full paths; an
        /// unmapped path gives an empty list, not an exception.
        /// </summary>
        private IEnumerable<string> GetZipFiles(string path, string searchPattern, SearchOption searchOption)
        {
            VerifyParameter(path, searchPattern, searchOption);
            var paths = new List<string>();
            if (TryGetMapItem(path, true, out var context))
            {
                var internalPaths = context.ZipMapItem.ZipReader.GetFiles(context.InternalPath, searchOption);
                AddRange(paths, internalPaths, context.ZipMapItem.RootPath, searchPattern, context.FullPath);
            }
            return paths;
        }

        private IEnumerable<string> GetZipEntries(string path, string searchPattern, SearchOption searchOption)
        {
            VerifyParameter(path, searchPattern, searchOption);
            var paths = new List<string>();
            if (TryGetMapItem(path, true, out var context))
            {
                var internalPaths = context.ZipMapItem.ZipReader.GetEntries(context.InternalPath, searchOption);
                AddRange(paths, internalPaths, context.ZipMapItem.RootPath, searchPattern, context.FullPath);
            }
            return paths;
        }

        public override string[] GetDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (Directory.Exists(path))
            {
                return !_allowLoadNotInZipFiles || !DirectoryExistsInZip(path)
                    ? Directory.GetDirectories(path, searchPattern, searchOption)
                    : UnionArray(Directory.GetDirectories(path, searchPattern, searchOption), GetZipDirectories(path, searchPattern, searchOption)).ToArray();
            }
            return GetZipDirectories(path, searchPattern, searchOption).ToArray();
        }

        public override IEnumerable<string> EnumerateDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (Directory.Exists(path))
            {
                return !_allowLoadNotInZipFiles || !DirectoryExistsInZip(path)
                    ? Directory.EnumerateDirectories(path, searchPattern, searchOption)
                    : UnionArray(Directory.EnumerateDirectories(path, searchPattern, searchOption), GetZipDirectories(path, searchPattern, searchOption));
            }
            return GetZipDirectories(path, searchPattern, searchOption);
        }

        /// <summary>
        /// Returns the disk length first, then the archive entry's length; throws
        /// FileNotFoundException if the path is neither on disk nor mapped.
        /// </summary>
        public override long GetFileLength(string fullPath)
        {
            if (File.Exists(fullPath))
                return new FileInfo(fullPath).Length;
            if (TryGetMapItem(fullPath, false, out var context))
                return context.ZipMapItem.ZipReader.GetFileLength(context.InternalPath);
            throw new FileNotFoundException();
        }

        /// <summary>
        /// File.GetLastWriteTimeUtc also covers directories on disk. Archive times pass through
        /// ToUniversalTime, which converts local or unspecified kinds and leaves UTC values
        /// unchanged.
        /// </summary>
        public override DateTime GetLastWriteTimeUtc(string path)
        {
            if (File.Exists(path) || Directory.Exists(path))
                return File.GetLastWriteTimeUtc(path);
            return ZipGetEntryLastWriteTime(path).ToUniversalTime();
        }

        private List<string> GetZipDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            VerifyParameter(path, searchPattern, searchOption);
            var paths = new List<string>();
            if (TryGetMapItem(path, true, out var context))
            {
                var internalPaths = context.ZipMapItem.ZipReader.GetDirectories(context.InternalPath, searchOption);
                AddRange(paths, internalPaths, context.ZipMapItem.RootPath, searchPattern, context.FullPath);
            }
            return paths;
        }

        /// <summary>
        /// Converts each internal path to a full path under fullRoot and drops names that fail
        /// searchPattern; the literal "*" skips matching entirely. A case-insensitive prefix match
        /// is rewritten with the caller's fullPath spelling. Example: fullPath C:\App\Data and a
        /// converted c:\app\data\x.txt become C:\App\Data\x.txt.
        /// </summary>
        private void AddRange(List<string> paths, string[] internalPaths, string fullRoot, string searchPattern, string fullPath)
        {
            foreach (var internalPath in internalPaths)
            {
                var path = AlsarenZipPath.InternalPathToPath(fullRoot, internalPath);
                var name = Path.GetFileName(path);
                if (searchPattern != "*" && !IsMatch(name, searchPattern))
                    continue;
                if (path.StartsWith(fullPath, StringComparison.CurrentCultureIgnoreCase))
                {
                    var startIndex = fullPath.Length;
                    path = fullPath + path.Substring(startIndex, path.Length - startIndex);
                }
                paths.Add(path);
            }
        }

        /// <summary>
        /// Wildcard match where "*" is any run of characters and "?" exactly one, case-insensitive.
        /// The text before the first "*" must match at the start, each middle piece is found
        /// greedily at its first match, and the last piece must match at the end. For example,
        /// "a*.txt" against "ab.txt.txt" leaves "b.txt.txt" and matches ".txt" at its end.
        /// </summary>
        private bool IsMatch(string name, string searchPattern)
        {
            var realPart = name;
            var patternItems = searchPattern.Split('*');
            for (var i = 0; i < patternItems.Length; i++)
            {
                var patternItem = patternItems[i];
                // With no "*" in the pattern, only this branch runs and the final length check
                // demands an exact-length match: "a?c" matches "abc" but not "abcd".
                if (i == 0)
                {
                    if (!IsMatchPatternItem(realPart, patternItem))
                        return false;
                    realPart = realPart.Substring(patternItem.Length, realPart.Length - patternItem.Length);
                }
                else if (i == patternItems.Length - 1)
                {
                    // A negative start means the remaining text is shorter than the last piece.
                    var start = realPart.Length - patternItem.Length;
                    return start >= 0 && IsMatchPatternItem(realPart.Substring(start), patternItem);
                }
                else
                {
                    var index = GetIndexFirstMatch(realPart, patternItem);
                    if (index == -1)
                        return false;
                    // Skips past the matched piece so the next piece is searched only after it.
                    index += patternItem.Length;
                    realPart = realPart.Substring(index, realPart.Length - index);
                }
            }
            return realPart.Length == 0;
        }

        /// <summary>
        /// Matches patternItem against the start of value only, with each '?' consuming exactly one
        /// character; text after the matched prefix is not checked. Example: "a?c" on "axcz"
        /// matches "a", skips "x", matches "c" and returns true.
        /// </summary>
        private bool IsMatchPatternItem(string value, string patternItem)
        {
            var realPart = value;
            var questionItems = patternItem.Split('?');
            for (var i = 0; i < questionItems.Length; i++)
            {
                var item = questionItems[i];
                if (!realPart.StartsWith(item, StringComparison.CurrentCultureIgnoreCase))
                    return false;
                realPart = realPart.Substring(item.Length, realPart.Length - item.Length);
                if (i != questionItems.Length - 1)
                {
                    // A '?' needs a character to consume.
                    if (realPart.Length == 0)
                        return false;
                    realPart = realPart.Substring(1, realPart.Length - 1);
                }
            }
            return realPart.Length >= 0;
        }

        /// <summary>
        /// Returns the index in value where patternItem first matches, by searching for the piece's
        /// first literal run and testing the whole piece at each hit. Example: "a?c" in "abdaxc"
        /// fails at index 0, then the next "a" at index 3 matches, so it returns 3.
        /// </summary>
        private int GetIndexFirstMatch(string value, string patternItem)
        {
            if (patternItem == string.Empty)
                return value.Length;
            var questionItems = patternItem.Split('?');
            var firstIndex = 0;
            for (; firstIndex < questionItems.Length; firstIndex++)
            {
                if (questionItems[firstIndex] != string.Empty)
                    break;
            }
            if (firstIndex == questionItems.Length)
                return -1;
            var first = questionItems[firstIndex];
            var curValue = value;
            while (true)
            {
                var index = curValue.IndexOf(first, StringComparison.CurrentCultureIgnoreCase);
                if (index == -1)
                    return -1;
                curValue = curValue.Substring(index, curValue.Length - index);
                if (IsMatchPatternItem(curValue, patternItem))
                    break;
                // Steps past the failed hit so IndexOf finds the next occurrence.
                curValue = curValue.Substring(first.Length, curValue.Length - first.Length);
            }
            return value.IndexOf(curValue, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// The source is opened through NewFileStream, so it may come from an archive; the
        /// destination always goes to disk because its mode is never Open. Without overwrite,
        /// CreateNew throws IOException if the target exists.
        /// </summary>
        public override void CopyFile(string sourceFileName, string destFileName, bool overwrite = false)
        {
            var fileMode = overwrite ? FileMode.Create : FileMode.CreateNew;
            using (var sourceStream = NewFileStream(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096))
            {
                Stream destStream = null;
                try
                {
                    // Makes two attempts 50 ms apart on IOException. Each failure is logged with
                    // its attempt index, 0 or 1, and the second failure is rethrown.
                    for (var i = 0; i <= 1; i++)
                    {
                        try
                        {
                            destStream = NewFileStream(destFileName, fileMode, FileAccess.ReadWrite, FileShare.ReadWrite, 4096);
                            break;
                        }
                        catch (IOException e)
                        {
                            Logger.WriteLineError("AlsarenZipBase.CopyFile({0} to {1}) failed {2} times. ex:{3}", sourceFileName, destFileName, i, e.Message);
                            if (i == 1)
                                throw;
                            Thread.Sleep(50);
                        }
                    }
                    sourceStream.CopyTo(destStream);
                }
                finally
                {
                    // destStream is still null if both attempts failed.
                    destStream?.Dispose();
                }
            }
        }
    }
}
