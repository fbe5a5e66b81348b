/*
 * Runs the shared reader checks against AlsarenZipReader over an archive built by
 * AlsarenZipWriter, and adds two tests of its own: construction from a null or an open stream, and
 * listing folders that exist only as prefixes of file names. Class setup builds the sample tree,
 * writes the archive beside it and keeps one reader open on a file stream for all inherited tests.
 * Class cleanup disposes that reader, then deletes the archive and the tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Alsaren.Infrastructure;
using Zalrezo.MainMonitor.Zip;
using Zalrezo.MainMonitor.Zip.DotNetZipLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.MsTest.ZipTest
{
    [TestClass, TestCategory("Zip")]
    public class AlsarenZipReaderDotNetLibTests : AlsarenZipReaderBaseTests
    {
        private static IAlsarenZipReader _zipReader;
        private static string _zipFilePath;
        private static string _rootPath;
        protected override IAlsarenZipReader ZipReader => _zipReader;

        [ClassInitialize]
        public static void Initialize(TestContext context)
        {
            // The root is also kept in a private field, so Cleanup deletes this class's tree even
            // if another derived class has since overwritten the shared RootPath.
            RootPath =  _rootPath = Path.Combine(ServiceManager.RootPath, "AlsarenZipReader_DotNetLib");
            CreateTestDirectory(RootPath);
            _zipFilePath = Path.Combine(ServiceManager.RootPath, "AlsarenZipReader_DotNetLib.zip");

            var zipWriter = new AlsarenZipWriter(_zipFilePath, AlsarenZipCompressionLevel.Best);
            CreateTestZipFile(zipWriter);
            // The archive is completed and the writer released before the file is opened for
            // reading below.
            zipWriter.Compress();
            zipWriter.Dispose();

            _zipReader = new AlsarenZipReader(File.OpenRead(_zipFilePath));
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            _zipReader.Dispose();
            File.Delete(_zipFilePath);
            DeleteTestDirectory(_rootPath);
        }



        [DataTestMethod]
        [DynamicData(nameof(GetInitializeByStreamTestData), DynamicDataSourceType.Method)]
        public void InitializeByStreamTest(Stream stream)
        {
            IAlsarenZipReader zipReader = null;
            if (stream == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() =>
                {
                    zipReader = new AlsarenZipReader(stream);
                });
                // The constructor threw before the assignment could happen, so the variable is
                // still null.
                Assert.IsNull(zipReader);
            }
            else
            {
                zipReader = new AlsarenZipReader(stream);
                Assert.IsNotNull(zipReader);
                Assert.IsTrue(zipReader.GetAllFiles().Length > 0);
                zipReader.Dispose();
            }

        }
        public static IEnumerable<object[]> GetInitializeByStreamTestData()
        {
            yield return new object[] { null };
            yield return new object[] { File.OpenRead(_zipFilePath) };
        }

        [TestMethod]
        public void FoldersWithoutEntriesAreListedTest()
        {
            // Many zip tools write only file entries, leaving the folders implied by the names.
            var stream = new MemoryStream();
            // leaveOpen is true, so disposing the archive, which finishes writing it, keeps the
            // memory stream usable; the position is then rewound so the reader starts at the
            // beginning.
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("a/b/c.txt").Open()))
            {
                writer.Write("c");
            }
            stream.Position = 0;
            using (var zipReader = new AlsarenZipReader(stream))
            {
                // The archive holds only a/b/c.txt, so "a/b/" exists solely as a prefix of that
                // name.
                Assert.IsTrue(zipReader.EntryExists("a/b/"));
                CollectionAssert.AreEqual(new[] { "a/b/" }, zipReader.GetDirectories("a/", SearchOption.TopDirectoryOnly));
                CollectionAssert.AreEqual(new[] { "a/b/c.txt" }, zipReader.GetFiles("a/", SearchOption.AllDirectories));
            }
        }
    }
}
