/*
 * Checks that the AlsarenFile wrappers for writing, copying, moving, setting attributes and
 * reading or setting UTC timestamps behave like System.IO.File. Each data-driven test first checks
 * null and empty paths, where both APIs must throw the same exception type. Otherwise it resolves
 * the relative path under RootPath for AlsarenFile and under ExpectedResultRootPath for
 * System.IO.File, runs the same operation on both trees and compares what ends up on disk. Where a
 * sample file is changed, the work runs inside TestFileRestorer scopes, or the test deletes or
 * moves back the files it created, so the trees stay ready for the next data row.
 */
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    public partial class AlsarenIOTest
    {
        /// <summary>
        /// Rows cover an existing file, the same file reached through a "measure\\..\\measure"
        /// detour, and the absent Items0.xml, with long, null or empty contents. In each DataRow
        /// the object array binds to the params argument, so path is null or "" and contents is
        /// "test string".
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\Items.xml", @"
Test Line:
The use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. 
For example, many mock object frameworks allow the developer to check the order of and number of times that 
mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is 
being tested could therefore cause the test to fail even though all mocked object methods still obey the contract 
of the previous implementation. ")]
        [FilePath("measure\\Items.xml", null)]
        [FilePath("measure\\Items.xml", "")]
        [FilePath("measure\\..\\measure\\Items.xml", @"
Test Line:
The use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. 
For example, many mock object frameworks allow the developer to check the order of and number of times that 
mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is 
being tested could therefore cause the test to fail even though all mocked object methods still obey the contract 
of the previous implementation. ")]
        [FilePath("measure\\..\\measure\\Items.xml", null)]
        [FilePath("measure\\..\\measure\\Items.xml", "")]
        [FilePath("measure\\Items0.xml", @"
Test Line:
The use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. 
For example, many mock object frameworks allow the developer to check the order of and number of times that 
mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is 
being tested could therefore cause the test to fail even though all mocked object methods still obey the contract 
of the previous implementation. ")]
        [DataRow(null, new object[] { @"test string" })]
        [DataRow("", new object[] { @"test string" })]
        public void FileWriteAllTextTest( string path, string contents )
        {
            // A null path must give ArgumentNullException from both APIs. This check runs before
            // the empty-string check, so a null row never reaches the ArgumentException branch.
            if (path == null) {
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         AlsarenFile.WriteAllText(path, contents);
                     });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.WriteAllText(path, contents);
                     });
                return;
            }
            // Assert.ThrowsException matches the exact exception type, so an ArgumentNullException
            // or another subclass thrown for "" would fail here, not pass as an ArgumentException.
            if (path == string.Empty) {
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                    {
                        AlsarenFile.WriteAllText(path, contents);
                    });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.WriteAllText(path, contents);
                     });
                return;
            }
            // The same relative path is resolved under both roots, so "measure\\Items.xml" names
            // one file in the AlsarenFile tree and its twin in the reference tree.
            string fullPath = ToAbsolutePath(RootPath, path);
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
            // Only the AlsarenFile tree is checked for existence, and the reference tree is taken
            // to mirror it. For Items0.xml both files are created, compared and then deleted, so
            // the absent-file case stays absent for later runs.
            if (!AlsarenFile.Exists(fullPath)) {
                AlsarenFile.WriteAllText(fullPath, contents);
                System.IO.File.WriteAllText(expectedResultFullPath, contents);
                // ReadAllLines splits on "\r\n", "\n" or "\r" and drops the terminators. A
                // difference in line-ending style or in one trailing newline is therefore not
                // caught. Null and empty contents both read back as an empty array.
                CollectionAssert.AreEqual(
                    System.IO.File.ReadAllLines(fullPath), System.IO.File.ReadAllLines(expectedResultFullPath));
                System.IO.File.Delete(fullPath);
                System.IO.File.Delete(expectedResultFullPath);
                return;
            }
            // The scopes are disposed in reverse order, so the reference-tree restorer closes
            // before the AlsarenFile-tree restorer.
            using (new TestFileRestorer(fullPath)) {
                using (new TestFileRestorer(expectedResultFullPath)) {
                    // The same contents are written through AlsarenFile in one tree and through
                    // System.IO.File in the other. Both files are then read back with
                    // System.IO.File, so the check does not depend on AlsarenFile's own reading.
                    AlsarenFile.WriteAllText(fullPath, contents);
                    System.IO.File.WriteAllText(expectedResultFullPath, contents);
                    CollectionAssert.AreEqual(
                        System.IO.File.ReadAllLines(fullPath), System.IO.File.ReadAllLines(expectedResultFullPath));
                    // Both files are deleted while the restorer scopes are still open, before
                    // either restorer is disposed.
                    System.IO.File.Delete(fullPath);
                    System.IO.File.Delete(expectedResultFullPath);
                }
            }
        }

        /// <summary>
        /// GlobalSettings.xml is an existing source and GlobalSettings0.xml a missing one.
        /// AutoMeasureItems0.xml is a destination that does not exist yet, and AutoMeasureItems.xml
        /// one that does. Null and empty entries on either side test argument checking.
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\GlobalSettings.xml", "measure\\AutoMeasureItems0.xml")]
        [FilePath("measure\\GlobalSettings.xml", "measure\\..\\measure\\AutoMeasureItems0.xml")]
        [FilePath("measure\\GlobalSettings.xml", "measure\\AutoMeasureItems.xml")]
        [FilePath("measure\\GlobalSettings.xml", "measure\\..\\measure\\AutoMeasureItems.xml")]
        [FilePath("measure\\GlobalSettings.xml", null)]
        [FilePath("measure\\GlobalSettings.xml", "")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "measure\\AutoMeasureItems0.xml")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "measure\\..\\measure\\AutoMeasureItems0.xml")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "measure\\AutoMeasureItems.xml")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "measure\\..\\measure\\AutoMeasureItems.xml")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", null)]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "")]
        [FilePath("measure\\GlobalSettings0.xml", "measure\\AutoMeasureItems.xml")]
        [FilePath(null, "measure\\AutoMeasureItems.xml")]
        [FilePath("", "measure\\AutoMeasureItems.xml")]
        public void FileCopyTest(string source, string dest)
        {
            // A null on either side sends the row here, so a null source with a valid destination
            // must also give ArgumentNullException, with and without overwrite.
            if (source == null || dest == null) {
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                    {
                        // Overwrite false is compared with the two-argument File.Copy, which does
                        // not overwrite either.
                        AlsarenFile.Copy(source, dest, false);
                    });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.Copy(source, dest);
                     });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         AlsarenFile.Copy(source, dest, true);
                     });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.Copy(source, dest, true);
                     });
                return;
            }
            // An empty string on either side must give exactly ArgumentException for all four
            // calls. Rows that mix null and "" never reach this branch because the null branch
            // returns first.
            if (source == string.Empty || dest == string.Empty) {
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                    {
                        AlsarenFile.Copy(source, dest, false);
                    });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.Copy(source, dest);
                     });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         AlsarenFile.Copy(source, dest, true);
                     });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.Copy(source, dest, true);
                     });
                return;
            }
            // Source and destination are resolved under both roots, so each copy stays inside its
            // own tree.
            string soucePath = ToAbsolutePath(RootPath, source);
            string destPath = ToAbsolutePath(RootPath, dest);
            string expectedSoucePath = ToAbsolutePath(ExpectedResultRootPath, source);
            string expectedDestPath = ToAbsolutePath(ExpectedResultRootPath, dest);
            // A missing source is checked before the destination, so all four calls must give
            // FileNotFoundException whether or not the destination exists. The first assert
            // confirms the reference tree also lacks the source.
            if (!AlsarenFile.Exists(soucePath)) {
                Assert.IsFalse(System.IO.File.Exists(expectedSoucePath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                    {
                        AlsarenFile.Copy(soucePath, destPath, false);
                    });
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                    {
                        System.IO.File.Copy(expectedSoucePath, expectedDestPath);
                    });
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                    {
                        AlsarenFile.Copy(soucePath, destPath, true);
                    });
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                    {
                        System.IO.File.Copy(expectedSoucePath, expectedDestPath, true);
                    });
                return;
            }
            // An existing destination must make both non-overwrite copies throw exactly
            // IOException. The overwrite copies are then run and their results compared.
            if (AlsarenFile.Exists(destPath)) {
                Assert.IsTrue(System.IO.File.Exists(expectedSoucePath));
                Assert.ThrowsException<System.IO.IOException>(
                    () =>
                    {
                        AlsarenFile.Copy(soucePath, destPath, false);
                    });
                Assert.ThrowsException<System.IO.IOException>(
                    () =>
                    {
                        System.IO.File.Copy(expectedSoucePath, expectedDestPath);
                    });
                // The overwrite copy replaces an existing sample file, which is restored afterwards.
                using (new TestFileRestorer(destPath)) {
                    using (new TestFileRestorer(expectedDestPath)) {
                        AlsarenFile.Copy(soucePath, destPath, true);
                        System.IO.File.Copy(expectedSoucePath, expectedDestPath, true);
                        // Both destination files are read back with System.IO.File, so this check
                        // does not rely on AlsarenFile for reading.
                        CollectionAssert.AreEqual(System.IO.File.ReadAllLines(destPath), System.IO.File.ReadAllLines(expectedDestPath));
                    }
                }
                return;
            }
            // Here the source exists and the destination does not. The non-overwrite copy is run
            // first, and its result is compared and then deleted.
            AlsarenFile.Copy(soucePath, destPath, false);
            System.IO.File.Copy(expectedSoucePath, expectedDestPath);
            CollectionAssert.AreEqual(System.IO.File.ReadAllLines(destPath), System.IO.File.ReadAllLines(expectedDestPath));
            // Deleting both copies means the following overwrite copy also writes to a missing
            // destination. It checks that overwrite true works when there is nothing to replace.
            // The second pair of deletes leaves only the sources.
            System.IO.File.Delete(destPath);
            System.IO.File.Delete(expectedDestPath);
            AlsarenFile.Copy(soucePath, destPath, true);
            System.IO.File.Copy(expectedSoucePath, expectedDestPath, true);
            CollectionAssert.AreEqual(System.IO.File.ReadAllLines(destPath), System.IO.File.ReadAllLines(expectedDestPath));
            System.IO.File.Delete(destPath);
            System.IO.File.Delete(expectedDestPath);
        }

        /// <summary>
        /// Uses the same source and destination rows as the copy test, with one Move call per side
        /// in place of the two overwrite modes.
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\GlobalSettings.xml", "measure\\AutoMeasureItems0.xml")]
        [FilePath("measure\\GlobalSettings.xml", "measure\\..\\measure\\AutoMeasureItems0.xml")]
        [FilePath("measure\\GlobalSettings.xml", "measure\\AutoMeasureItems.xml")]
        [FilePath("measure\\GlobalSettings.xml", "measure\\..\\measure\\AutoMeasureItems.xml")]
        [FilePath("measure\\GlobalSettings.xml", null)]
        [FilePath("measure\\GlobalSettings.xml", "")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "measure\\AutoMeasureItems0.xml")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "measure\\..\\measure\\AutoMeasureItems0.xml")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "measure\\AutoMeasureItems.xml")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "measure\\..\\measure\\AutoMeasureItems.xml")]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", null)]
        [FilePath("measure\\..\\measure\\GlobalSettings.xml", "")]
        [FilePath("measure\\GlobalSettings0.xml", "measure\\AutoMeasureItems.xml")]
        [FilePath(null, "measure\\AutoMeasureItems.xml")]
        [FilePath("", "measure\\AutoMeasureItems.xml")]
        public void FileMoveTest(string source, string dest)
        {
            // A null source or destination must give ArgumentNullException from both Move calls.
            if (source == null || dest == null) {
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         AlsarenFile.Move(source, dest);
                     });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.Move(source, dest);
                     });
                return;
            }
            // An empty source or destination must give exactly ArgumentException from both Move
            // calls.
            if (source == string.Empty || dest == string.Empty) {
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                    {
                        AlsarenFile.Move(source, dest);
                    });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.Move(source, dest);
                     });
                return;
            }
            string soucePath = ToAbsolutePath(RootPath, source);
            string destPath = ToAbsolutePath(RootPath, dest);
            string expectedSoucePath = ToAbsolutePath(ExpectedResultRootPath, source);
            string expectedDestPath = ToAbsolutePath(ExpectedResultRootPath, dest);
            // A missing source must give FileNotFoundException from both APIs, and the reference
            // tree must also lack that source.
            if (!AlsarenFile.Exists(soucePath)) {
                Assert.IsFalse(System.IO.File.Exists(expectedSoucePath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         AlsarenFile.Move(soucePath, destPath);
                     });
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         System.IO.File.Move(expectedSoucePath, expectedDestPath);
                     });
                return;
            }
            // Move has no overwrite flag here, so an existing destination must make both calls
            // throw exactly IOException. The branch returns without changing either tree.
            if (AlsarenFile.Exists(destPath)) {
                Assert.IsTrue(System.IO.File.Exists(expectedSoucePath));
                Assert.ThrowsException<System.IO.IOException>(
                    () =>
                    {
                        AlsarenFile.Move(soucePath, destPath);
                    });
                Assert.ThrowsException<System.IO.IOException>(
                    () =>
                     {
                         System.IO.File.Move(expectedSoucePath, expectedDestPath);
                     });
                return;
            }
            // After both moves and the comparison, the files are moved back with the arguments
            // swapped. This returns each source to its place, so later rows find the trees as they
            // were.
            AlsarenFile.Move(soucePath, destPath);
            System.IO.File.Move(expectedSoucePath, expectedDestPath);
            CollectionAssert.AreEqual(System.IO.File.ReadAllLines(destPath), System.IO.File.ReadAllLines(expectedDestPath));
            AlsarenFile.Move(destPath, soucePath);
            System.IO.File.Move(expectedDestPath, expectedSoucePath);
        }

        /// <summary>
        /// The rows use an existing file in the ABD folder, the same file through a ".." detour,
        /// the missing Items0.xml, and null or empty paths.
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\ABD\\Items.xml")]
        [FilePath("measure\\ABD\\Items0.xml")]
        [FilePath("measure\\..\\measure\\ABD\\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void FileSetAttributesTest(string path)
        {
            // Null must give ArgumentNullException from both SetAttributes calls, checked before
            // the empty case.
            if (path == null) {
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                    {
                        AlsarenFile.SetAttributes(path, System.IO.FileAttributes.Normal);
                    });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
                     });
                return;
            }
            // An empty path must give exactly ArgumentException from both APIs.
            if (path == string.Empty) {
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                    {
                        AlsarenFile.SetAttributes(path, System.IO.FileAttributes.Normal);
                    });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
                     });
                return;
            }
            string fullPath = ToAbsolutePath(RootPath, path);
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
            // A missing file must give FileNotFoundException from both APIs, and the reference
            // tree must also lack that file.
            if (!AlsarenFile.Exists(fullPath)) {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         AlsarenFile.SetAttributes(fullPath, System.IO.FileAttributes.Normal);
                     });
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         System.IO.File.SetAttributes(expectedResultFullPath, System.IO.FileAttributes.Normal);
                     });
                return;
            }
            // Attribute changes are made inside restorer scopes for both files. The inner scope,
            // for the reference file, is disposed first.
            using (new TestFileRestorer(fullPath)) {
                using (new TestFileRestorer(expectedResultFullPath)) {
                    // Attributes are read back with System.IO.File.GetAttributes on both paths, so
                    // what is compared is the state on disk after each setter has run.
                    AlsarenFile.SetAttributes(fullPath, System.IO.FileAttributes.Normal);
                    System.IO.File.SetAttributes(expectedResultFullPath, System.IO.FileAttributes.Normal);
                    Assert.AreEqual(System.IO.File.GetAttributes(fullPath), System.IO.File.GetAttributes(expectedResultFullPath));
                    // A second round with ReadOnly checks that AlsarenFile sets a real flag the
                    // same way, not just the Normal reset.
                    AlsarenFile.SetAttributes(fullPath, System.IO.FileAttributes.ReadOnly);
                    System.IO.File.SetAttributes(expectedResultFullPath, System.IO.FileAttributes.ReadOnly);
                    Assert.AreEqual(System.IO.File.GetAttributes(fullPath), System.IO.File.GetAttributes(expectedResultFullPath));
                    // Resetting to Normal before the scopes close keeps the files from staying
                    // read-only, which could make later writes or deletes of them fail.
                    AlsarenFile.SetAttributes(fullPath, System.IO.FileAttributes.Normal);
                    System.IO.File.SetAttributes(expectedResultFullPath, System.IO.FileAttributes.Normal);
                }
            }
        }

        /// <summary>
        /// Compares AlsarenFile.SetCreationTimeUtc with the System.IO setter. It uses the same path
        /// rows as the attribute test.
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\ABD\\Items.xml")]
        [FilePath("measure\\ABD\\Items0.xml")]
        [FilePath("measure\\..\\measure\\ABD\\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void FileSetCreationTimeUtcTest(string path)
        {
            // The time is captured once before any branch, so both implementations get exactly the
            // same value. Every AlsarenFile call in this test passes false as its third argument.
            System.DateTime time = System.DateTime.Now;
            if (path == null) {
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         // A null path must give ArgumentNullException, even though the time value
                         // itself is valid.
                         AlsarenFile.SetCreationTimeUtc(path, time, false);
                     });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.SetCreationTimeUtc(path, time);
                     });
                return;
            }
            if (path == string.Empty) {
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         AlsarenFile.SetCreationTimeUtc(path, time, false);
                     });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.SetCreationTimeUtc(path, time);
                     });
                return;
            }
            string fullPath = ToAbsolutePath(RootPath, path);
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
            // A missing file must give FileNotFoundException from both setters, after the test
            // confirms that the reference tree also lacks it.
            if (!AlsarenFile.Exists(fullPath)) {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         AlsarenFile.SetCreationTimeUtc(fullPath, time, false);
                     });
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         System.IO.File.SetCreationTimeUtc(expectedResultFullPath, time);
                     });
                return;
            }
            using (new TestFileRestorer(fullPath)) {
                using (new TestFileRestorer(expectedResultFullPath)) {
                    // Both creation times are read back with System.IO.File, so AlsarenFile's
                    // setter is judged only by what it wrote to disk.
                    AlsarenFile.SetCreationTimeUtc(fullPath, time, false);
                    System.IO.File.SetCreationTimeUtc(expectedResultFullPath, time);
                    Assert.AreEqual(System.IO.File.GetCreationTimeUtc(fullPath), System.IO.File.GetCreationTimeUtc(expectedResultFullPath));
                }
            }
        }

        /// <summary>
        /// Same structure as the creation-time test, here for the last-write timestamp.
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\ABD\\Items.xml")]
        [FilePath("measure\\ABD\\Items0.xml")]
        [FilePath("measure\\..\\measure\\ABD\\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void FileSetLastWriteTimeUtcTest(string path)
        {
            // One captured time is shared by both setters, so an equal result means both stored
            // the same instant.
            System.DateTime time = System.DateTime.Now;
            if (path == null) {
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         AlsarenFile.SetLastWriteTimeUtc(path, time, false);
                     });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.SetLastWriteTimeUtc(path, time);
                     });
                return;
            }
            if (path == string.Empty) {
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         AlsarenFile.SetLastWriteTimeUtc(path, time, false);
                     });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.SetLastWriteTimeUtc(path, time);
                     });
                return;
            }
            string fullPath = ToAbsolutePath(RootPath, path);
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
            // A missing file must give FileNotFoundException from both setters, and the reference
            // tree must also lack it.
            if (!AlsarenFile.Exists(fullPath)) {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         AlsarenFile.SetLastWriteTimeUtc(fullPath, time, false);
                     });
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         System.IO.File.SetLastWriteTimeUtc(expectedResultFullPath, time);
                     });
                return;
            }
            using (new TestFileRestorer(fullPath)) {
                using (new TestFileRestorer(expectedResultFullPath)) {
                    // The AlsarenFile setter runs before the reference setter, and both values are
                    // read back with System.IO.File.GetLastWriteTimeUtc.
                    AlsarenFile.SetLastWriteTimeUtc(fullPath, time, false);
                    System.IO.File.SetLastWriteTimeUtc(expectedResultFullPath, time);
                    Assert.AreEqual(System.IO.File.GetLastWriteTimeUtc(fullPath), System.IO.File.GetLastWriteTimeUtc(expectedResultFullPath));
                }
            }
        }

        /// <summary>
        /// Same structure again, for the last-access timestamp.
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\ABD\\Items.xml")]
        [FilePath("measure\\ABD\\Items0.xml")]
        [FilePath("measure\\..\\measure\\ABD\\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void FileSetLastAccessTimeUtcTest(string path)
        {
            // The time is captured once and shared by every call in the row.
            System.DateTime time = System.DateTime.Now;
            if (path == null) {
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         AlsarenFile.SetLastAccessTimeUtc(path, time, false);
                     });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.SetLastAccessTimeUtc(path, time);
                     });
                return;
            }
            if (path == string.Empty) {
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         AlsarenFile.SetLastAccessTimeUtc(path, time, false);
                     });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.SetLastAccessTimeUtc(path, time);
                     });
                return;
            }
            string fullPath = ToAbsolutePath(RootPath, path);
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
            // A missing file must give FileNotFoundException from both setters.
            if (!AlsarenFile.Exists(fullPath)) {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         AlsarenFile.SetLastAccessTimeUtc(fullPath, time, false);
                     });
                Assert.ThrowsException<System.IO.FileNotFoundException>(
                    () =>
                     {
                         System.IO.File.SetLastAccessTimeUtc(expectedResultFullPath, time);
                     });
                return;
            }
            using (new TestFileRestorer(fullPath)) {
                using (new TestFileRestorer(expectedResultFullPath)) {
                    // Both last-access times are read back with System.IO.File after each side has
                    // written the same value.
                    AlsarenFile.SetLastAccessTimeUtc(fullPath, time, false);
                    System.IO.File.SetLastAccessTimeUtc(expectedResultFullPath, time);
                    Assert.AreEqual(System.IO.File.GetLastAccessTimeUtc(fullPath), System.IO.File.GetLastAccessTimeUtc(expectedResultFullPath));
                }
            }
        }

        /// <summary>
        /// Only reads data, so no restorer is used and both APIs read the very same file under
        /// RootPath.
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\ABD\\Items.xml")]
        [FilePath("measure\\ABD\\Items0.xml")]
        [FilePath("measure\\..\\measure\\ABD\\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void FileGetCreationTimeUtcTest(string path)
        {
            if (path == null) {
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         AlsarenFile.GetCreationTimeUtc(path);
                     });
                Assert.ThrowsException<System.ArgumentNullException>(
                    () =>
                     {
                         System.IO.File.GetCreationTimeUtc(path);
                     });
                return;
            }
            if (path == string.Empty) {
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         AlsarenFile.GetCreationTimeUtc(path);
                     });
                Assert.ThrowsException<System.ArgumentException>(
                    () =>
                     {
                         System.IO.File.GetCreationTimeUtc(path);
                     });
                return;
            }
            // For the missing Items0.xml, System.IO.File.GetCreationTimeUtc returns a fixed
            // placeholder time and does not throw. So AlsarenFile must return that same value
            // rather than raise an exception.
            string fullPath = ToAbsolutePath(RootPath, path);
            System.DateTime time1 = AlsarenFile.GetCreationTimeUtc(fullPath);
            System.DateTime time2 = System.IO.File.GetCreationTimeUtc(fullPath);
            Assert.AreEqual(time1, time2);
        }
    }
}
