/*
 * Checks that AlsarenDirectory's directory-tree operations behave like System.IO.Directory, as
 * MSTest data-driven tests where each row is a relative path or a source and destination pair.
 * Every test first handles the null and empty rows by requiring both APIs to throw the same
 * exception type on the raw argument. Other rows are rooted twice: under RootPath for
 * AlsarenDirectory and under ExpectedResultRootPath for Directory. Outcomes are compared after
 * TrimRoot removes each side's own root. CreateDirectory and Move change both trees in step, and a
 * successful Move is moved back, so later rows rely on both trees keeping matching contents.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    public partial class AlsarenIOTest
    {
        /// <summary>
        /// Each data row runs the same checks against AlsarenDirectory and Directory, and the test
        /// passes only when both raise the same exception type or return the same relative entries.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath("SpecialProduct\\Vet")]
        [DirectoryPath("SpecialProduct\\Vet0")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryGetDirectoriesTest(string path)
        {
            // The null row is tested before the empty row and with the unrooted argument, so the
            // exception must come from argument checks alone and never from a file system lookup.
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetDirectories(path, "*", SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetDirectories(path));

                return;
            }
            else if (path == string.Empty)
            {
                // An empty path reaches this branch only because it is not null, and both APIs
                // must raise ArgumentException for it rather than treating it as the current
                // directory.
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.GetDirectories(path, "*", SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<ArgumentException>(() => Directory.GetDirectories(path));

                return;
            }

            // The same relative path is rooted in two separate trees, one walked by
            // AlsarenDirectory and one by Directory, so both sides see identical contents without
            // sharing state.
            var fullPath = this.ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = this.ToAbsolutePath(ExpectedResultRootPath, path);
            // Existence is checked only on the AlsarenDirectory side, and its answer picks the
            // branch for both APIs. A row naming a missing directory therefore falls through to
            // the DirectoryNotFoundException checks below.
            if (AlsarenDirectory.Exists(fullPath))
            {
                // CollectionAssert.AreEqual is order-sensitive, so AlsarenDirectory must list
                // subdirectories in the same order as Directory, not just the same set.
                var result = AlsarenDirectory.GetDirectories(fullPath, "*", SearchOption.TopDirectoryOnly).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                var resultExpected = Directory.GetDirectories(expectedResultFullPath).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                // The "*port*" pattern filters names containing "port" anywhere, which checks
                // wildcard matching on both sides of a literal.
                result = AlsarenDirectory.GetDirectories(fullPath, "*port*", SearchOption.TopDirectoryOnly).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                resultExpected = Directory.GetDirectories(expectedResultFullPath, "*port*").Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                // An empty search pattern is compared rather than assumed, so the test holds
                // whatever Directory returns for it, including an empty result.
                result = AlsarenDirectory.GetDirectories(fullPath, string.Empty, SearchOption.TopDirectoryOnly).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                resultExpected = Directory.GetDirectories(expectedResultFullPath, string.Empty).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                // With AllDirectories the nested results are trimmed to paths relative to each
                // root, so a match at any depth must appear at the same relative location and in
                // the same position.
                result = AlsarenDirectory.GetDirectories(fullPath, "*port*", SearchOption.AllDirectories).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                resultExpected = Directory.GetDirectories(expectedResultFullPath, "*port*", SearchOption.AllDirectories).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                result = AlsarenDirectory.GetDirectories(fullPath, string.Empty, SearchOption.AllDirectories).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                resultExpected = Directory.GetDirectories(expectedResultFullPath, string.Empty, SearchOption.AllDirectories).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                // The directory exists here, so these asserts isolate the null pattern check from
                // the path check.
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetDirectories(fullPath, null, SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetDirectories(expectedResultFullPath, null));

                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetDirectories(fullPath, null, SearchOption.AllDirectories));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetDirectories(expectedResultFullPath, null, SearchOption.AllDirectories));

                // Casting 99 to SearchOption yields a value outside the enum's defined members,
                // which both APIs must reject with ArgumentOutOfRangeException.
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => AlsarenDirectory.GetDirectories(fullPath, "*", (SearchOption)99));
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => Directory.GetDirectories(expectedResultFullPath, "*", (SearchOption)99));
                return;
            }
            // Reached only when the rooted directory is absent, and both APIs must report it with
            // DirectoryNotFoundException.
            Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.GetDirectories(fullPath, "*", SearchOption.TopDirectoryOnly));
            Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.GetDirectories(expectedResultFullPath));
        }



        /// <summary>
        /// Runs the same checks as the GetDirectories test against the lazy EnumerateDirectories.
        /// Each sequence is forced with ToArray before it is compared.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath("SpecialProduct\\Vet")]
        [DirectoryPath("SpecialProduct\\Vet0")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryEnumerateDirectoriesTest(string path)
        {
            if (path == null)
            {
                // The lambda returns the sequence without iterating it. This assert, and the later
                // exception asserts in this test, therefore pass only when AlsarenDirectory throws
                // at the call itself, not on the first MoveNext.
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateDirectories(path, "*", SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateDirectories(path));

                return;
            }
            else if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.EnumerateDirectories(path, "*", SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<ArgumentException>(() => Directory.EnumerateDirectories(path));

                return;
            }

            var fullPath = this.ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = this.ToAbsolutePath(ExpectedResultRootPath, path);
            // As in the GetDirectories test, AlsarenDirectory's view of existence decides whether
            // the listing checks or the not-found checks run.
            if (AlsarenDirectory.Exists(fullPath))
            {
                // ToArray both completes the lazy enumeration and gives CollectionAssert an
                // ordered collection. The enumeration order must therefore match Directory's.
                var result = AlsarenDirectory.EnumerateDirectories(fullPath, "*", SearchOption.TopDirectoryOnly).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                var resultExpected = Directory.EnumerateDirectories(expectedResultFullPath).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                result = AlsarenDirectory.EnumerateDirectories(fullPath, "*port*", SearchOption.TopDirectoryOnly).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                resultExpected = Directory.EnumerateDirectories(expectedResultFullPath, "*port*").Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                result = AlsarenDirectory.EnumerateDirectories(fullPath, string.Empty, SearchOption.TopDirectoryOnly).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                resultExpected = Directory.EnumerateDirectories(expectedResultFullPath, string.Empty).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                result = AlsarenDirectory.EnumerateDirectories(fullPath, "*port*", SearchOption.AllDirectories).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                resultExpected = Directory.EnumerateDirectories(expectedResultFullPath, "*port*", SearchOption.AllDirectories).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                result = AlsarenDirectory.EnumerateDirectories(fullPath, string.Empty, SearchOption.AllDirectories).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                resultExpected = Directory.EnumerateDirectories(expectedResultFullPath, string.Empty, SearchOption.AllDirectories).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                CollectionAssert.AreEqual(result, resultExpected);

                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateDirectories(fullPath, null, SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateDirectories(expectedResultFullPath, null));

                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateDirectories(fullPath, null, SearchOption.AllDirectories));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateDirectories(expectedResultFullPath, null, SearchOption.AllDirectories));

                Assert.ThrowsException<ArgumentOutOfRangeException>(() => AlsarenDirectory.EnumerateDirectories(fullPath, "*", (SearchOption)99));
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => Directory.EnumerateDirectories(expectedResultFullPath, "*", (SearchOption)99));
                return;
            }
            // The lambda never enumerates, so a missing directory must be detected when
            // EnumerateDirectories is called.
            Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.EnumerateDirectories(fullPath, "*", SearchOption.TopDirectoryOnly));
            Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.EnumerateDirectories(expectedResultFullPath));
        }


        /// <summary>
        /// Compares GetParent for rooted row paths, including one with a ".." segment that must
        /// resolve the same way on both sides. Fixed drive paths are then checked after each row.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath("SpecialProduct\\Vet\\measure\\ABDCANINE")]
        [DirectoryPath("SpecialProduct\\Vet\\measure\\ABDCANINE0")]
        [DirectoryPath("SpecialProduct\\..\\SpecialProduct\\Vet\\measure\\ABDCANINE0")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryGetParentTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetParent(path));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetParent(path));

                return;
            }
            else if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.GetParent(path));
                Assert.ThrowsException<ArgumentException>(() => Directory.GetParent(path));

                return;
            }

            // Unlike the listing tests, no existence check is made, so each row's path is passed
            // to GetParent whether or not it exists.
            var fullPath = this.ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = this.ToAbsolutePath(ExpectedResultRootPath, path);

            // FullName is read directly, so a null parent here would fail the test with an
            // exception rather than an assertion.
            var result = AlsarenDirectory.GetParent(fullPath).FullName;
            var resultExpected = Directory.GetParent(expectedResultFullPath).FullName;
            // Each parent is trimmed by its own root, so for
            // "SpecialProduct\Vet\measure\ABDCANINE" both sides must yield the same relative form
            // of "SpecialProduct\Vet\measure".
            Assert.AreEqual(
                this.TrimRoot(result, RootPath),
                this.TrimRoot(resultExpected, ExpectedResultRootPath));

            // This fixed absolute path bypasses both roots, so the two FullName strings are
            // compared untrimmed and must be identical.
            var resultDirectoryInfo = AlsarenDirectory.GetParent(@"D:\test");
            DirectoryInfo resultExpectedDirectoryInfo = Directory.GetParent(@"D:\test");
            Assert.AreEqual(resultDirectoryInfo.FullName, resultExpectedDirectoryInfo.FullName);

            // Directory.GetParent returns null for a root such as D:\. DirectoryInfo does not
            // override Equals, so this assert passes only when AlsarenDirectory also returns null,
            // not an equivalent object.
            resultDirectoryInfo = AlsarenDirectory.GetParent(@"D:\");
            resultExpectedDirectoryInfo = Directory.GetParent(@"D:\");
            Assert.AreEqual(resultDirectoryInfo, resultExpectedDirectoryInfo);
        }

        /// <summary>
        /// Compares GetDirectoryRoot for rooted row paths and fixed drive paths. Paths with ".."
        /// must resolve to the same root as plain ones.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath("SpecialProduct\\Vet\\measure\\ABDCANINE")]
        [DirectoryPath("SpecialProduct\\Vet\\measure\\ABDCANINE0")]
        [DirectoryPath("SpecialProduct\\..\\SpecialProduct\\Vet\\measure\\ABDCANINE0")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryGetDirectoryRootTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetDirectoryRoot(path));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetDirectoryRoot(path));

                return;
            }
            else if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.GetDirectoryRoot(path));
                Assert.ThrowsException<ArgumentException>(() => Directory.GetDirectoryRoot(path));

                return;
            }

            var fullPath = this.ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = this.ToAbsolutePath(ExpectedResultRootPath, path);

            // The results are compared without TrimRoot, so the two roots must be the same string,
            // which requires RootPath and ExpectedResultRootPath to lie under the same volume
            // root.
            var result = AlsarenDirectory.GetDirectoryRoot(fullPath);
            var resultExpected = Directory.GetDirectoryRoot(expectedResultFullPath);
            Assert.AreEqual(result, resultExpected);


            // With a fixed path, both sides must return the same root string, the drive root of
            // D:\test.
            var resultDirectory = AlsarenDirectory.GetDirectoryRoot(@"D:\test");
            var resultExpectedDirectory = Directory.GetDirectoryRoot(@"D:\test");
            Assert.AreEqual(resultDirectory, resultExpectedDirectory);

            // A bare drive root is its own root, so both APIs must return it as given.
            resultDirectory = AlsarenDirectory.GetDirectoryRoot(@"D:\");
            resultExpectedDirectory = Directory.GetDirectoryRoot(@"D:\");
            Assert.AreEqual(resultDirectory, resultExpectedDirectory);
        }


        /// <summary>
        /// Creates each row's directory in both trees and compares the returned info. The ".." rows
        /// check that the returned FullName is normalized the same way on both sides.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath("measure\\ABD\\Abdo")]
        [DirectoryPath("measure\\ABD\\Abdo0")]
        [DirectoryPath("measure\\..\\measure\\ABD\\Abdo")]
        [DirectoryPath("measure\\..\\measure\\ABD\\Abdo0")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryCreateDirectoryTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.CreateDirectory(path));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.CreateDirectory(path));

                return;
            }
            else if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.CreateDirectory(path));
                Assert.ThrowsException<ArgumentException>(() => Directory.CreateDirectory(path));

                return;
            }

            var fullPath = this.ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = this.ToAbsolutePath(ExpectedResultRootPath, path);

            // CreateDirectory changes both trees, so the directories it makes stay in place for
            // any later test that walks these trees.
            var result = AlsarenDirectory.CreateDirectory(fullPath);
            var resultExpected = Directory.CreateDirectory(expectedResultFullPath);
            // Only trimmed full names are compared. Other properties of the returned info, and
            // whether the directory existed beforehand, are not checked.
            Assert.AreEqual(
                this.TrimRoot(result.FullName, RootPath),
                this.TrimRoot(resultExpected.FullName, ExpectedResultRootPath));
        }


        /// <summary>
        /// Rows pair source and destination paths, some reaching the same directory through ".."
        /// segments. Resolving a path both ways must therefore give the same Move outcome. The last
        /// three rows cover a different source, a null source and an empty source.
        /// </summary>
        [DataTestMethod]
        [FilePath("measure\\OB", "measure\\PED0")]
        [FilePath("measure\\OB", @"measure\..\measure\PED0")]
        [FilePath("measure\\OB", "measure\\PED")]
        [FilePath("measure\\OB", @"measure\..\measure\PED")]
        [FilePath("measure\\OB", null)]
        [FilePath("measure\\OB", "")]
        [FilePath(@"measure\..\measure\OB", "measure\\PED0")]
        [FilePath(@"measure\..\measure\OB", @"measure\..\measure\PED0")]
        [FilePath(@"measure\..\measure\OB", "measure\\PED")]
        [FilePath(@"measure\..\measure\OB", @"measure\..\measure\PED")]
        [FilePath(@"measure\..\measure\OB", null)]
        [FilePath(@"measure\..\measure\OB", "")]
        [FilePath("measure\\OB0", "measure\\PED")]
        [FilePath(null, "measure\\PED")]
        [FilePath("", "measure\\PED")]
        public void DirectoryMoveTest(string source, string dest)
        {
            // The null check covers either argument before the empty check. A row with a null
            // destination and an empty source would therefore expect ArgumentNullException.
            if (source == null || dest == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.Move(source, dest));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.Move(source, dest));

                return;
            }
            else if (source == string.Empty || dest == string.Empty)
            {
                // For source "" and destination "measure\PED", both APIs must throw
                // ArgumentException before touching the file system.
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.Move(source, dest));
                Assert.ThrowsException<ArgumentException>(() => Directory.Move(source, dest));

                return;
            }

            // Source and destination are rooted in the same tree for each API, so a move never
            // crosses from one tree to the other.
            var soucePath = this.ToAbsolutePath(RootPath, source);
            var destPath = this.ToAbsolutePath(RootPath, dest);

            var expectedSoucePath = this.ToAbsolutePath(ExpectedResultRootPath, source);
            var expectedDestPath = this.ToAbsolutePath(ExpectedResultRootPath, dest);

            // AlsarenDirectory's answer picks the branch. The Directory assert that follows fails
            // the test early if the two trees disagree about the source.
            if (AlsarenDirectory.Exists(soucePath) == false)
            {
                Assert.IsFalse(Directory.Exists(expectedSoucePath));

                // A missing source must raise DirectoryNotFoundException from both APIs, whatever
                // the destination is.
                Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.Move(soucePath, destPath));
                Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.Move(expectedSoucePath, expectedDestPath));
            }
            else
            {
                // An existing destination must make both APIs refuse the move with IOException,
                // leaving both trees unchanged.
                if (AlsarenDirectory.Exists(destPath))
                {
                    // Only the expected tree's source is checked here; the expected tree's
                    // destination is assumed to exist too.
                    Assert.IsTrue(Directory.Exists(expectedSoucePath));
                    Assert.ThrowsException<IOException>(() => AlsarenDirectory.Move(soucePath, destPath));
                    Assert.ThrowsException<IOException>(() => Directory.Move(expectedSoucePath, expectedDestPath));
                }
                else
                {
                    // Both trees are moved in the same step, so they stay identical for the
                    // listing comparison and for later rows.
                    AlsarenDirectory.Move(soucePath, destPath);
                    Directory.Move(expectedSoucePath, expectedDestPath);


                    // The moved directory is listed from its new location in each tree, with files
                    // and subdirectories together.
                    var result = AlsarenDirectory.GetFileSystemEntries(destPath, "*", SearchOption.TopDirectoryOnly).Select(x => this.TrimRoot(x, RootPath)).ToArray();
                    var resultExpected = Directory.GetFileSystemEntries(expectedDestPath).Select(x => this.TrimRoot(x, ExpectedResultRootPath)).ToArray();
                    // AreEquivalent ignores order, unlike the AreEqual checks in the listing
                    // tests, so only the set of relative entries must match.
                    CollectionAssert.AreEquivalent(result, resultExpected);

                    // some code for restore

                    AlsarenDirectory.Move(destPath, soucePath);
                    // Moving each tree back puts the source at its original location, so the next
                    // row finds the same layout as this one did.
                    Directory.Move(expectedDestPath, expectedSoucePath);
                }
            }

        }
    }
}
