/*
 * Checks that AlsarenFileInfo copies, moves, reads timestamps and sets timestamps the same way
 * System.IO.FileInfo does, including which exceptions it throws. Each data row gives relative
 * paths. The copy, move and set tests resolve those paths under two roots: RootPath for
 * AlsarenFileInfo and ExpectedResultRootPath for FileInfo. Each implementation then works on its
 * own copy of the sample tree, and the test compares the exceptions, the file contents or the
 * timestamps they produce. Null and empty paths end a test early, once both constructors or both
 * methods are shown to throw. Steps that change the trees are wrapped in TestFileRestorer scopes
 * or undone by deleting or moving the files back, so the next data row starts from the same files.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    public partial class AlsarenIOTest
    {
        /// <summary>
        /// Each row is a source and destination pair. The "measure\..\measure\" forms resolve to
        /// the same file as the plain "measure\" forms, so path normalisation is exercised on both
        /// sides. The last rows put a null or empty value in one slot, so the argument checks are
        /// tested alongside real copies.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\GlobalSettings.xml", @"measure\AutoMeasureItems0.xml")]
        [FilePath(@"measure\GlobalSettings.xml", @"measure\..\measure\AutoMeasureItems0.xml")]
        [FilePath(@"measure\GlobalSettings.xml", @"measure\AutoMeasureItems.xml")]
        [FilePath(@"measure\GlobalSettings.xml", @"measure\..\measure\AutoMeasureItems.xml")]
        [FilePath(@"measure\GlobalSettings.xml", null)]
        [FilePath(@"measure\GlobalSettings.xml", "")]

        [FilePath(@"measure\..\measure\GlobalSettings.xml", @"measure\AutoMeasureItems0.xml")]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", @"measure\..\measure\AutoMeasureItems0.xml")]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", @"measure\AutoMeasureItems.xml")]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", @"measure\..\measure\AutoMeasureItems.xml")]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", null)]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", "")]

        [FilePath(@"measure\GlobalSettings0.xml", @"measure\AutoMeasureItems.xml")]
        [FilePath(null, @"measure\AutoMeasureItems.xml")]
        [FilePath("", @"measure\AutoMeasureItems.xml")]
        public void AlsarenFileInfoCopyToTest(string source, string dest)
        {
            // A null source must make both constructors throw ArgumentNullException. Nothing else
            // can be tested without an instance, so the row ends here.
            if (source == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(source));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(source));
                return;
            }

            // An empty source is rejected as ArgumentException, not ArgumentNullException, by both
            // constructors.
            if (source == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(source));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(source));
                return;
            }

            // The same relative source is resolved under both roots, so the two implementations
            // never touch each other's files.
            string souceFullname = ToAbsolutePath(RootPath, source);
            string expectedSoucePath = ToAbsolutePath(ExpectedResultRootPath, source);
            var alsarenSouce = new AlsarenFileInfo(souceFullname);
            var netSouce = new FileInfo(expectedSoucePath);

            // This branch runs before any existence check, so a null destination must be rejected
            // as an argument error by both CopyTo calls. AlsarenFileInfo.CopyTo is called with
            // overwrite set to false to match the one-argument FileInfo.CopyTo.
            if (dest == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => alsarenSouce.CopyTo(dest, false));
                Assert.ThrowsException<ArgumentNullException>(() => netSouce.CopyTo(dest));
                return;
            }

            // An empty destination must give ArgumentException on both sides, mirroring the
            // empty-source check above.
            if (dest == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => alsarenSouce.CopyTo(dest, false));
                Assert.ThrowsException<ArgumentException>(() => netSouce.CopyTo(dest));
                return;
            }
            // The destination is resolved under each root in the same way as the source, so a
            // relative form like "measure\..\measure\AutoMeasureItems.xml" points at matching
            // files in both trees.
            string destPath = ToAbsolutePath(RootPath, dest);
            string expectedDestPath = ToAbsolutePath(ExpectedResultRootPath, dest);

            // When the source is missing, FileInfo must agree that it is missing. Copying must
            // then fail with FileNotFoundException whether overwrite is false or true, so the
            // overwrite flag may not hide the missing source.
            if (!alsarenSouce.Exists)
            {
                Assert.IsFalse(netSouce.Exists);
                Assert.ThrowsException<FileNotFoundException>(() => alsarenSouce.CopyTo(destPath, false));
                Assert.ThrowsException<FileNotFoundException>(() => netSouce.CopyTo(expectedDestPath));
                Assert.ThrowsException<FileNotFoundException>(() => alsarenSouce.CopyTo(destPath, true));
                Assert.ThrowsException<FileNotFoundException>(() => netSouce.CopyTo(expectedDestPath, true));
                return;
            }

            if (AlsarenFile.Exists(destPath))
            {
                Assert.IsTrue(File.Exists(expectedSoucePath));
                // Without overwrite, copying onto an existing file must fail with IOException in
                // both implementations.
                Assert.ThrowsException<IOException>(() => alsarenSouce.CopyTo(destPath, false));
                Assert.ThrowsException<IOException>(() => netSouce.CopyTo(expectedDestPath));

                // Overwriting an existing destination replaces a sample file, which is restored
                // afterwards.
                using (new TestFileRestorer(destPath))
                using (new TestFileRestorer(expectedDestPath))
                {
                    // With overwrite set to true, both copies must succeed. The destinations are
                    // then compared line by line, which shows AlsarenFileInfo wrote the same
                    // content that FileInfo did.
                    alsarenSouce.CopyTo(destPath, true);
                    netSouce.CopyTo(expectedDestPath, true);
                    CollectionAssert.AreEqual(File.ReadAllLines(destPath), File.ReadAllLines(expectedDestPath));
                }
                // Returning here skips the fresh-destination steps, because this row's destination
                // already exists.
                return;
            }

            // The destination does not exist yet, so a copy without overwrite must succeed on both
            // sides. The resulting files are compared line by line.
            alsarenSouce.CopyTo(destPath, false);
            netSouce.CopyTo(expectedDestPath);
            CollectionAssert.AreEqual(File.ReadAllLines(destPath), File.ReadAllLines(expectedDestPath));
            // The copies are deleted so the overwrite=true pass below also starts with no
            // destination. That pass checks that overwrite=true works when there is nothing to
            // replace.
            File.Delete(destPath);
            File.Delete(expectedDestPath);

            alsarenSouce.CopyTo(destPath, true);
            netSouce.CopyTo(expectedDestPath, true);
            CollectionAssert.AreEqual(File.ReadAllLines(destPath), File.ReadAllLines(expectedDestPath));
            // These final deletes leave both trees as they were before the row ran.
            File.Delete(destPath);
            File.Delete(expectedDestPath);
        }

        /// <summary>
        /// The rows match the copy test, so copy and move are checked over the same mix of
        /// normalised paths and null or empty arguments.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\GlobalSettings.xml", @"measure\AutoMeasureItems0.xml")]
        [FilePath(@"measure\GlobalSettings.xml", @"measure\..\measure\AutoMeasureItems0.xml")]
        [FilePath(@"measure\GlobalSettings.xml", @"measure\AutoMeasureItems.xml")]
        [FilePath(@"measure\GlobalSettings.xml", @"measure\..\measure\AutoMeasureItems.xml")]
        [FilePath(@"measure\GlobalSettings.xml", null)]
        [FilePath(@"measure\GlobalSettings.xml", "")]

        [FilePath(@"measure\..\measure\GlobalSettings.xml", @"measure\AutoMeasureItems0.xml")]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", @"measure\..\measure\AutoMeasureItems0.xml")]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", @"measure\AutoMeasureItems.xml")]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", @"measure\..\measure\AutoMeasureItems.xml")]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", null)]
        [FilePath(@"measure\..\measure\GlobalSettings.xml", "")]

        [FilePath(@"measure\GlobalSettings0.xml", @"measure\AutoMeasureItems.xml")]
        [FilePath(null, @"measure\AutoMeasureItems.xml")]
        [FilePath("", @"measure\AutoMeasureItems.xml")]
        public void AlsarenFileInfoMoveToTest(string source, string dest)
        {
            // Null and empty sources fail in the constructors exactly as in the copy test, before
            // MoveTo can be reached.
            if (source == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(source));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(source));
                return;
            }

            if (source == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(source));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(source));
                return;
            }

            string souceFullname = ToAbsolutePath(RootPath, source);
            string expectedSoucePath = ToAbsolutePath(ExpectedResultRootPath, source);
            var alsarenSouce = new AlsarenFileInfo(souceFullname);
            var netSouce = new FileInfo(expectedSoucePath);

            // MoveTo has no overwrite flag, so a single call on each side covers the null case. As
            // in the copy test, this runs before any existence check.
            if (dest == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => alsarenSouce.MoveTo(dest));
                Assert.ThrowsException<ArgumentNullException>(() => netSouce.MoveTo(dest));
                return;
            }

            if (dest == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => alsarenSouce.MoveTo(dest));
                Assert.ThrowsException<ArgumentException>(() => netSouce.MoveTo(dest));
                return;
            }
            string destPath = ToAbsolutePath(RootPath, dest);
            string expectedDestPath = ToAbsolutePath(ExpectedResultRootPath, dest);

            // Existence is checked here through the static AlsarenFile.Exists on the full path,
            // not the instance Exists property. The expected tree must agree that the source is
            // missing, and both moves must then throw FileNotFoundException.
            if (!AlsarenFile.Exists(souceFullname))
            {
                Assert.IsFalse(File.Exists(expectedSoucePath));
                Assert.ThrowsException<FileNotFoundException>(() => alsarenSouce.MoveTo(destPath));
                Assert.ThrowsException<FileNotFoundException>(() => netSouce.MoveTo(expectedDestPath));
                return;
            }

            // When the destination already exists, both moves must throw IOException. The row
            // returns without changing either tree, because MoveTo cannot overwrite.
            if (AlsarenFile.Exists(destPath))
            {
                Assert.IsTrue(File.Exists(expectedSoucePath));
                Assert.ThrowsException<IOException>(() => alsarenSouce.MoveTo(destPath));
                Assert.ThrowsException<IOException>(() => netSouce.MoveTo(expectedDestPath));
                return;
            }

            // After both moves the destinations are compared line by line. The files are then
            // moved back to their source paths with AlsarenFile.Move and File.Move, so the sources
            // exist again for later rows.
            alsarenSouce.MoveTo(destPath);
            netSouce.MoveTo(expectedDestPath);
            CollectionAssert.AreEqual(File.ReadAllLines(destPath), File.ReadAllLines(expectedDestPath));
            AlsarenFile.Move(destPath, souceFullname);
            File.Move(expectedDestPath, expectedSoucePath);
        }

        /// <summary>
        /// The timestamp-setting rows use FilePath entries for real paths, including a "..\" form,
        /// and DataRow entries for null and empty, which only reach the constructor checks.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\ABD\Items.xml")]
        [FilePath(@"measure\ABD\Items0.xml")]
        [FilePath(@"measure\..\measure\ABD\Items.xml")]

        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoSetCreationTimeUtcTest(string path)
        {
            // A single value is taken once and given to both implementations, so any difference in
            // the stored stamp comes from how each one handles the value, not from the clock
            // moving between calls.
            DateTime timeToTest = DateTime.Now;
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
                return;
            }

            string fullPath = ToAbsolutePath(RootPath, path);
            string expectedPath = ToAbsolutePath(ExpectedResultRootPath, path);

            var alsarenFileInfo = new AlsarenFileInfo(fullPath);
            var netFileInfo = new FileInfo(expectedPath);

            // For a missing file, setting either the UTC or the local creation time must throw
            // FileNotFoundException on both sides. FileInfo must also agree that the expected-tree
            // file is missing.
            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(File.Exists(expectedPath));
                Assert.ThrowsException<FileNotFoundException>(() => alsarenFileInfo.CreationTimeUtc = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => netFileInfo.CreationTimeUtc = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => alsarenFileInfo.CreationTime = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => netFileInfo.CreationTime = timeToTest);
                return;
            }

            // The setters change file metadata, so each set runs inside TestFileRestorer scopes
            // for both paths. The values are read back before the scopes end.
            using (var restoreAlsarenPath = new TestFileRestorer(fullPath))
            using (var restoreNetPath = new TestFileRestorer(expectedPath))
            {
                alsarenFileInfo.CreationTimeUtc = timeToTest;
                netFileInfo.CreationTimeUtc = timeToTest;
                // The two files' stamps are compared with each other, not with timeToTest, so any
                // rounding applied on write affects both sides alike.
                Assert.AreEqual(File.GetCreationTimeUtc(fullPath), File.GetCreationTimeUtc(expectedPath));
            }

            // The local-time setter is checked in its own pair of restorer scopes, separate from
            // the UTC check above.
            using (var restoreAlsarenPath = new TestFileRestorer(fullPath))
            using (var restoreNetPath = new TestFileRestorer(expectedPath))
            {
                alsarenFileInfo.CreationTime = timeToTest;
                netFileInfo.CreationTime = timeToTest;
                Assert.AreEqual(File.GetCreationTime(fullPath), File.GetCreationTime(expectedPath));
            }
        }

        /// <summary>
        /// This repeats the creation-time test for the last-write time, with the same null, empty,
        /// missing-file and restore handling.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\ABD\Items.xml")]
        [FilePath(@"measure\ABD\Items0.xml")]
        [FilePath(@"measure\..\measure\ABD\Items.xml")]

        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoSetLastWriteTimeUtcTest(string path)
        {
            DateTime timeToTest = DateTime.Now;
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
                return;
            }

            string fullPath = ToAbsolutePath(RootPath, path);
            string expectedPath = ToAbsolutePath(ExpectedResultRootPath, path);

            var alsarenFileInfo = new AlsarenFileInfo(fullPath);
            var netFileInfo = new FileInfo(expectedPath);

            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(File.Exists(expectedPath));
                // Both the UTC and the local last-write setters must report a missing file as
                // FileNotFoundException.
                Assert.ThrowsException<FileNotFoundException>(() => alsarenFileInfo.LastWriteTimeUtc = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => netFileInfo.LastWriteTimeUtc = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => alsarenFileInfo.LastWriteTime = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => netFileInfo.LastWriteTime = timeToTest);
                return;
            }

            using (var restoreAlsarenPath = new TestFileRestorer(fullPath))
            using (var restoreNetPath = new TestFileRestorer(expectedPath))
            {
                alsarenFileInfo.LastWriteTimeUtc = timeToTest;
                netFileInfo.LastWriteTimeUtc = timeToTest;
                // The last-write stamps are read back through the static File getter on each path
                // and compared with each other while the restorer scopes are still open.
                Assert.AreEqual(File.GetLastWriteTimeUtc(fullPath), File.GetLastWriteTimeUtc(expectedPath));
            }

            using (var restoreAlsarenPath = new TestFileRestorer(fullPath))
            using (var restoreNetPath = new TestFileRestorer(expectedPath))
            {
                alsarenFileInfo.LastWriteTime = timeToTest;
                netFileInfo.LastWriteTime = timeToTest;
                Assert.AreEqual(File.GetLastWriteTime(fullPath), File.GetLastWriteTime(expectedPath));
            }
        }

        /// <summary>
        /// This repeats the same pattern for the last-access time, the third settable timestamp.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\ABD\Items.xml")]
        [FilePath(@"measure\ABD\Items0.xml")]
        [FilePath(@"measure\..\measure\ABD\Items.xml")]

        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoSetLastAccessTimeUtcTest(string path)
        {
            DateTime timeToTest = DateTime.Now;
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
                return;
            }

            string fullPath = ToAbsolutePath(RootPath, path);
            string expectedPath = ToAbsolutePath(ExpectedResultRootPath, path);

            var alsarenFileInfo = new AlsarenFileInfo(fullPath);
            var netFileInfo = new FileInfo(expectedPath);

            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(File.Exists(expectedPath));
                // Both the UTC and the local last-access setters must throw FileNotFoundException
                // when the file is absent.
                Assert.ThrowsException<FileNotFoundException>(() => alsarenFileInfo.LastAccessTimeUtc = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => netFileInfo.LastAccessTimeUtc = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => alsarenFileInfo.LastAccessTime = timeToTest);
                Assert.ThrowsException<FileNotFoundException>(() => netFileInfo.LastAccessTime = timeToTest);
                return;
            }

            using (var restoreAlsarenPath = new TestFileRestorer(fullPath))
            using (var restoreNetPath = new TestFileRestorer(expectedPath))
            {
                alsarenFileInfo.LastAccessTimeUtc = timeToTest;
                netFileInfo.LastAccessTimeUtc = timeToTest;
                // The UTC last-access stamps of the two files must be equal after both setters
                // have run.
                Assert.AreEqual(File.GetLastAccessTimeUtc(fullPath), File.GetLastAccessTimeUtc(expectedPath));
            }

            using (var restoreAlsarenPath = new TestFileRestorer(fullPath))
            using (var restoreNetPath = new TestFileRestorer(expectedPath))
            {
                alsarenFileInfo.LastAccessTime = timeToTest;
                netFileInfo.LastAccessTime = timeToTest;
                Assert.AreEqual(File.GetLastAccessTime(fullPath), File.GetLastAccessTime(expectedPath));
            }
        }

        /// <summary>
        /// The getter tests build both objects on the same path under RootPath, so they compare two
        /// readings of one file, not two trees. No existence check comes first, so for a missing
        /// path AlsarenFileInfo must return the same value that FileInfo reports, not throw.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\ABD\Items.xml")]
        [FilePath(@"measure\ABD\Items0.xml")]
        [FilePath(@"measure\..\measure\ABD\Items.xml")]

        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoGetCreationTimeUtcTest(string path)
        {
            // A null path must fail in both constructors, and an empty path just below must fail
            // as an argument error, as in the setter tests.
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
                return;
            }

            var fullPath = ToAbsolutePath(RootPath, path);

            var alsarenFileInfo = new AlsarenFileInfo(fullPath);
            var netFileInfo = new FileInfo(fullPath);

            // The UTC and local creation times are compared separately, so the local conversion is
            // checked as well as the raw UTC value.
            Assert.AreEqual(alsarenFileInfo.CreationTimeUtc, netFileInfo.CreationTimeUtc);
            Assert.AreEqual(alsarenFileInfo.CreationTime, netFileInfo.CreationTime);
        }

        /// <summary>
        /// The last-write getters are compared on one shared file, following the creation-time
        /// getter test.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\ABD\Items.xml")]
        [FilePath(@"measure\ABD\Items0.xml")]
        [FilePath(@"measure\..\measure\ABD\Items.xml")]

        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoGetLastWriteTimeUtcTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
                return;
            }

            var fullPath = ToAbsolutePath(RootPath, path);

            var alsarenFileInfo = new AlsarenFileInfo(fullPath);
            var netFileInfo = new FileInfo(fullPath);

            // The UTC reading and the local reading of the last-write time must each match
            // FileInfo.
            Assert.AreEqual(alsarenFileInfo.LastWriteTimeUtc, netFileInfo.LastWriteTimeUtc);
            Assert.AreEqual(alsarenFileInfo.LastWriteTime, netFileInfo.LastWriteTime);
        }

        /// <summary>
        /// The last-access getters are compared on one shared file in the same way.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\ABD\Items.xml")]
        [FilePath(@"measure\ABD\Items0.xml")]
        [FilePath(@"measure\..\measure\ABD\Items.xml")]

        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoGetLastAccessTimeUtcTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
                return;
            }

            var fullPath = ToAbsolutePath(RootPath, path);

            var alsarenFileInfo = new AlsarenFileInfo(fullPath);
            var netFileInfo = new FileInfo(fullPath);

            // Both objects are built on the same path, so matching last-access values mean
            // AlsarenFileInfo reads and converts the stamp as FileInfo does.
            Assert.AreEqual(alsarenFileInfo.LastAccessTimeUtc, netFileInfo.LastAccessTimeUtc);
            Assert.AreEqual(alsarenFileInfo.LastAccessTime, netFileInfo.LastAccessTime);
        }
    }
}
