/*
 * Supplies the shared writer tests with their root folder and test files. ClassInitialize sets the
 * static root that RootPath returns, then builds source files there through the reader tests'
 * helper so inherited rows find them. ClassCleanup deletes the archive path kept in a static
 * field, then removes the test directory.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Alsaren.Infrastructure;
using Zalrezo.MainMonitor.Zip;
using Zalrezo.MainMonitor.Zip.DotNetZipLib;

namespace Alsaren.MsTest.ZipTest
{
    /// <summary>
    /// Runs the shared writer tests against AlsarenZipWriter and AlsarenZipReader and adds
    /// constructor checks.
    /// </summary>
    [TestClass]
    [TestCategory("Zip")]
    public class AlsarenZipWriterDotNetLibTests : AlsarenZipWriterBaseTests
    {
        /// <summary>
        /// Static because the class setup and cleanup methods are static; names the archive file
        /// deleted in Cleanup.
        /// </summary>
        private static string _zipFilePath;

        private static string _rootPath;

        protected override string RootPath
        {
            get { return _rootPath; }
        }
        [ClassInitialize]
        public static void Initialize(TestContext context)
        {
            _rootPath = Path.Combine(ServiceManager.RootPath, "AlsarenZipWriter_DotNetLib");
            // Source files and folders for the inherited rows come from the reader tests' helper
            // under this root.
            AlsarenZipReaderBaseTests.CreateTestDirectory(_rootPath);
            _zipFilePath = Path.Combine(ServiceManager.RootPath, "AlsarenZipWriter_DotNetLib.zip");
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            File.Delete(_zipFilePath);
            AlsarenZipReaderBaseTests.DeleteTestDirectory(_rootPath);
        }

        /// <summary>
        /// Each compression level must construct a writer under the test root; empty or null paths
        /// must make the constructor throw ArgumentException, so zipWriter is never assigned and
        /// stays null.
        /// </summary>
        [DataRow("AlsarenZipWriter_DotNetLib.zip", AlsarenZipCompressionLevel.Best)]
        [DataRow("AlsarenZipWriter_DotNetLib.zip", AlsarenZipCompressionLevel.No)]
        [DataRow("AlsarenZipWriter_DotNetLib.zip", AlsarenZipCompressionLevel.Normal)]
        [DataRow("", AlsarenZipCompressionLevel.Best)]
        [DataRow(null, AlsarenZipCompressionLevel.Best)]
        [DataTestMethod]
        public void InitializeByFileNameTest(string path, AlsarenZipCompressionLevel level)
        {
            IAlsarenZipWriter zipWriter = null;
            if (string.IsNullOrEmpty(path))
            {
                Assert.ThrowsException<ArgumentException>(() =>
                {
                    zipWriter = new AlsarenZipWriter(path, level);
                });
                Assert.IsNull(zipWriter);
                return;
            }
            path = Path.Combine(_rootPath, path);
            zipWriter = new AlsarenZipWriter(path, level);
            Assert.IsNotNull(zipWriter);
            Assert.IsInstanceOfType(zipWriter, typeof(AlsarenZipWriter));
            zipWriter.Dispose();
        }

        protected override IAlsarenZipWriter CreateZipWriter(string path)
        {
            return new AlsarenZipWriter(path, AlsarenZipCompressionLevel.Best);
        }

        protected override IAlsarenZipReader CreateZipReader(Stream stream)
        {
            return new AlsarenZipReader(stream);
        }
    }
}
