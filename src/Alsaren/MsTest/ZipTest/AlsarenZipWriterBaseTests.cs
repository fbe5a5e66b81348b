/*
 * Shared test cases that a concrete zip writer and reader pair inherits. Each row writes a
 * randomly named archive under RootPath with one file or directory added, then compresses it. The
 * archive is reopened with the subclass's reader, and the row checks whether the internal entry
 * exists. Subclasses supply RootPath and the two factory methods.
 */
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Zalrezo.MainMonitor.Zip;

namespace Alsaren.MsTest.ZipTest
{
    public abstract class AlsarenZipWriterBaseTests
    {
        protected virtual string RootPath { get; }

        /// <summary>
        /// An entry is expected for plain, nested and whitespace-only internal names when the
        /// source exists. None is expected for a different source name, an empty or null source, or
        /// an empty or null internal name.
        /// </summary>
        [DataRow(" ", "TestFile.ini", true)]
        [DataRow("TestFile.ini", "TestFile.ini", true)]
        [DataRow("TestDirectory/TestFile.ini", "TestDirectory/TestFile.ini", true)]
        [DataRow("TestFile.ini", "TestFile", false)]
        [DataRow("TestFile.ini", "", false)]
        [DataRow("TestFile.ini", null, false)]
        [DataRow("", "TestFile.ini", false)]
        [DataRow(null, "TestFile.ini", false)]
        [DataTestMethod]
        public void AddFileTest(string internalPath, string path, bool expectedSuccess)
        {
            // A random archive name per row keeps rows from reading each other's output; empty or
            // null source paths are passed on unjoined.
            string zipFile = Path.Combine(RootPath, Path.GetRandomFileName() + ".zip");
            if (!string.IsNullOrEmpty(path))
            {
                path = Path.Combine(RootPath, path);
            }
            using (IAlsarenZipWriter writer = CreateZipWriter(zipFile))
            {
                writer.AddFile(internalPath, path);
                writer.Compress();
            }
            using (IAlsarenZipReader reader = CreateZipReader(File.OpenRead(zipFile)))
            {
                Assert.AreEqual(expectedSuccess, reader.EntryExists(internalPath));
            }

        }

        /// <summary>
        /// Internal names end in a slash while source paths use backslashes, with or without a
        /// trailing one; both source forms must yield the entry.
        /// </summary>
        [DataRow("TestDirectory/", "TestDirectory", true)]
        [DataRow("TestDirectory/", "TestDirectory\\", true)]
        [DataRow("TestDirectory/Directory1/", "TestDirectory\\Directory1", true)]
        [DataRow("TestDirectory/Directory1/", "TestDirectory\\Directory1\\", true)]
        [DataRow("TestDirectory/", "", false)]
        [DataRow("TestDirectory/", null, false)]
        [DataRow("", "TestDirectory", false)]
        [DataRow(null, null, false)]
        [DataTestMethod]
        public void AddDirectoryTest(string internalPath, string path, bool expectedSuccess)
        {
            string zipFile = Path.Combine(RootPath, Path.GetRandomFileName() + ".zip");
            if (!string.IsNullOrEmpty(path))
            {
                path = Path.Combine(RootPath, path);
            }
            using (IAlsarenZipWriter writer = CreateZipWriter(zipFile))
            {
                writer.AddDirectory(internalPath, path);
                writer.Compress();
            }
            using (IAlsarenZipReader reader = CreateZipReader(File.OpenRead(zipFile)))
            {
                Assert.AreEqual(expectedSuccess, reader.EntryExists(internalPath));
            }

        }
        protected abstract IAlsarenZipWriter CreateZipWriter(string path);

        protected abstract IAlsarenZipReader CreateZipReader(Stream stream);
    }
}
