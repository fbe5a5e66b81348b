/*
 * Builds a zip file on disk from files, streams and folder markers. The constructor creates or
 * truncates the target file and opens it as an Update-mode ZipArchive, so the file is finalised
 * only when Compress or Dispose disposes the archive. Each entry gets the same fixed timestamp and
 * the compression level chosen in the constructor. An add with a null or empty internal path, or a
 * missing source, returns without error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Zalrezo.MainMonitor.Zip.DotNetZipLib
{
    internal class AlsarenZipWriter : IAlsarenZipWriter, IDisposable
    {
        private readonly CompressionLevel _compressionLevel;
        private readonly ZipArchive _zipArchive;

        /// <summary>
        /// Use this timestamp for consistent zip file build
        /// </summary>
        private static readonly DateTimeOffset EmbedEntryLastWriteTime = new DateTimeOffset(
            2020, 2, 2, 2, 2, 2, 222, TimeSpan.Zero);

        internal AlsarenZipWriter(string zipFile, AlsarenZipCompressionLevel level)
        {
            if (string.IsNullOrEmpty(zipFile))
            {
                throw new ArgumentException($"{nameof(zipFile)} can not be null or empty");
            }

            var stream = new FileStream(zipFile, FileMode.Create, FileAccess.ReadWrite);
            this._zipArchive = new ZipArchive(stream, ZipArchiveMode.Update, false, Encoding.UTF8);
            this._compressionLevel = ParseLevel(level);
        }

        /// <summary>
        /// Maps Normal to Fastest; Best, and any unknown value, map to Optimal.
        /// </summary>
        private CompressionLevel ParseLevel(AlsarenZipCompressionLevel level)
        {
            switch (level)
            {
                case AlsarenZipCompressionLevel.No:
                    return CompressionLevel.NoCompression;
                case AlsarenZipCompressionLevel.Normal:
                    return CompressionLevel.Fastest;
                case AlsarenZipCompressionLevel.Best:
                    return CompressionLevel.Optimal;
                default:
                    return CompressionLevel.Optimal;
            }
        }

        public void Dispose()
        {
            this._zipArchive.Dispose();
        }

        /// <summary>
        /// Creates one empty entry for the folder itself; the folder's contents are not added. The
        /// internal path needs a trailing '/' for readers that treat an entry with an empty name as
        /// a folder.
        /// </summary>
        public void AddDirectory(string internalPath, string path)
        {
            if (string.IsNullOrEmpty(internalPath) || path == null)
            {
                return;
            }

            if (!Directory.Exists(path))
            {
                return;
            }

            var entry = this._zipArchive.CreateEntry(internalPath, this._compressionLevel);
            entry.LastWriteTime = EmbedEntryLastWriteTime;
        }

        public void AddFile(string internalPath, string path)
        {
            if (string.IsNullOrEmpty(internalPath))
            {
                return;
            }

            if (path == null)
            {
                return;
            }

            if (!File.Exists(path))
            {
                return;
            }

            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                AddStream(internalPath, stream);
            }
        }


        /// <summary>
        /// Copies from the stream's current position to its end; the caller keeps ownership of the
        /// stream.
        /// </summary>
        public void AddStream(string internalPath, Stream stream)
        {
            if (string.IsNullOrEmpty(internalPath))
            {
                return;
            }

            if (stream == null)
            {
                return;
            }

            var entry = this._zipArchive.CreateEntry(internalPath, this._compressionLevel);
            entry.LastWriteTime = EmbedEntryLastWriteTime;
            using (var entryStream = entry.Open())
            {
                stream.CopyTo(entryStream);
            }
        }

        /// <summary>
        /// Disposing the archive writes out the zip. Dispose does the same, and a repeated
        /// ZipArchive dispose does nothing, so calling both is harmless; no entries can be added
        /// afterwards.
        /// </summary>
        public void Compress()
        {
            this._zipArchive.Dispose();
        }
    }
}
