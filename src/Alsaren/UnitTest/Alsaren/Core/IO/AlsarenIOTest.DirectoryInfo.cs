/*
 * Tests that AlsarenDirectoryInfo behaves the same as System.IO.DirectoryInfo. Each data-driven
 * test builds one object of each type from the same relative path, resolved under its own root,
 * runs the same operation on both, and asserts that the outcomes match. Outcomes are matching
 * exception types for null, empty or missing input, and otherwise matching names, parents,
 * listings or effects on disk. Paths taken from the two trees are compared only after TrimRoot
 * strips each tree's own root, so the relative parts line up. The Delete, MoveTo and
 * CreateSubdirectory tests put the folders back afterwards, because later rows and tests expect
 * the fixture trees as they were.
 */
using System;
using System.IO;
using System.Linq;

using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    public partial class AlsarenIOTest
    {
        #region AlsarenDirectoryInfo
        /// <summary>
        /// The AlsarenDirectoryInfo name test.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"SpecialProduct\Vet\measure\ABDCANINE")]
        [DirectoryPath(@"SpecialProduct\Vet\measure\ABDCANINE0")]
        [DirectoryPath(@"SpecialProduct\..\SpecialProduct\Vet\measure\ABDCANINE0")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoNameTest(string path)
        {
            // A null path must make both constructors throw ArgumentNullException. The test
            // returns at once because no object can be built, and every test in this region starts
            // with this guard.
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new DirectoryInfo(path));
                return;
            }

            // An empty path must throw ArgumentException. MSTest's ThrowsException demands the
            // exact type, not a subclass, so this guard and the null guard check two different
            // exceptions even though ArgumentNullException derives from ArgumentException.
            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new DirectoryInfo(path));
                return;
            }

            // Each path is resolved under two roots. The Alsaren object works on RootPath and the
            // reference DirectoryInfo on ExpectedResultRootPath, so the two implementations never
            // touch the same folder.
            string absolutePath = ToAbsolutePath(RootPath, path);
            string absolutePathExpected = ToAbsolutePath(ExpectedResultRootPath, path);
            // Construction does not need the folder to exist. A missing folder yields an object
            // whose Exists is false, which the asserts below compare against DirectoryInfo.
            AlsarenDirectoryInfo alsarenDirectoryInfo = new AlsarenDirectoryInfo(absolutePath);
            DirectoryInfo directoryInfo = new DirectoryInfo(absolutePathExpected);

            // Name must match what DirectoryInfo reports for every row, including the row whose
            // path takes a detour through "..", whose last segment is ABDCANINE0.
            Assert.AreEqual(alsarenDirectoryInfo.Name, directoryInfo.Name);
            Assert.AreEqual(alsarenDirectoryInfo.Exists, directoryInfo.Exists);
            // Root is compared as a full name without trimming, so this assert holds only while
            // RootPath and ExpectedResultRootPath sit on the same drive root.
            Assert.AreEqual(alsarenDirectoryInfo.Root.FullName, directoryInfo.Root.FullName);
        }

        /// <summary>
        /// The AlsarenDirectoryInfo parent test.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"SpecialProduct\Vet\measure\ABDCANINE")]
        [DirectoryPath(@"SpecialProduct\Vet\measure\ABDCANINE0")]
        [DirectoryPath(@"SpecialProduct\..\SpecialProduct\Vet\measure\ABDCANINE0")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoParentTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new DirectoryInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new DirectoryInfo(path));
                return;
            }

            string absolutePath = ToAbsolutePath(RootPath, path);
            string absolutePathExpected = ToAbsolutePath(ExpectedResultRootPath, path);
            AlsarenDirectoryInfo alsarenDirectoryInfo = new AlsarenDirectoryInfo(absolutePath);
            DirectoryInfo directoryInfo = new DirectoryInfo(absolutePathExpected);

            // Parent is null only at a volume root, and in that case the standard type must also
            // report no parent.
            if (alsarenDirectoryInfo.Parent == null)
            {
                Assert.IsNull(directoryInfo.Parent);
                return;
            }

            // Each parent's full name is trimmed by its own root. The parent of
            // ...\Vet\measure\ABDCANINE in either tree then becomes the same relative string and
            // can be compared directly.
            string alsarenDirectoryInfoParentPathFromRoot = TrimRoot(alsarenDirectoryInfo.Parent.FullName, RootPath);
            string directoryInfoParentPathFromRoot = TrimRoot(directoryInfo.Parent.FullName, ExpectedResultRootPath);

            Assert.AreEqual(alsarenDirectoryInfoParentPathFromRoot, directoryInfoParentPathFromRoot);
        }



        /// <summary>
        /// The AlsarenDirectoryInfo GetFiles test.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"SpecialProduct\Vet\measure\ABDCANINE")]
        [DirectoryPath(@"SpecialProduct\Vet\measure\ABDCANINE0")]
        [DirectoryPath(@"SpecialProduct\..\SpecialProduct\Vet\measure\ABDCANINE0")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoGetFilesTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new DirectoryInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new DirectoryInfo(path));
                return;
            }

            string absolutePath = ToAbsolutePath(RootPath, path);
            string absolutePathExpected = ToAbsolutePath(ExpectedResultRootPath, path);
            AlsarenDirectoryInfo alsarenDirectoryInfo = new AlsarenDirectoryInfo(absolutePath);
            DirectoryInfo directoryInfo = new DirectoryInfo(absolutePathExpected);

            // For a missing folder, both objects must agree that it is absent and both listings
            // must throw DirectoryNotFoundException. The Alsaren call passes "*" and
            // TopDirectoryOnly, which are the same settings the parameterless
            // DirectoryInfo.GetFiles uses.
            if (!alsarenDirectoryInfo.Exists)
            {
                Assert.IsFalse(directoryInfo.Exists);
                Assert.ThrowsException<DirectoryNotFoundException>(() => alsarenDirectoryInfo.GetFiles("*", SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<DirectoryNotFoundException>(() => directoryInfo.GetFiles());
                return;
            }

            // AreEqual compares in order, so the Alsaren listing must return files in the same
            // order as DirectoryInfo.GetFiles.
            CollectionAssert.AreEqual(
                alsarenDirectoryInfo
                    .GetFiles("*", SearchOption.TopDirectoryOnly)
                    .Select(x => TrimRoot(x.FullName, RootPath))
                    .ToArray(),
                directoryInfo
                    .GetFiles()
                    .Select(x => TrimRoot(x.FullName, ExpectedResultRootPath))
                    .ToArray()
                );
        }

        /// <summary>
        /// The AlsarenDirectoryInfo GetDirectories test.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"SpecialProduct\Vet\measure\ABDCANINE")]
        [DirectoryPath(@"SpecialProduct\Vet\measure\ABDCANINE0")]
        [DirectoryPath(@"SpecialProduct\..\SpecialProduct\Vet\measure\ABDCANINE0")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoGetDirectoriesTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new DirectoryInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new DirectoryInfo(path));
                return;
            }

            string absolutePath = ToAbsolutePath(RootPath, path);
            string absolutePathExpected = ToAbsolutePath(ExpectedResultRootPath, path);
            AlsarenDirectoryInfo alsarenDirectoryInfo = new AlsarenDirectoryInfo(absolutePath);
            DirectoryInfo directoryInfo = new DirectoryInfo(absolutePathExpected);

            if (!alsarenDirectoryInfo.Exists)
            {
                Assert.IsFalse(directoryInfo.Exists);
                Assert.ThrowsException<DirectoryNotFoundException>(() => alsarenDirectoryInfo.GetDirectories("*", SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<DirectoryNotFoundException>(() => directoryInfo.GetDirectories());
                return;
            }

            // Subfolders are compared in the same way as files in the GetFiles test, so the order
            // of the two listings must also match.
            CollectionAssert.AreEqual(
                alsarenDirectoryInfo
                    .GetDirectories("*", SearchOption.TopDirectoryOnly)
                    .Select(x => TrimRoot(x.FullName, RootPath))
                    .ToArray(),
                directoryInfo
                    .GetDirectories()
                    .Select(x => TrimRoot(x.FullName, ExpectedResultRootPath))
                    .ToArray()
                );
        }



        /// <summary>
        /// The AlsarenDirectoryInfo Create test.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo0")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoCreateTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new DirectoryInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new DirectoryInfo(path));
                return;
            }

            string absolutePath = ToAbsolutePath(RootPath, path);
            string absolutePathExpected = ToAbsolutePath(ExpectedResultRootPath, path);
            AlsarenDirectoryInfo alsarenDirectoryInfo = new AlsarenDirectoryInfo(absolutePath);
            DirectoryInfo directoryInfo = new DirectoryInfo(absolutePathExpected);

            // Both calls create every missing folder along the path, so rows such as
            // measure\ABD\Abdo0 also create any absent parent. Create on a folder that already
            // exists is expected to succeed without error. Nothing is removed afterwards.
            alsarenDirectoryInfo.Create();
            directoryInfo.Create();

            // Directory.Exists asks the disk afresh, whereas DirectoryInfo.Exists can return a
            // value cached before Create ran.
            Assert.IsTrue(Directory.Exists(absolutePath));
            Assert.IsTrue(Directory.Exists(absolutePathExpected));
        }

        /// <summary>
        /// The AlsarenDirectoryInfo Delete test.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\CRAN")]
        [DirectoryPath(@"measure\CRAN0")]
        [DirectoryPath(@"measure\..\measure\CRAN")]
        [DirectoryPath(@"measure\..\measure\CRAN0")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoDeleteTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new DirectoryInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new DirectoryInfo(path));
                return;
            }

            string absolutePath = ToAbsolutePath(RootPath, path);
            string absolutePathExpected = ToAbsolutePath(ExpectedResultRootPath, path);
            AlsarenDirectoryInfo alsarenDirectoryInfo = new AlsarenDirectoryInfo(absolutePath);
            DirectoryInfo directoryInfo = new DirectoryInfo(absolutePathExpected);

            // A missing folder must throw DirectoryNotFoundException from both the recursive and
            // the non-recursive Delete, on both types.
            if (!alsarenDirectoryInfo.Exists)
            {
                Assert.IsFalse(directoryInfo.Exists);
                Assert.ThrowsException<DirectoryNotFoundException>(() => alsarenDirectoryInfo.Delete(false));
                Assert.ThrowsException<DirectoryNotFoundException>(() => directoryInfo.Delete());
                Assert.ThrowsException<DirectoryNotFoundException>(() => alsarenDirectoryInfo.Delete(true));
                Assert.ThrowsException<DirectoryNotFoundException>(() => directoryInfo.Delete(true));
                return;
            }

            // The Alsaren listing decides whether the folder holds any file or subfolder. If it
            // does, a non-recursive delete must fail with IOException and remove nothing, which is
            // why those two asserts run outside any restorer.
            if (AlsarenDirectory.GetFileSystemEntries(absolutePath, "*", SearchOption.TopDirectoryOnly).Length != 0)
            {
                Assert.ThrowsException<IOException>(() => alsarenDirectoryInfo.Delete(false));
                Assert.ThrowsException<IOException>(() => directoryInfo.Delete());

                // Each restorer is disposed at the end of the block, so the deleted tree is
                // expected back for the next delete and for later tests. The Alsaren and standard
                // trees each get their own restorer.
                using (new TestDirectoryRestorer(absolutePath))
                using (new TestDirectoryRestorer(absolutePathExpected))
                {
                    alsarenDirectoryInfo.Delete(true);
                    directoryInfo.Delete(true);
                    Assert.IsFalse(Directory.Exists(absolutePath));
                    Assert.IsFalse(Directory.Exists(absolutePathExpected));
                }

                return;
            }

            using (new TestDirectoryRestorer(absolutePath))
            using (new TestDirectoryRestorer(absolutePathExpected))
            {
                // An empty folder is deleted twice, first non-recursively and then recursively.
                // Each delete runs in its own restorer scope, so the folder is back on disk before
                // the second pair of deletes runs.
                alsarenDirectoryInfo.Delete(false);
                directoryInfo.Delete();
                Assert.IsFalse(Directory.Exists(absolutePath));
                Assert.IsFalse(Directory.Exists(absolutePathExpected));
            }

            using (new TestDirectoryRestorer(absolutePath))
            using (new TestDirectoryRestorer(absolutePathExpected))
            {
                alsarenDirectoryInfo.Delete(true);
                directoryInfo.Delete(true);
                Assert.IsFalse(Directory.Exists(absolutePath));
                Assert.IsFalse(Directory.Exists(absolutePathExpected));
            }
        }

        /// <summary>
        /// The AlsarenDirectoryInfo MoveTo test.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\OB", @"measure\PED0")]
        [FilePath(@"measure\OB", @"measure\..\measure\PED0")]
        [FilePath(@"measure\OB", @"measure\PED")]
        [FilePath(@"measure\OB", @"measure\..\measure\PED")]
        [FilePath(@"measure\OB", null)]
        [FilePath(@"measure\OB", "")]
        [FilePath(@"measure\..\measure\OB", @"measure\PED0")]
        [FilePath(@"measure\..\measure\OB", @"measure\..\measure\PED0")]
        [FilePath(@"measure\..\measure\OB", @"measure\PED")]
        [FilePath(@"measure\..\measure\OB", @"measure\..\measure\PED")]
        [FilePath(@"measure\..\measure\OB", null)]
        [FilePath(@"measure\..\measure\OB", "")]
        [FilePath(@"measure\OB0", @"measure\PED")]
        [FilePath(null, @"measure\PED")]
        [FilePath("", @"measure\PED")]
        public void AlsarenDirectoryInfoMoveToTest(string source, string dest)
        {
            // The source path goes through the same null and empty guards as the other tests
            // before any object is built.
            if (source == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenDirectoryInfo(source));
                Assert.ThrowsException<ArgumentNullException>(() => new DirectoryInfo(source));
                return;
            }

            if (source == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenDirectoryInfo(source));
                Assert.ThrowsException<ArgumentException>(() => new DirectoryInfo(source));
                return;
            }

            string absoluteSouce = ToAbsolutePath(RootPath, source);
            string absoluteSouceExpected = ToAbsolutePath(ExpectedResultRootPath, source);
            AlsarenDirectoryInfo alsarenDirectoryInfo = new AlsarenDirectoryInfo(absoluteSouce);
            DirectoryInfo directoryInfo = new DirectoryInfo(absoluteSouceExpected);

            // Bad destinations are checked on MoveTo itself rather than on a constructor. A null
            // destination must throw ArgumentNullException and an empty one ArgumentException,
            // from both types.
            if (dest == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => alsarenDirectoryInfo.MoveTo(dest));
                Assert.ThrowsException<ArgumentNullException>(() => directoryInfo.MoveTo(dest));
                return;
            }
            else if (dest == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => alsarenDirectoryInfo.MoveTo(dest));
                Assert.ThrowsException<ArgumentException>(() => directoryInfo.MoveTo(dest));
                return;
            }

            // The destination is resolved under both roots, just like the source, so each object
            // moves only within its own tree.
            string absoluteDest = ToAbsolutePath(RootPath, dest);
            string absoluteDestExpected = ToAbsolutePath(ExpectedResultRootPath, dest);

            // The existence checks go against the Alsaren root only. The standard root is assumed
            // to mirror it, and the asserts in each branch confirm that it does.
            if (!AlsarenDirectory.Exists(absoluteSouce))
            {
                // A missing source must throw DirectoryNotFoundException from both types, whether
                // or not the destination exists.
                Assert.IsFalse(Directory.Exists(absoluteSouceExpected));
                Assert.ThrowsException<DirectoryNotFoundException>(() => alsarenDirectoryInfo.MoveTo(absoluteDest));
                Assert.ThrowsException<DirectoryNotFoundException>(() => directoryInfo.MoveTo(absoluteDestExpected));
                return;
            }
            else if (AlsarenDirectory.Exists(absoluteDest))
            {
                // If the destination already exists, both moves must throw IOException. The
                // asserts here check that the standard source is still present, so that this
                // failure is not mistaken for a missing source.
                Assert.IsTrue(Directory.Exists(absoluteSouceExpected));
                Assert.ThrowsException<IOException>(() => alsarenDirectoryInfo.MoveTo(absoluteDest));
                Assert.ThrowsException<IOException>(() => directoryInfo.MoveTo(absoluteDestExpected));
                return;
            }

            // Both folders move. Their top-level entries under the destination are then compared
            // with AreEquivalent, which ignores order, unlike the GetFiles and GetDirectories
            // tests.
            alsarenDirectoryInfo.MoveTo(absoluteDest);
            directoryInfo.MoveTo(absoluteDestExpected);

            string[] alsarenDirectoryInfoDescendantsAfter = AlsarenDirectory.GetFileSystemEntries(absoluteDest, "*", SearchOption.TopDirectoryOnly)
                .Select(x => TrimRoot(x, RootPath))
                .ToArray();

            string[] directoryInfoDescendantsAfter = Directory.GetFileSystemEntries(absoluteDestExpected)
                .Select(x => TrimRoot(x, ExpectedResultRootPath))
                .ToArray();

            CollectionAssert.AreEquivalent(alsarenDirectoryInfoDescendantsAfter, directoryInfoDescendantsAfter);

            // Both folders are moved back so their sources exist for the next row. For example,
            // measure\OB moves to measure\PED0, and the next row needs measure\OB again to move it
            // to measure\..\measure\PED0.
            AlsarenDirectory.Move(absoluteDest, absoluteSouce);
            Directory.Move(absoluteDestExpected, absoluteSouceExpected);
        }

        /// <summary>
        /// The AlsarenDirectoryInfo CreateSubdirectory test.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD", @"Abdo")]
        [DirectoryPath(@"measure\ABD", @"Abdo0")]
        [DirectoryPath(@"measure\ABD0", @"Abdo")]
        [DirectoryPath(@"measure\ABD0", @"Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD", @"Abdo")]
        [DirectoryPath(@"measure\..\measure\ABD", @"Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD0", @"Abdo")]
        [DirectoryPath(@"measure\..\measure\ABD0", @"Abdo0")]
        [DirectoryPath(@"measure\ABD", null)]
        [DirectoryPath(@"measure\ABD", "")]
        [DirectoryPath(@"measure\ABD0", null)]
        [DirectoryPath(@"measure\ABD0", "")]
        [DirectoryPath(@"measure\..\measure\ABD", null)]
        [DirectoryPath(@"measure\..\measure\ABD", "")]
        [DirectoryPath(@"measure\..\measure\ABD0", null)]
        [DirectoryPath(@"measure\..\measure\ABD0", "")]
        [DataRow(null, @"Abdo")]
        [DataRow("", @"Abdo")]
        public void AlsarenDirectoryInfoCreateSubdirectoryTest(string path, string subDirectory)
        {
            // The parent path goes through the same null and empty guards before any object is
            // built.
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new DirectoryInfo(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenDirectoryInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new DirectoryInfo(path));
                return;
            }

            string absolutePath = ToAbsolutePath(RootPath, path);
            string absolutePathExpected = ToAbsolutePath(ExpectedResultRootPath, path);
            AlsarenDirectoryInfo alsarenDirectoryInfo = new AlsarenDirectoryInfo(absolutePath);
            DirectoryInfo directoryInfo = new DirectoryInfo(absolutePathExpected);

            // A null subfolder name must make CreateSubdirectory throw ArgumentNullException on
            // both types. An empty name, handled below, must throw ArgumentException.
            if (subDirectory == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => alsarenDirectoryInfo.CreateSubdirectory(subDirectory));
                Assert.ThrowsException<ArgumentNullException>(() => directoryInfo.CreateSubdirectory(subDirectory));
                return;
            }

            if (subDirectory == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => alsarenDirectoryInfo.CreateSubdirectory(subDirectory));
                Assert.ThrowsException<ArgumentException>(() => directoryInfo.CreateSubdirectory(subDirectory));
                return;
            }

            // Existence is recorded before creation so that cleanup removes only what this test
            // made. Only the Alsaren tree is checked, and the standard tree is assumed to match
            // it. For the row measure\ABD0 with Abdo, if ABD0 is absent, CreateSubdirectory
            // creates both ABD0 and ABD0\Abdo, and both flags start false.
            bool pathExists = Directory.Exists(absolutePath);
            string subDirectoryPath = Path.Combine(absolutePath, subDirectory);
            bool subDirectoryExists = Directory.Exists(subDirectoryPath);

            AlsarenDirectoryInfo alsarenDirectoryInfoSub = alsarenDirectoryInfo.CreateSubdirectory(subDirectory);
            DirectoryInfo directoryInfoSub = directoryInfo.CreateSubdirectory(subDirectory);

            // Existence is checked through the FullName each call returned, which confirms that
            // the returned object points at the folder that was actually created.
            Assert.IsTrue(Directory.Exists(alsarenDirectoryInfoSub.FullName));
            Assert.IsTrue(Directory.Exists(directoryInfoSub.FullName));

            if (!subDirectoryExists)
            {
                // Remove only what CreateSubdirectory added, so a subfolder that was already there
                // stays for other tests. Both trees are cleaned up, so they still mirror each other.
                Directory.Delete(subDirectoryPath);
                Directory.Delete(Path.Combine(absolutePathExpected, subDirectory));
            }

            // The parent is deleted only after the subfolder, because a non-recursive
            // Directory.Delete fails on a folder that still has content. When pathExists is false,
            // subDirectoryExists was false too, so the subfolder has already been removed at this
            // point.
            if (!pathExists)
            {
                Directory.Delete(absolutePath);
                Directory.Delete(absolutePathExpected);
            }
        }
        #endregion
    }
}
