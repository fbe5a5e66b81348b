/*
 * Data-driven MSTest cases that check three listing calls of AlsarenDirectory (EnumerateFiles,
 * GetFileSystemEntries, EnumerateFileSystemEntries) against System.IO.Directory. Each test takes
 * one relative path. A null or empty path must make both APIs throw the same argument exception.
 * Any other path is resolved under two roots: RootPath for AlsarenDirectory and
 * ExpectedResultRootPath for Directory. If the directory exists under RootPath, both listings are
 * root-trimmed and compared for several patterns and search options, and then bad arguments are
 * checked; if it does not, both must throw DirectoryNotFoundException.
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
        /// Each DirectoryPath or DataRow attribute supplies one run of this method. The four
        /// DirectoryPath cases cover Vet and Vet0 and the measure folder under each. The two
        /// DataRow cases reach the argument-check branches below, which return early.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"SpecialProduct\Vet")]
        [DirectoryPath(@"SpecialProduct\Vet0")]
        [DirectoryPath(@"SpecialProduct\Vet\measure")]
        [DirectoryPath(@"SpecialProduct\Vet0\measure")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryEnumerateFilesTest(string path)
        {
            // Null and empty paths return before ToAbsolutePath is reached, so the path combining
            // below only ever sees a non-empty relative path.
            if (path == null)
            {
                // Every exception check is paired: the Directory assertion confirms that the
                // expected exception type matches the framework. The lambda returns the sequence
                // without iterating it, so the assertion passes only if AlsarenDirectory throws at
                // call time, not on first enumeration.
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateFiles(path));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateFiles(path));
                return;
            }

            // Only the empty string is tested here; whitespace-only paths are not among the data
            // rows.
            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.EnumerateFiles(path));
                Assert.ThrowsException<ArgumentException>(() => Directory.EnumerateFiles(path));
                return;
            }

            // The same relative path is placed under both roots. The two trees must mirror each
            // other for the listings below to match.
            var fullPath = ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            // The branch depends only on existence under RootPath; ExpectedResultRootPath is not
            // checked. A directory missing from only one tree makes the comparisons or the
            // not-found assertions fail rather than being skipped.
            if (AlsarenDirectory.Exists(fullPath))
            {
                // Results are trimmed against their own root so that paths from two different
                // trees can be compared as equal strings. ToArray forces enumeration here, so any
                // error during iteration surfaces in this step.
                var actualResult = AlsarenDirectory
                    .EnumerateFiles(fullPath)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                // The reference result comes from the framework Directory class run over the
                // expected-result tree. This is the behaviour AlsarenDirectory must reproduce.
                var expectedResult = Directory
                    .EnumerateFiles(expectedResultFullPath)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                // AreEqual is order-sensitive, so for EnumerateFiles AlsarenDirectory must yield
                // files in the same order as Directory, not just the same set. The two entry tests
                // below use AreEquivalent instead.
                CollectionAssert.AreEqual(actualResult, expectedResult);

                // A plain extension pattern in the default top-directory-only mode. Matching must
                // agree with the framework's wildcard rules, including how a three-character
                // extension pattern is handled.
                actualResult = AlsarenDirectory
                    .EnumerateFiles(fullPath, "*.xml")
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFiles(expectedResultFullPath, "*.xml")
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEqual(actualResult, expectedResult);

                // A wildcard on both sides matches the substring anywhere in the file name, so
                // this case checks mid-name matching as well as prefix matching.
                actualResult = AlsarenDirectory
                    .EnumerateFiles(fullPath, "*item*")
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFiles(expectedResultFullPath, "*item*")
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEqual(actualResult, expectedResult);

                // An empty pattern is a valid argument, unlike a null one further down. Whatever
                // the framework returns for it, AlsarenDirectory must return the same sequence.
                actualResult = AlsarenDirectory
                    .EnumerateFiles(fullPath, string.Empty)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFiles(expectedResultFullPath, string.Empty)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEqual(actualResult, expectedResult);

                // AllDirectories makes the search recursive. The trimmed paths then include
                // subfolder segments, so the subfolder layout and the traversal order must also
                // match.
                actualResult = AlsarenDirectory
                    .EnumerateFiles(fullPath, "*.xml", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFiles(expectedResultFullPath, "*.xml", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEqual(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .EnumerateFiles(fullPath, "*item*", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFiles(expectedResultFullPath, "*item*", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEqual(actualResult, expectedResult);

                // The empty pattern combined with recursion: the result must match Directory here
                // too, since the recursive path may treat patterns differently from the top-level
                // path.
                actualResult = AlsarenDirectory
                    .EnumerateFiles(fullPath, string.Empty, SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFiles(expectedResultFullPath, string.Empty, SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEqual(actualResult, expectedResult);

                // A null pattern must be rejected with ArgumentNullException, both in the
                // two-argument overload and in the overload that also takes a search option.
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateFiles(fullPath, null));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateFiles(expectedResultFullPath, null));
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateFiles(fullPath, null, SearchOption.AllDirectories));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateFiles(expectedResultFullPath, null, SearchOption.AllDirectories));
                // The value 99 is outside the defined SearchOption values, so
                // ArgumentOutOfRangeException is expected. The pattern "*" is valid so that only
                // the option is at fault.
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => AlsarenDirectory.EnumerateFiles(fullPath, "*", (SearchOption)99));
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => Directory.EnumerateFiles(expectedResultFullPath, "*", (SearchOption)99));
                return;
            }

            // Reached only when the directory is absent under RootPath. The exception must be
            // thrown eagerly, because the lambda never enumerates the result.
            Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.EnumerateFiles(fullPath));
            Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.EnumerateFiles(expectedResultFullPath));
        }

        /// <summary>
        /// The same case layout and branch order as the file test, applied to GetFileSystemEntries.
        /// That call returns an array of both files and directories.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"SpecialProduct\Vet")]
        [DirectoryPath(@"SpecialProduct\Vet0")]
        [DirectoryPath(@"SpecialProduct\Vet\measure")]
        [DirectoryPath(@"SpecialProduct\Vet0\measure")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryGetFileSystemEntriesTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetFileSystemEntries(path));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetFileSystemEntries(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.GetFileSystemEntries(path));
                Assert.ThrowsException<ArgumentException>(() => Directory.GetFileSystemEntries(path));
                return;
            }

            var fullPath = ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            if (AlsarenDirectory.Exists(fullPath))
            {
                var actualResult = AlsarenDirectory
                    .GetFileSystemEntries(fullPath)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                var expectedResult = Directory
                    .GetFileSystemEntries(expectedResultFullPath)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                // AreEquivalent ignores order but still requires the same elements with the same
                // counts. AlsarenDirectory may list entries in any order, but it must produce each
                // matching file and directory exactly once.
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .GetFileSystemEntries(fullPath, "*.xml")
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .GetFileSystemEntries(expectedResultFullPath, "*.xml")
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .GetFileSystemEntries(fullPath, "*item*")
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .GetFileSystemEntries(expectedResultFullPath, "*item*")
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                // With an empty pattern, the framework result decides whether any files or
                // directories are expected. Duplicates and missing entries are still caught by
                // AreEquivalent.
                actualResult = AlsarenDirectory
                    .GetFileSystemEntries(fullPath, string.Empty)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .GetFileSystemEntries(expectedResultFullPath, string.Empty)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .GetFileSystemEntries(fullPath, "*.xml", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .GetFileSystemEntries(expectedResultFullPath, "*.xml", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .GetFileSystemEntries(fullPath, "*item*", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .GetFileSystemEntries(expectedResultFullPath, "*item*", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                // Recursive listing of entries includes subdirectories themselves, not only their
                // files. Each trimmed directory path must also appear on the AlsarenDirectory
                // side.
                actualResult = AlsarenDirectory
                    .GetFileSystemEntries(fullPath, string.Empty, SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .GetFileSystemEntries(expectedResultFullPath, string.Empty, SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                // GetFileSystemEntries returns an array, so these checks do not depend on when
                // enumeration happens. The exceptions simply have to come from the call.
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetFileSystemEntries(fullPath, null));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetFileSystemEntries(expectedResultFullPath, null));
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetFileSystemEntries(fullPath, null, SearchOption.AllDirectories));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetFileSystemEntries(expectedResultFullPath, null, SearchOption.AllDirectories));
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => AlsarenDirectory.GetFileSystemEntries(fullPath, "*", (SearchOption)99));
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => Directory.GetFileSystemEntries(expectedResultFullPath, "*", (SearchOption)99));
                return;
            }

            // For an absent directory the array-returning call must throw rather than return an
            // empty array. Directory throws here, so the framework side confirms the expected
            // type.
            Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.GetFileSystemEntries(fullPath));
            Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.GetFileSystemEntries(expectedResultFullPath));
        }

        /// <summary>
        /// Same cases as the two tests above, for the lazily enumerated EnumerateFileSystemEntries.
        /// Here the argument and not-found checks again depend on exceptions being raised before
        /// iteration.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"SpecialProduct\Vet")]
        [DirectoryPath(@"SpecialProduct\Vet0")]
        [DirectoryPath(@"SpecialProduct\Vet\measure")]
        [DirectoryPath(@"SpecialProduct\Vet0\measure")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryEnumerateFileSystemEntriesTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateFileSystemEntries(path));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateFileSystemEntries(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.EnumerateFileSystemEntries(path));
                Assert.ThrowsException<ArgumentException>(() => Directory.EnumerateFileSystemEntries(path));
                return;
            }

            var fullPath = ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            if (AlsarenDirectory.Exists(fullPath))
            {
                var actualResult = AlsarenDirectory
                    .EnumerateFileSystemEntries(fullPath)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                var expectedResult = Directory
                    .EnumerateFileSystemEntries(expectedResultFullPath)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                // Order-insensitive comparison, as for GetFileSystemEntries. Each Enumerate result
                // is forced with ToArray before the comparison, so iteration errors would surface
                // at that point.
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .EnumerateFileSystemEntries(fullPath, "*.xml")
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFileSystemEntries(expectedResultFullPath, "*.xml")
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .EnumerateFileSystemEntries(fullPath, "*item*")
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFileSystemEntries(expectedResultFullPath, "*item*")
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .EnumerateFileSystemEntries(fullPath, string.Empty)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFileSystemEntries(expectedResultFullPath, string.Empty)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .EnumerateFileSystemEntries(fullPath, "*.xml", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFileSystemEntries(expectedResultFullPath, "*.xml", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                actualResult = AlsarenDirectory
                    .EnumerateFileSystemEntries(fullPath, "*item*", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFileSystemEntries(expectedResultFullPath, "*item*", SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                // The last listing comparison: an empty pattern with recursion over mixed files
                // and directories.
                actualResult = AlsarenDirectory
                    .EnumerateFileSystemEntries(fullPath, string.Empty, SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, RootPath))
                    .ToArray();
                expectedResult = Directory
                    .EnumerateFileSystemEntries(expectedResultFullPath, string.Empty, SearchOption.AllDirectories)
                    .Select(x => TrimRoot(x, ExpectedResultRootPath))
                    .ToArray();
                CollectionAssert.AreEquivalent(actualResult, expectedResult);

                // These lambdas hand back the lazy sequence unread. AlsarenDirectory must
                // therefore validate the pattern and option eagerly, as Directory does, for these
                // assertions to pass.
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateFileSystemEntries(fullPath, null));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateFileSystemEntries(expectedResultFullPath, null));
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.EnumerateFileSystemEntries(fullPath, null, SearchOption.AllDirectories));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.EnumerateFileSystemEntries(expectedResultFullPath, null, SearchOption.AllDirectories));
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => AlsarenDirectory.EnumerateFileSystemEntries(fullPath, "*", (SearchOption)99));
                Assert.ThrowsException<ArgumentOutOfRangeException>(() => Directory.EnumerateFileSystemEntries(expectedResultFullPath, "*", (SearchOption)99));
                return;
            }

            // For the missing-directory case, DirectoryNotFoundException must be thrown by the
            // call itself. A sequence that fails only when first iterated would leave this
            // assertion without an exception.
            Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.EnumerateFileSystemEntries(fullPath));
            Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.EnumerateFileSystemEntries(expectedResultFullPath));
        }
    }
}
