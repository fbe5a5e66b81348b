/*
 * Checks that AlsarenDirectoryInfo and AlsarenFileStream behave like DirectoryInfo and FileStream
 * from System.IO. They must throw the same exception types for null, empty and missing paths,
 * leave the same timestamps after a set, and read the same timestamps and file text. Each
 * data-driven test gets a relative path from a DirectoryPath or FilePath attribute, plus DataRow
 * cases for null and an empty string. Setter and stream tests resolve that path under RootPath for
 * the Alsaren type and under ExpectedResultRootPath for the System.IO type, so the two trees must
 * mirror each other. Getter tests point both types at the same directory.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    public partial class AlsarenIOTest
    {
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoSetCreationTimeUtcTest(string path)
        {
            // Taken once so that both the Alsaren object and the reference object get the exact
            // same value. Their results can then be compared for equality.
            var expectedTime = DateTime.Now;
            // A null path must fail in both constructors before any path arithmetic, so the test
            // returns here and ToAbsolutePath never sees null.
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => { return new AlsarenDirectoryInfo(path); });
                Assert.ThrowsException<ArgumentNullException>(() => { return new DirectoryInfo(path); });

                return;
            }

            // ArgumentNullException derives from ArgumentException, but MSTest's ThrowsException
            // demands the exact type. An empty path therefore has to raise plain
            // ArgumentException, not the null variant.
            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => { return new AlsarenDirectoryInfo(path); });

                Assert.ThrowsException<ArgumentException>(() => { return new DirectoryInfo(path); });

                return;
            }

            // The same relative path is joined to two roots. The wrapper then writes into one tree
            // and DirectoryInfo into another, so neither write can mask the other.
            var fullPath = ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            // Neither constructor needs the directory to exist. A missing directory only shows up
            // later, when a time is set.
            var target = new AlsarenDirectoryInfo(fullPath);
            var expectedResult = new DirectoryInfo(expectedResultFullPath);

            // Existence is judged through AlsarenDirectory on the target tree. The next assertion
            // requires the reference tree to agree, so a tree that lacks a directory the other has
            // fails here and not at a later comparison.
            if (!AlsarenDirectory.Exists(fullPath))
            {
                Assert.IsFalse(Directory.Exists(expectedResultFullPath));

                // The lambda returns the assignment so it matches the Func overload of
                // ThrowsException. The returned value is ignored; only the exception type matters.
                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return target.CreationTimeUtc = expectedTime;
                    });

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return expectedResult.CreationTimeUtc = expectedTime;
                    });

                // The local-time setter is checked separately from the UTC one, since each must
                // report a missing directory with the same exception type.
                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return target.CreationTime = expectedTime;
                    });

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return expectedResult.CreationTime = expectedTime;
                    });

                return;
            }

            // Each property is set inside its own pair of TestDirectoryRestorer scopes, one per
            // tree. They are disposed in reverse order when the block ends, before the next scope
            // opens.
            using (var removeTarget = new TestDirectoryRestorer(fullPath))
            using (var removeExpectedResult = new TestDirectoryRestorer(expectedResultFullPath))
            {
                target.CreationTimeUtc = expectedTime;
                expectedResult.CreationTimeUtc = expectedTime;

                // The times are read back through the static Directory methods rather than the
                // Info objects. FileSystemInfo caches attributes once loaded, so re-reading from
                // the file system shows what was actually stored.
                Assert.AreEqual(
                    Directory.GetCreationTimeUtc(fullPath),
                    Directory.GetCreationTimeUtc(expectedResultFullPath));
            }

            // The local-time setter gets a fresh pair of restorers. Its result is then not
            // measured on top of the UTC write made in the block above.
            using (var removeTarget = new TestDirectoryRestorer(fullPath))
            using (var removeExpectedResult = new TestDirectoryRestorer(expectedResultFullPath))
            {
                target.CreationTime = expectedTime;
                expectedResult.CreationTime = expectedTime;

                Assert.AreEqual(
                    Directory.GetCreationTime(fullPath),
                    Directory.GetCreationTime(expectedResultFullPath));
            }
        }

        /// <summary>
        /// Same structure as the creation-time test, applied to the last-write time.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoSetLastWriteTimeUtcTest(string path)
        {
            // One shared value again, so the wrapper and DirectoryInfo receive identical input.
            var expectedTime = DateTime.Now;
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => { return new AlsarenDirectoryInfo(path); });
                Assert.ThrowsException<ArgumentNullException>(() => { return new DirectoryInfo(path); });

                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => { return new AlsarenDirectoryInfo(path); });
                Assert.ThrowsException<ArgumentException>(() => { return new DirectoryInfo(path); });

                return;
            }

            var fullPath = ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            var target = new AlsarenDirectoryInfo(fullPath);
            var expectedResult = new DirectoryInfo(expectedResultFullPath);

            // Missing directories take this branch. Both trees must agree that the directory is
            // absent, and every setter must raise DirectoryNotFoundException.
            if (!AlsarenDirectory.Exists(fullPath))
            {
                Assert.IsFalse(Directory.Exists(expectedResultFullPath));

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return target.LastWriteTimeUtc = expectedTime;
                    });

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return expectedResult.LastWriteTimeUtc = expectedTime;
                    });

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return target.LastWriteTime = expectedTime;
                    });

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return expectedResult.LastWriteTime = expectedTime;
                    });

                return;
            }

            // Restorers wrap the UTC write; the comparison then uses Directory.GetLastWriteTimeUtc
            // on both full paths.
            using (var removeTarget = new TestDirectoryRestorer(fullPath))
            using (var removeExpectedResult = new TestDirectoryRestorer(expectedResultFullPath))
            {
                target.LastWriteTimeUtc = expectedTime;
                expectedResult.LastWriteTimeUtc = expectedTime;

                Assert.AreEqual(
                    Directory.GetLastWriteTimeUtc(fullPath),
                    Directory.GetLastWriteTimeUtc(expectedResultFullPath));
            }

            // Local-time write, compared through Directory.GetLastWriteTime so the readback is not
            // served from either object's cache.
            using (var removeTarget = new TestDirectoryRestorer(fullPath))
            using (var removeExpectedResult = new TestDirectoryRestorer(expectedResultFullPath))
            {
                target.LastWriteTime = expectedTime;
                expectedResult.LastWriteTime = expectedTime;

                Assert.AreEqual(
                    Directory.GetLastWriteTime(fullPath),
                    Directory.GetLastWriteTime(expectedResultFullPath));
            }
        }
        /// <summary>
        /// Same structure again, for the last-access time.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoSetLastAccessTimeUtcTest(string path)
        {
            var expectedTime = DateTime.Now;
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => { return new AlsarenDirectoryInfo(path); });
                Assert.ThrowsException<ArgumentNullException>(() => { return new DirectoryInfo(path); });

                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => { return new AlsarenDirectoryInfo(path); });
                Assert.ThrowsException<ArgumentException>(() => { return new DirectoryInfo(path); });

                return;
            }

            var fullPath = ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            var target = new AlsarenDirectoryInfo(fullPath);
            var expectedResult = new DirectoryInfo(expectedResultFullPath);

            // Absence is checked through AlsarenDirectory for the target tree and through
            // Directory for the reference tree.
            if (!AlsarenDirectory.Exists(fullPath))
            {
                Assert.IsFalse(Directory.Exists(expectedResultFullPath));

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return target.LastAccessTimeUtc = expectedTime;
                    });

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return expectedResult.LastAccessTimeUtc = expectedTime;
                    });

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return target.LastAccessTime = expectedTime;
                    });

                Assert.ThrowsException<DirectoryNotFoundException>(
                    () =>
                    {
                        return expectedResult.LastAccessTime = expectedTime;
                    });

                return;
            }

            // The UTC setter runs first in its own restorer scope, then the local setter in a
            // second scope.
            using (var removeTarget = new TestDirectoryRestorer(fullPath))
            using (var removeExpectedResult = new TestDirectoryRestorer(expectedResultFullPath))
            {
                target.LastAccessTimeUtc = expectedTime;
                expectedResult.LastAccessTimeUtc = expectedTime;

                // Equality requires both trees to hold the same last-access time after the write,
                // read back through the static Directory API.
                Assert.AreEqual(
                    Directory.GetLastAccessTimeUtc(fullPath),
                    Directory.GetLastAccessTimeUtc(expectedResultFullPath));
            }

            using (var removeTarget = new TestDirectoryRestorer(fullPath))
            using (var removeExpectedResult = new TestDirectoryRestorer(expectedResultFullPath))
            {
                target.LastAccessTime = expectedTime;
                expectedResult.LastAccessTime = expectedTime;

                Assert.AreEqual(
                    Directory.GetLastAccessTime(fullPath),
                    Directory.GetLastAccessTime(expectedResultFullPath));
            }
        }

        /// <summary>
        /// Getter tests build both objects on the same full path under RootPath, so no reference
        /// tree is involved. There is no existence branch: for a missing directory the assertions
        /// compare whatever each type returns for a nonexistent entry.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoGetCreationTimeUtcTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => { return new AlsarenDirectoryInfo(path); });
                Assert.ThrowsException<ArgumentNullException>(() => { return new DirectoryInfo(path); });

                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => { return new AlsarenDirectoryInfo(path); });

                Assert.ThrowsException<ArgumentException>(() => { return new DirectoryInfo(path); });

                return;
            }

            // Only one absolute path is needed here, because the wrapper is read side by side with
            // DirectoryInfo on the same directory.
            var fullPath = ToAbsolutePath(RootPath, path);

            var target = new AlsarenDirectoryInfo(fullPath);
            var expectedResult = new DirectoryInfo(fullPath);

            // UTC and local readings are compared separately, so a conversion applied by only one
            // type would fail the second assertion.
            Assert.AreEqual(target.CreationTimeUtc, expectedResult.CreationTimeUtc);
            Assert.AreEqual(target.CreationTime, expectedResult.CreationTime);
        }

        /// <summary>
        /// Same pattern for the last-write time.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoGetLastWriteTimeUtcTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => { return new AlsarenDirectoryInfo(path); });
                Assert.ThrowsException<ArgumentNullException>(() => { return new DirectoryInfo(path); });

                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => { return new AlsarenDirectoryInfo(path); });

                Assert.ThrowsException<ArgumentException>(() => { return new DirectoryInfo(path); });

                return;
            }

            // Both objects read the one directory under RootPath.
            var fullPath = ToAbsolutePath(RootPath, path);

            var target = new AlsarenDirectoryInfo(fullPath);
            var expectedResult = new DirectoryInfo(fullPath);

            Assert.AreEqual(target.LastWriteTimeUtc, expectedResult.LastWriteTimeUtc);
            Assert.AreEqual(target.LastWriteTime, expectedResult.LastWriteTime);
        }
        /// <summary>
        /// Same pattern for the last-access time.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenDirectoryInfoGetLastAccessTimeUtcTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => { return new AlsarenDirectoryInfo(path); });
                Assert.ThrowsException<ArgumentNullException>(() => { return new DirectoryInfo(path); });

                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => { return new AlsarenDirectoryInfo(path); });

                Assert.ThrowsException<ArgumentException>(() => { return new DirectoryInfo(path); });

                return;
            }

            // The target and the reference again share one path, so any difference comes from how
            // each type reads the time.
            var fullPath = ToAbsolutePath(RootPath, path);

            var target = new AlsarenDirectoryInfo(fullPath);
            var expectedResult = new DirectoryInfo(fullPath);

            Assert.AreEqual(target.LastAccessTimeUtc, expectedResult.LastAccessTimeUtc);
            Assert.AreEqual(target.LastAccessTime, expectedResult.LastAccessTime);
        }

        /// <summary>
        /// Checks AlsarenFileStream against FileStream for two constructor forms, the two-argument
        /// one and the one that takes access, share, buffer size and options.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"products\ProductAssemblies\G60.ini")]
        [FilePath(@"products\ProductAssemblies\G60.ini0")]
        [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileStreamTest(string path)
        {
            if (path == null)
            {
                // Both constructor forms of both types must reject null with
                // ArgumentNullException.
                Assert.ThrowsException<ArgumentNullException>(() => { return new AlsarenFileStream(path, FileMode.Open); });

                Assert.ThrowsException<ArgumentNullException>(() => { return new FileStream(path, FileMode.Open); });

                // The wrapper is given 4096 and FileOptions.None explicitly. These are the values
                // FileStream's four-argument constructor uses by default, so the two calls are
                // equivalent.
                Assert.ThrowsException<ArgumentNullException>(() => { return new AlsarenFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.None); });

                Assert.ThrowsException<ArgumentNullException>(() => { return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read); });

                return;
            }

            if (path == string.Empty)
            {
                // An empty path must raise ArgumentException itself, in both overloads and in both
                // types.
                Assert.ThrowsException<ArgumentException>(() => { return new AlsarenFileStream(path, FileMode.Open); });

                Assert.ThrowsException<ArgumentException>(() => { return new FileStream(path, FileMode.Open); });

                Assert.ThrowsException<ArgumentException>(() => { return new AlsarenFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.None); });

                Assert.ThrowsException<ArgumentException>(() => { return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read); });

                return;
            }

            // The file is resolved under both roots, so the wrapper reads the target tree and
            // FileStream reads the reference tree.
            var fullPath = ToAbsolutePath(RootPath, path);
            var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            // Existence is judged through AlsarenFile. The reference tree must agree, and opening
            // with FileMode.Open must then raise FileNotFoundException in every form.
            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(File.Exists(expectedResultFullPath));

                // FileMode.Open does not create a file, so a missing file has to surface as
                // FileNotFoundException rather than producing an empty stream.
                Assert.ThrowsException<FileNotFoundException>(
                    () =>
                    {
                        return new AlsarenFileStream(fullPath, FileMode.Open);
                    });

                Assert.ThrowsException<FileNotFoundException>(
                    () =>
                    {
                        return new FileStream(expectedResultFullPath, FileMode.Open);
                    });

                Assert.ThrowsException<FileNotFoundException>(
                    () =>
                    {
                        return new AlsarenFileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.None);
                    });

                Assert.ThrowsException<FileNotFoundException>(
                    () =>
                    {
                        return new FileStream(expectedResultFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    });

                return;
            }

            // Each stream is wrapped in a StreamReader and read to the end. The whole decoded text
            // must match, so the files in the two trees must have identical content.
            using (var target = new AlsarenFileStream(fullPath, FileMode.Open))
            using (var sr = new StreamReader(target))
            using (var expectedResult = new FileStream(expectedResultFullPath, FileMode.Open))
            using (var sr2 = new StreamReader(expectedResult))
            {
                Assert.AreEqual(sr.ReadToEnd(), sr2.ReadToEnd());
            }

            // The second constructor form opens read-only with FileShare.Read on both sides. The
            // earlier using block has already disposed its streams and released their handles.
            using (var target = new AlsarenFileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.None))
            using (var sr = new StreamReader(target))
            using (var expectedResult = new FileStream(expectedResultFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var sr2 = new StreamReader(expectedResult))
            {
                // A separate read through the second constructor form gives the same content
                // check, so a difference in either overload is caught on its own.
                Assert.AreEqual(sr.ReadToEnd(), sr2.ReadToEnd());
            }
        }
    }
}
