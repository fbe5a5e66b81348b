/*
 * Holds the parsed zip configuration and the lookup entries built from it. ZipConfigItem,
 * DirectoryItem and FileItem mirror the XML tree. ZipMapItem ties one full path to its archive
 * root, Ignore flag and a ZipReaderProvider, which all entries of one archive share, so that
 * archive's reader is opened lazily at most once and disposed through the provider.
 */
using System;
using System.Collections.Generic;

namespace Zalrezo.MainMonitor.Zip
{
    class ZipConfigItem
    {
        internal string RootPath { get; }
        internal string OutputFilePath { get; }
        internal bool Encrypt { get; }
        internal IEnumerable<DirectoryItem> Directories { get; }
        internal IEnumerable<FileItem> Files { get; }
        internal ZipConfigItem(string rootPath, string outputFilePath, bool encrypt, IEnumerable<DirectoryItem> directories, IEnumerable<FileItem> files)
        {
            RootPath = rootPath;
            OutputFilePath = outputFilePath;
            Encrypt = encrypt;
            Directories = directories;
            Files = files;
        }

        public override string ToString() => OutputFilePath;
    }

    class DirectoryItem : FileItem
    {
        internal IEnumerable<DirectoryItem> Directories { get; private set; }
        internal IEnumerable<FileItem> Files { get; private set; }

        internal void SetDirectoriesAndFiles(IEnumerable<DirectoryItem> directories, IEnumerable<FileItem> files)
        {
            Directories = directories;
            Files = files;
        }
    }

    class FileItem
    {
        internal string Name { get; private set; }
        internal bool Ignore { get; private set; }
        /// <summary>
        /// Removes backslashes, slashes and ".." so a name stays a single path segment: "..\logs"
        /// becomes "logs" and "sub/x" becomes "subx". Replacement runs once, so "..." leaves ".".
        /// </summary>
        internal void SetFileItem(string name, bool ignore)
        {
            Name = name
                .Replace("\\", string.Empty)
                .Replace("/", string.Empty)
                .Replace("..", string.Empty);
            Ignore = ignore;
        }

        public override string ToString() => Name;
    }

    class ZipMapItem
    {
        public string Path { get; }
        /// <summary>
        /// The archive root that internal paths are measured from, not the entry's parent
        /// directory.
        /// </summary>
        public string RootPath { get; }
        public bool Ignore { get; }
        public ZipReaderProvider ZipReaderProvider { get; }
        public IAlsarenZipReader ZipReader => ZipReaderProvider.ZipReader;
        internal ZipMapItem(string path, string rootPath, bool ignore, ZipReaderProvider zipReaderProvider)
        {
            Path = path;
            RootPath = rootPath;
            Ignore = ignore;
            ZipReaderProvider = zipReaderProvider;
        }

        public override string ToString() => Path;
    }

    class ZipReaderProvider : IDisposable
    {
        private IAlsarenZipReader _zipReader;
        private readonly string _outputFilePath;
        private readonly bool _encrypt;
        private readonly Func<string, bool, IAlsarenZipReader> _getZipReader;
        /// <summary>
        /// Opens the archive through the factory on first access and caches the reader; a provider
        /// built from an existing reader returns that reader directly.
        /// </summary>
        public IAlsarenZipReader ZipReader
        {
            get
            {
                if (_zipReader == null)
                {
                    _zipReader = _getZipReader(_outputFilePath, _encrypt);
                }
                return _zipReader;
            }
        }

        internal ZipReaderProvider(IAlsarenZipReader zipReader)
        {
            _zipReader = zipReader;
        }
        internal ZipReaderProvider(string outputFilePath, bool encrypt, Func<string, bool, IAlsarenZipReader> getZipReader)
        {
            _outputFilePath = outputFilePath;
            _encrypt = encrypt;
            _getZipReader = getZipReader;
        }

        /// <summary>
        /// Disposes only a reader that was opened or supplied; a lazy provider that was never used
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            _zipReader?.Dispose();
        }
    }
}
