/*
 * Supplies the concrete reader and writer for the base class's archive logic: CreateZipReader
 * wraps the raw or decrypted stream in AlsarenZipReader, and CreateZipWriter builds an
 * AlsarenZipWriter for the target file. The config constructor leaves merging of disk and archive
 * listings off unless asked.
 */
using System;
using System.IO;
using Zalrezo.MainMonitor.Zip.DotNetZipLib;

namespace Zalrezo.MainMonitor.Zip
{
    public class AlsarenZipDotNetZipLib : AlsarenZipBase
    {
        public AlsarenZipDotNetZipLib()
            : base()
        {
        }

        public AlsarenZipDotNetZipLib(string configFilePath, string root, bool allowLoadNotInZipFiles = false)
            : base(configFilePath, root, allowLoadNotInZipFiles)
        {
        }

        protected override IAlsarenZipReader CreateZipReader(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            return new AlsarenZipReader(stream);
        }

        protected override IAlsarenZipWriter CreateZipWriter(string zipFile, AlsarenZipCompressionLevel level = AlsarenZipCompressionLevel.Best)
        {
            // A null or empty target path is rejected before any writer is built.
            if (string.IsNullOrEmpty(zipFile))
                throw new ArgumentException("ZipFile path cannot be null or empty");

            return new AlsarenZipWriter(zipFile, level);
        }
    }
}
