/*
 * Tests the zip provider against a temp tree that holds a measure folder with ABD and Drafts
 * subfolders, plus settings.ini and a config that packs measure (with Drafts ignored) and
 * settings.ini into an encrypted measure.zip. CompressZips packs and removes the packed sources,
 * and UncompressZips restores them. Passing a provider built from the config and root to
 * AlsarenIO.Initialize makes AlsarenFile and AlsarenDirectory read from both the archive and the
 * disk. Cleanup puts back AlsarenIOProvider.Instance before deleting the tree, so a swapped
 * provider does not carry into the next test.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Alsaren.Core.IO;
using Alsaren.Infrastructure;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Zalrezo.MainMonitor.Zip;

namespace Alsaren.MsTest.ZipTest
{
    /// <summary>
    /// Packs a temporary tree with AlsarenZipDotNetZipLib, reads it back through the file layer and
    /// unpacks it.
    /// </summary>
    [TestClass, TestCategory("Zip")]
    public class AlsarenZipProviderTests
    {
        private string _root;
        private string _config;
        private string _zip;

        [TestInitialize]
        public void Initialize()
        {
            _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Drafts is created so the Ignore rule in the config has something to leave on disk.
            Directory.CreateDirectory(Path.Combine(_root, "measure", "ABD"));
            Directory.CreateDirectory(Path.Combine(_root, "measure", "Drafts"));
            File.WriteAllText(Path.Combine(_root, "measure", "Items.xml"), "<Items />");
            File.WriteAllText(Path.Combine(_root, "measure", "ABD", "Abd.xml"), "<Abd />");
            File.WriteAllText(Path.Combine(_root, "measure", "Drafts", "Draft.txt"), "draft");
            File.WriteAllText(Path.Combine(_root, "settings.ini"), "a=1");
            _config = Path.Combine(_root, "zipconfig.xml");
            _zip = Path.Combine(_root, "measure.zip");
            // OutputFilePath is relative, and the test expects it to land under the root argument
            // as measure.zip.
            File.WriteAllText(_config,
                "<ArrayOfZipConfigItem><ZipConfigItem RootPath=\"\" OutputFilePath=\"measure.zip\" Encrypt=\"true\">" +
                "<DirectoryItem Name=\"measure\"><DirectoryItem Name=\"Drafts\" Ignore=\"true\" /></DirectoryItem>" +
                "<FileItem Name=\"settings.ini\" /></ZipConfigItem></ArrayOfZipConfigItem>");
        }

        [TestCleanup]
        public void Cleanup()
        {
            // Restoring the default provider first undoes the zip provider installed by
            // ReadThroughServesArchiveAndDiskTest.
            AlsarenIO.Initialize(AlsarenIOProvider.Instance);
            Directory.Delete(_root, true);
        }

        [TestMethod]
        public void CompressZipsPacksEncryptedAndKeepsIgnoredTest()
        {
            new AlsarenZipDotNetZipLib().CompressZips(_config, _root);
            var packed = File.ReadAllBytes(_zip);
            // The second run happens after the sources are gone and must leave the archive
            // byte-for-byte unchanged, so repeating CompressZips is expected to be harmless.
            new AlsarenZipDotNetZipLib().CompressZips(_config, _root);

            CollectionAssert.AreEqual(packed, File.ReadAllBytes(_zip));
            Assert.IsFalse(File.Exists(Path.Combine(_root, "settings.ini")));
            // Packed files and folders are removed from disk, while the ignored Drafts content
            // stays.
            Assert.IsFalse(Directory.Exists(Path.Combine(_root, "measure", "ABD")));
            Assert.IsTrue(File.Exists(Path.Combine(_root, "measure", "Drafts", "Draft.txt")));
            // A plain zip starts with the 'P' of its PK signature, so a different first byte shows
            // the file was encrypted.
            Assert.AreNotEqual((byte)'P', packed[0]);
            using (var archive = new ZipArchive(new AlsarenCryptor().Decrypt(File.OpenRead(_zip))))
            {
                CollectionAssert.AreEquivalent(
                    new[] { "measure/", "measure/ABD/", "measure/ABD/Abd.xml", "measure/Items.xml", "settings.ini" },
                    archive.Entries.Select(x => x.FullName).ToArray());
            }
        }

        [TestMethod]
        public void ReadThroughServesArchiveAndDiskTest()
        {
            // A double-extension name checks that *.xml matches on the last extension only.
            File.WriteAllText(Path.Combine(_root, "measure", "ABD", "Old.xml.xml"), "<Old />");
            new AlsarenZipDotNetZipLib().CompressZips(_config, _root);
            AlsarenIO.Initialize(new AlsarenZipDotNetZipLib(_config, _root));
            var abd = Path.Combine(_root, "measure", "ABD");
            var items = Path.Combine(_root, "measure", "Items.xml");

            Assert.IsTrue(AlsarenFile.Exists(items));
            Assert.AreEqual("<Items />", AlsarenFile.ReadAllText(items));
            // "<Items />" is 9 characters, so the length comes from the archived entry's content.
            Assert.AreEqual(9L, new AlsarenFileInfo(items).Length);
            // Drafts was never packed, so this read must fall through to the disk.
            Assert.AreEqual("draft", AlsarenFile.ReadAllText(Path.Combine(_root, "measure", "Drafts", "Draft.txt")));
            Assert.IsTrue(AlsarenDirectory.Exists(abd));
            // The ? wildcard matches exactly one character, so Abd.xml matches and Old.xml.xml
            // does not.
            CollectionAssert.AreEqual(new[] { Path.Combine(abd, "Abd.xml") }, AlsarenDirectory.GetFiles(abd, "A?d.*", SearchOption.AllDirectories));
            CollectionAssert.AreEqual(new string[0], AlsarenDirectory.GetFiles(abd, "*.ini", SearchOption.TopDirectoryOnly));
            CollectionAssert.AreEquivalent(new[] { Path.Combine(abd, "Abd.xml"), Path.Combine(abd, "Old.xml.xml") }, AlsarenDirectory.GetFiles(abd, "*.xml", SearchOption.TopDirectoryOnly));
            // Missing paths must raise the same exception types System.IO uses.
            Assert.ThrowsException<FileNotFoundException>(() => AlsarenFile.ReadAllText(Path.Combine(abd, "Missing.xml")));
            Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.GetFiles(Path.Combine(abd, "Missing"), "*", SearchOption.TopDirectoryOnly));

            var copy = Path.Combine(_root, "copy.ini");
            // Copying reads the source through the provider and writes a real disk file that plain
            // File can read.
            AlsarenFile.Copy(Path.Combine(_root, "settings.ini"), copy, false);
            Assert.AreEqual("a=1", File.ReadAllText(copy));
        }

        [TestMethod]
        public void UncompressZipsRestoresTreeTest()
        {
            new AlsarenZipDotNetZipLib().CompressZips(_config, _root);
            new AlsarenZipDotNetZipLib().UncompressZips(_config, _root);

            // After unpacking, the archive itself is deleted and every packed file is back with
            // its original content.
            Assert.IsFalse(File.Exists(_zip));
            Assert.AreEqual("<Abd />", File.ReadAllText(Path.Combine(_root, "measure", "ABD", "Abd.xml")));
            Assert.AreEqual("<Items />", File.ReadAllText(Path.Combine(_root, "measure", "Items.xml")));
            Assert.AreEqual("a=1", File.ReadAllText(Path.Combine(_root, "settings.ini")));
        }
    }
}
