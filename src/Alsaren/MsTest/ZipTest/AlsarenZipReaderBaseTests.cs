/*
 * Provides shared, data-driven checks for any IAlsarenZipReader over one fixed sample tree: a root
 * TestFile.ini plus TestDirectory containing Directory1 (which holds SubDirectory1 and
 * SubDirectory2) and Directory2, where each folder holds a TestFile.ini and a TestFile.tbl. A
 * derived class must first set the static RootPath and call CreateTestDirectory to build the tree
 * on disk. It then passes a writer to CreateTestZipFile so the same tree goes into an archive, and
 * exposes a reader over that archive through ZipReader. The test methods only query ZipReader and
 * compare against hard-coded entry names, so the tree, the archive and the DataRow lists must
 * change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alsaren.Infrastructure;
using Zalrezo.MainMonitor.Zip;
using Zalrezo.MainMonitor.Zip.DotNetZipLib;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.MsTest.ZipTest
{
    /// <summary>
    /// Shared data-driven checks for any IAlsarenZipReader; a derived test class must set RootPath,
    /// build the sample tree and archive, and supply ZipReader before these run.
    /// </summary>
    public class AlsarenZipReaderBaseTests
    {
        /// <summary>
        /// Static, so one value is shared by every derived class; each derived class's setup
        /// overwrites it, and CreateTestZipFile and GetUncompressTestPathData read whatever was set
        /// last.
        /// </summary>
        protected static string RootPath;
        /// <summary>
        /// Returns null here; the test methods below call it without a null check, so they only
        /// work through a derived class that overrides it.
        /// </summary>
        protected virtual IAlsarenZipReader ZipReader { get; }

        /// <summary>
        /// Builds the sample tree under path only when path does not yet exist; if a folder is left
        /// over from an earlier run, nothing is created or checked, and the tests see whatever it
        /// holds.
        /// </summary>
        internal static void CreateTestDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                    // This one file is written once and then copied to every other location, so
                    // all eleven files, the .tbl ones included, have the same one-line content.
                    var filePath = Path.Combine(path, "TestFile.ini");
                    using (FileStream fs = new FileStream(filePath, FileMode.Create))
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine("Test string.");
                    }

                    // Each folder is created before its files are copied in, because File.Copy
                    // does not create missing folders, and without an overwrite flag it throws if
                    // the target already exists.
                    Directory.CreateDirectory(Path.Combine(path, "TestDirectory"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "TestFile.ini"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "TestFile.tbl"));

                    Directory.CreateDirectory(Path.Combine(path, "TestDirectory", "Directory1"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "Directory1", "TestFile.ini"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "Directory1", "TestFile.tbl"));

                    Directory.CreateDirectory(Path.Combine(path, "TestDirectory", "Directory1", "SubDirectory1"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "Directory1", "SubDirectory1", "TestFile.ini"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "Directory1", "SubDirectory1", "TestFile.tbl"));

                    Directory.CreateDirectory(Path.Combine(path, "TestDirectory", "Directory1", "SubDirectory2"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "Directory1", "SubDirectory2", "TestFile.ini"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "Directory1", "SubDirectory2", "TestFile.tbl"));

                    Directory.CreateDirectory(Path.Combine(path, "TestDirectory", "Directory2"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "Directory2", "TestFile.ini"));
                    File.Copy(filePath, Path.Combine(path, "TestDirectory", "Directory2", "TestFile.tbl"));
                }
                catch (Exception ex)
                {
                    // Any I/O failure is rethrown as AssertFailedException, so a broken setup
                    // shows up as a failed test with the original exception attached as the inner
                    // one.
                    throw new AssertFailedException("CreateTestDirectory failed! ex:{0}", ex);
                }
            }
        }

        /// <summary>
        /// Removes path and everything under it; a missing folder makes Directory.Delete throw, and
        /// that is also reported as an assertion failure.
        /// </summary>
        internal static void DeleteTestDirectory(string path)
        {
            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception ex)
            {
                throw new AssertFailedException("DeleteTestDirectory failed! ex:{0}", ex);
            }
        }


        /// <summary>
        /// Adds the tree built by CreateTestDirectory to the writer, reading each source from under
        /// RootPath, so RootPath must be set and the tree must exist first. Folder entries get a
        /// trailing slash and are added before their contents, and the derived class calls Compress
        /// on the writer afterwards.
        /// </summary>
        protected static void CreateTestZipFile(IAlsarenZipWriter zipWriter)
        {
            var root = RootPath;
            // The first argument is the name inside the archive and the second is the file on
            // disk; entry names use forward slashes whatever separator Path.Combine produces for
            // the host.
            zipWriter.AddFile("TestFile.ini", Path.Combine(root, "TestFile.ini"));
            zipWriter.AddDirectory("TestDirectory/", Path.Combine(root, "TestDirectory"));
            zipWriter.AddFile("TestDirectory/TestFile.ini", Path.Combine(root, "TestDirectory", "TestFile.ini"));
            zipWriter.AddFile("TestDirectory/TestFile.tbl", Path.Combine(root, "TestDirectory", "TestFile.tbl"));
            zipWriter.AddDirectory("TestDirectory/Directory1/", Path.Combine(root, "TestDirectory", "Directory1"));
            zipWriter.AddFile("TestDirectory/Directory1/TestFile.ini", Path.Combine(root, "TestDirectory", "Directory1", "TestFile.ini"));
            zipWriter.AddFile("TestDirectory/Directory1/TestFile.tbl", Path.Combine(root, "TestDirectory", "Directory1", "TestFile.tbl"));
            zipWriter.AddDirectory("TestDirectory/Directory1/SubDirectory1/", Path.Combine(root, "TestDirectory", "Directory1", "SubDirectory1"));
            zipWriter.AddFile("TestDirectory/Directory1/SubDirectory1/TestFile.ini", Path.Combine(root, "TestDirectory", "Directory1", "SubDirectory1", "TestFile.ini"));
            zipWriter.AddFile("TestDirectory/Directory1/SubDirectory1/TestFile.tbl", Path.Combine(root, "TestDirectory", "Directory1", "SubDirectory1", "TestFile.tbl"));
            zipWriter.AddDirectory("TestDirectory/Directory1/SubDirectory2/", Path.Combine(root, "TestDirectory", "Directory1", "SubDirectory2"));
            zipWriter.AddFile("TestDirectory/Directory1/SubDirectory2/TestFile.ini", Path.Combine(root, "TestDirectory", "Directory1", "SubDirectory2", "TestFile.ini"));
            zipWriter.AddFile("TestDirectory/Directory1/SubDirectory2/TestFile.tbl", Path.Combine(root, "TestDirectory", "Directory1", "SubDirectory2", "TestFile.tbl"));
            zipWriter.AddDirectory("TestDirectory/Directory2/", Path.Combine(root, "TestDirectory", "Directory2"));
            zipWriter.AddFile("TestDirectory/Directory2/TestFile.ini", Path.Combine(root, "TestDirectory", "Directory2", "TestFile.ini"));
            zipWriter.AddFile("TestDirectory/Directory2/TestFile.tbl", Path.Combine(root, "TestDirectory", "Directory2", "TestFile.tbl"));

        }

        /// <summary>
        /// Expects a case-insensitive lookup ("testfile.ini" finds TestFile.ini) and folders to be
        /// found by their slash-terminated names. Empty or null names must return false rather than
        /// throw.
        /// </summary>
        [DataTestMethod]
        [DataRow("TestFile.ini", true)]
        [DataRow("testfile.ini", true)]
        [DataRow("TestDirectory/", true)]
        [DataRow("TestDirectory/TestFile.ini", true)]
        [DataRow("TestDirectory/Directory1/", true)]
        [DataRow("TestDirectory/Directory1/TestFile.ini", true)]
        [DataRow("TestDirectory/Directory1/SubDirectory2/", true)]
        [DataRow("TestDirectory/Directory2/TestFile.tbl", true)]
        [DataRow("TestFile0.ini", false)]
        [DataRow("TestDirectory0/", false)]
        [DataRow("TestDirectory/TestFile0.ini", false)]
        [DataRow("TestDirectory/Directory10/", false)]
        [DataRow("", false)]
        [DataRow(null, false)]
        public void EntryExistsTest(string internalPath, bool expectedExists)
        {
            Assert.AreEqual(expectedExists, ZipReader.EntryExists(internalPath));
        }

        /// <summary>
        /// Expects exactly the eleven file entries and none of the five folder entries;
        /// AreEquivalent ignores order but needs the same count of each name, so a duplicate would
        /// fail.
        /// </summary>
        [DataTestMethod]
        [DataRow(new []{ "TestFile.ini",  "TestDirectory/TestFile.ini", "TestDirectory/TestFile.tbl", "TestDirectory/Directory1/TestFile.ini", "TestDirectory/Directory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory1/TestFile.ini", "TestDirectory/Directory1/SubDirectory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory2/TestFile.ini", "TestDirectory/Directory1/SubDirectory2/TestFile.tbl", "TestDirectory/Directory2/TestFile.ini", "TestDirectory/Directory2/TestFile.tbl"})]
        public void GetAllFilesTest(string[] expectedFiles)
        {
            var files = ZipReader.GetAllFiles();
            CollectionAssert.AreEquivalent(expectedFiles, files);
        }


        /// <summary>
        /// Existing files are flagged to yield a stream. Missing names, including files under a
        /// nonexistent folder such as TestDirectory0, an empty name and null, are flagged to yield
        /// null.
        /// </summary>
        [DataTestMethod]
        [DataRow("TestFile.ini", false)]
        [DataRow("TestDirectory/TestFile.tbl", false)]
        [DataRow("TestDirectory/Directory1/TestFile.ini", false)]
        [DataRow("TestDirectory/Directory1/SubDirectory2/TestFile.ini", false)]
        [DataRow("TestDirectory/Directory2/TestFile.tbl", false)]
        [DataRow("TestFile0.ini", true)]
        [DataRow("TestDirectory0/TestFile.tbl", true)]
        [DataRow("TestDirectory0/Directory1/TestFile.ini", true)]
        [DataRow("TestDirectory/Directory1/SubDirectory2/TestFile0.ini", true)]
        [DataRow("TestDirectory/Directory2/TestFile0.tbl", true)]
        [DataRow("", true)]
        [DataRow(null, true)]
        public void GetFileStreamTest(string internalPath, bool expectedIsNull)
        {
            var stream = ZipReader.GetFileStream(internalPath);

            // The check itself is left to CustomAssert.StreamAssert, which receives Assert.That,
            // the stream and the expected flag.
            CustomAssert.StreamAssert(Assert.That, stream, expectedIsNull);
        }


        /// <summary>
        /// Expects only the file entries under the given folder. With TopDirectoryOnly,
        /// "TestDirectory/" yields its 2 direct files; with AllDirectories, every nested level is
        /// added, giving 2 + 2 + 2 + 2 + 2 = 10. The folder name must end with a slash:
        /// "TestDirectory" without one, an unknown folder, an empty string and null all yield an
        /// empty result.
        /// </summary>
        [DataTestMethod]
        [DataRow(new[] { "TestDirectory/TestFile.ini", "TestDirectory/TestFile.tbl" }, "TestDirectory/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new[] { "TestDirectory/TestFile.ini", "TestDirectory/TestFile.tbl", "TestDirectory/Directory1/TestFile.ini", "TestDirectory/Directory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory1/TestFile.ini", "TestDirectory/Directory1/SubDirectory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory2/TestFile.ini", "TestDirectory/Directory1/SubDirectory2/TestFile.tbl", "TestDirectory/Directory2/TestFile.ini", "TestDirectory/Directory2/TestFile.tbl"}, "TestDirectory/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new[] { "TestDirectory/Directory1/TestFile.ini", "TestDirectory/Directory1/TestFile.tbl" }, "TestDirectory/Directory1/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new[] { "TestDirectory/Directory1/TestFile.ini", "TestDirectory/Directory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory1/TestFile.ini", "TestDirectory/Directory1/SubDirectory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory2/TestFile.ini", "TestDirectory/Directory1/SubDirectory2/TestFile.tbl" }, "TestDirectory/Directory1/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[]{ }, "TestDirectory0/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "TestDirectory0/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, "TestDirectory", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "TestDirectory", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, "", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, null, System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, null, System.IO.SearchOption.AllDirectories)]
        public void GetFilesTest(string[] expectedFiles, string internalPath, System.IO.SearchOption option)
        {
            var files = ZipReader.GetFiles(internalPath, option);
            CollectionAssert.AreEquivalent(expectedFiles, files);
        }

        /// <summary>
        /// Same search as GetFiles, but folder entries are listed alongside files while the queried
        /// folder itself is not. For "TestDirectory/" with TopDirectoryOnly that gives 2 files plus
        /// Directory1/ and Directory2/, 4 in all; with AllDirectories it gives 10 files plus 4
        /// folders, 14 in all.
        /// </summary>
        [DataTestMethod]
        [DataRow(new[] {"TestDirectory/TestFile.ini", "TestDirectory/TestFile.tbl", "TestDirectory/Directory1/", "TestDirectory/Directory2/"}, "TestDirectory/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new[] { "TestDirectory/TestFile.ini", "TestDirectory/TestFile.tbl", "TestDirectory/Directory1/", "TestDirectory/Directory1/TestFile.ini", "TestDirectory/Directory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory1/", "TestDirectory/Directory1/SubDirectory1/TestFile.ini", "TestDirectory/Directory1/SubDirectory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory2/", "TestDirectory/Directory1/SubDirectory2/TestFile.ini", "TestDirectory/Directory1/SubDirectory2/TestFile.tbl", "TestDirectory/Directory2/", "TestDirectory/Directory2/TestFile.ini", "TestDirectory/Directory2/TestFile.tbl" }, "TestDirectory/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new[] { "TestDirectory/Directory1/TestFile.ini", "TestDirectory/Directory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory1/", "TestDirectory/Directory1/SubDirectory2/" }, "TestDirectory/Directory1/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new[] { "TestDirectory/Directory1/TestFile.ini", "TestDirectory/Directory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory1/", "TestDirectory/Directory1/SubDirectory1/TestFile.ini", "TestDirectory/Directory1/SubDirectory1/TestFile.tbl", "TestDirectory/Directory1/SubDirectory2/", "TestDirectory/Directory1/SubDirectory2/TestFile.ini", "TestDirectory/Directory1/SubDirectory2/TestFile.tbl" }, "TestDirectory/Directory1/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, "TestDirectory0/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "TestDirectory0/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, "TestDirectory", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "TestDirectory", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, "", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, null, System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, null, System.IO.SearchOption.AllDirectories)]
        public void GetEntriesTest(string[] expectedFiles, string internalPath, System.IO.SearchOption option)
        {
            var files = ZipReader.GetEntries(internalPath, option);
            CollectionAssert.AreEquivalent(expectedFiles, files);
        }

        /// <summary>
        /// Only folder entries are expected; for "TestDirectory/Directory1/" both search options
        /// give the same two results because neither subfolder contains further folders.
        /// </summary>
        [DataTestMethod]
        [DataRow(new[] { "TestDirectory/Directory1/", "TestDirectory/Directory2/" }, "TestDirectory/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new[] { "TestDirectory/Directory1/", "TestDirectory/Directory1/SubDirectory1/", "TestDirectory/Directory1/SubDirectory2/", "TestDirectory/Directory2/" }, "TestDirectory/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new[] { "TestDirectory/Directory1/SubDirectory1/", "TestDirectory/Directory1/SubDirectory2/" }, "TestDirectory/Directory1/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new[] { "TestDirectory/Directory1/SubDirectory1/", "TestDirectory/Directory1/SubDirectory2/" }, "TestDirectory/Directory1/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, "TestDirectory0/", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "TestDirectory0/", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, "TestDirectory", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "TestDirectory", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, "", System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, "", System.IO.SearchOption.AllDirectories)]
        [DataRow(new string[] { }, null, System.IO.SearchOption.TopDirectoryOnly)]
        [DataRow(new string[] { }, null, System.IO.SearchOption.AllDirectories)]
        public void GetDirectoriesTest(string[] expectedFiles, string internalPath, System.IO.SearchOption option)
        {
            var files = ZipReader.GetDirectories(internalPath, option);
            CollectionAssert.AreEquivalent(expectedFiles, files);
        }

        /// <summary>
        /// Extracts the archive into path and expects the full paths of the extracted files only,
        /// with no folders; null and empty targets are expected to yield nothing.
        /// </summary>
        [DataTestMethod]
        [DynamicData(nameof(GetUncompressTestPathData), DynamicDataSourceType.Method)]
        public void UncompressTest(string path, string[] expectedFiles)
        {
            var files = ZipReader.Uncompress(path);
            CollectionAssert.AreEquivalent(expectedFiles, files);
            // Cleanup runs only when the assertion passes, so a failing case leaves the extracted
            // folder on disk.
            if (Directory.Exists(path))
            {
                DeleteTestDirectory(path);
            }
        }

        /// <summary>
        /// Supplies the cases for UncompressTest: null and empty targets with empty expectations,
        /// then a sibling folder named RootPath plus "0" so extraction never writes into the source
        /// tree. It reads the static RootPath, so it depends on a derived class having set it.
        /// </summary>
        public static IEnumerable<object[]> GetUncompressTestPathData()
        {
            yield return new object[] { null, new string[] { } };
            yield return new object[] { string.Empty, new string[] { } };
            var rootPath = RootPath + "0";
            // The expected paths are built with backslash separators in verbatim strings, so they
            // match extracted paths as Path.Combine forms them on Windows; they name the same
            // eleven files as GetAllFilesTest.
            var expectedFiles = new[]
            {
                Path.Combine(rootPath, "TestFile.ini"),
                Path.Combine(rootPath, @"TestDirectory\TestFile.ini"),
                Path.Combine(rootPath, @"TestDirectory\TestFile.tbl"),
                Path.Combine(rootPath, @"TestDirectory\Directory1\TestFile.ini"),
                Path.Combine(rootPath, @"TestDirectory\Directory1\TestFile.tbl"),
                Path.Combine(rootPath, @"TestDirectory\Directory1\SubDirectory1\TestFile.ini"),
                Path.Combine(rootPath, @"TestDirectory\Directory1\SubDirectory1\TestFile.tbl"),
                Path.Combine(rootPath, @"TestDirectory\Directory1\SubDirectory2\TestFile.ini"),
                Path.Combine(rootPath, @"TestDirectory\Directory1\SubDirectory2\TestFile.tbl"),
                Path.Combine(rootPath, @"TestDirectory\Directory2\TestFile.ini"),
                Path.Combine(rootPath, @"TestDirectory\Directory2\TestFile.tbl")
            };
            yield return new object[] { rootPath, expectedFiles };
        }
    }
}
