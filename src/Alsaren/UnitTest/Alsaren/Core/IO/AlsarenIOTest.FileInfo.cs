/*
 * Checks that the Alsaren IO wrappers (AlsarenDirectory, AlsarenFileInfo, AlsarenFile) behave like
 * their System.IO counterparts by running each operation on one fixture tree under RootPath and on
 * a parallel tree under ExpectedResultRootPath, then asserting matching results or exception
 * types. Every test splits into a null row, an empty-string row and real relative paths that
 * ToAbsolutePath joins to each root. The path rows include a name with an appended "0" and a path
 * routed through "..". Each deleting or writing step runs inside TestDirectoryRestorer or
 * TestFileRestorer using scopes, opened before the change and disposed after the assertions.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    public partial class AlsarenIOTest
    {
        /// <summary>
        /// Each row runs the same delete against AlsarenDirectory and against System.IO.Directory,
        /// and the outcomes must match, whether that is an exception or a removed directory.
        /// </summary>
        [DataTestMethod]
        [DirectoryPath(@"measure\CRAN")]
        [DirectoryPath(@"measure\CRAN0")]
        [DirectoryPath(@"measure\..\measure\CRAN")]
        [DirectoryPath(@"measure\..\measure\CRAN0")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryDeleteTest(string path)
        {
            // The null row must fail the same way on both sides, for both recursive flags. The
            // Alsaren call with false is paired with the single-argument framework overload, which
            // also deletes without recursion.
            if (ReferenceEquals(path, null))
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.Delete(path, false));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.Delete(path));
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.Delete(path, true));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.Delete(path, true));
            }
            else if (path == string.Empty)
            {
                // MSTest's ThrowsException matches the exact exception type, so an
                // ArgumentNullException or another subclass thrown here would fail the test, even
                // though it derives from ArgumentException.
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.Delete(path, false));
                Assert.ThrowsException<ArgumentException>(() => Directory.Delete(path));
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.Delete(path, true));
                Assert.ThrowsException<ArgumentException>(() => Directory.Delete(path, true));
            }
            else
            {
                // Each path is resolved under two separate roots, so the Alsaren layer and the
                // framework act on parallel copies and never touch the same files.
                var fullPath = ToAbsolutePath(RootPath, path);
                var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

                // Existence is taken from the Alsaren layer alone. The framework side is then
                // asserted to agree, so both trees must hold the same fixtures or this check fails
                // before any delete is compared.
                if (!AlsarenDirectory.Exists(fullPath))
                {
                    Assert.IsFalse(Directory.Exists(expectedResultFullPath));
                    // A missing directory must raise DirectoryNotFoundException whether or not
                    // deletion is recursive, on both sides.
                    Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.Delete(fullPath, false));
                    Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.Delete(expectedResultFullPath));
                    Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.Delete(fullPath, true));
                    Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.Delete(expectedResultFullPath, true));
                    // Returning here keeps the delete branches below from running on a directory
                    // that is not there.
                    return;
                }

                // The "*" pattern with TopDirectoryOnly counts files and subdirectories directly
                // inside the directory, so any nonzero Length marks it as non-empty. For example,
                // a directory holding one file gives Length 1 and takes this branch.
                if (AlsarenDirectory.GetFileSystemEntries(fullPath, @"*", SearchOption.TopDirectoryOnly).Length != 0)
                {
                    // A non-recursive delete of a non-empty directory must fail with IOException
                    // on both sides. Nothing is removed, so no restorer is needed yet.
                    Assert.ThrowsException<IOException>(() => AlsarenDirectory.Delete(fullPath, false));
                    Assert.ThrowsException<IOException>(() => Directory.Delete(expectedResultFullPath));
                    // The two restorer scopes are nested and are disposed in reverse order once
                    // the assertions inside have run.
                    using (new TestDirectoryRestorer(fullPath))
                    using (new TestDirectoryRestorer(expectedResultFullPath))
                    {
                        // The recursive delete removes the contents and the directory together, so
                        // the directory itself must be gone afterwards.
                        AlsarenDirectory.Delete(fullPath, true);
                        Directory.Delete(expectedResultFullPath, true);
                        // Both results are checked through System.IO.Directory.Exists, so the
                        // framework, not the Alsaren layer, decides whether the Alsaren delete
                        // took effect.
                        Assert.IsFalse(Directory.Exists(fullPath));
                        Assert.IsFalse(Directory.Exists(expectedResultFullPath));
                    }

                    // Returning here keeps the empty-directory deletes below from running on a
                    // directory that has contents.
                    return;
                }

                // An empty directory is deleted twice, once without recursion and once with it,
                // each time inside its own restorer pair. If the first pair did not bring the
                // directory back, the second block would hit a missing directory and throw
                // DirectoryNotFoundException.
                using (new TestDirectoryRestorer(fullPath))
                using (new TestDirectoryRestorer(expectedResultFullPath))
                {
                    AlsarenDirectory.Delete(fullPath, false);
                    Directory.Delete(expectedResultFullPath);
                    Assert.IsFalse(Directory.Exists(fullPath));
                    Assert.IsFalse(Directory.Exists(expectedResultFullPath));
                }

                using (new TestDirectoryRestorer(fullPath))
                using (new TestDirectoryRestorer(expectedResultFullPath))
                {
                    // With recursion on, an empty directory must be removed just as it was by the
                    // non-recursive delete above.
                    AlsarenDirectory.Delete(fullPath, true);
                    Directory.Delete(expectedResultFullPath, true);
                    Assert.IsFalse(Directory.Exists(fullPath));
                    Assert.IsFalse(Directory.Exists(expectedResultFullPath));
                }
            }
        }

        /// <summary>
        /// The null and empty checks here target the constructors, so both types must reject a bad
        /// path when the info object is built, before any member is read.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"products\ProductAssemblies\G60.ini")]
        [FilePath(@"products\ProductAssemblies\G60.ini0")]
        [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoNameTest(string path)
        {
            if (ReferenceEquals(path, null))
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
            }
            else if (string.Empty == path)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
            }
            else
            {
                    var fullPath = ToAbsolutePath(RootPath, path);
                    var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
                    // Name is the last path segment and Extension starts at its last dot. For
                    // "products\..\products\ProductAssemblies\G60.ini" the Name is "G60.ini" and
                    // the Extension ".ini", and for "G60.ini0" the Extension is ".ini0".
                    var file = new AlsarenFileInfo(fullPath);
                    var expectedResultFile = new FileInfo(expectedResultFullPath);
                    Assert.AreEqual(file.Name, expectedResultFile.Name);
                    // Comparing Exists requires the two fixture trees to hold the same files. A
                    // file present under only one root fails here, even though Name and Extension
                    // match.
                    Assert.AreEqual(file.Exists, expectedResultFile.Exists);
                    Assert.AreEqual(file.Extension, expectedResultFile.Extension);
            }
        }

        [DataTestMethod]
        [FilePath(@"products\ProductAssemblies\G60.ini")]
        [FilePath(@"products\ProductAssemblies\G60.ini0")]
        [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoDirectoryTest(string path)
        {
            if (ReferenceEquals(path, null))
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
            }
            else if (string.Empty == path)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
            }
            else
            {
                // Both info objects are built from absolute paths under different roots. Only the
                // part below each root can be compared.
                var fullPath = ToAbsolutePath(RootPath, path);
                var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
                var file = new AlsarenFileInfo(fullPath);
                var expectedResultFile = new FileInfo(expectedResultFullPath);
                // When the Alsaren file reports no parent directory, the framework must also
                // report none. The name comparisons below would otherwise dereference null.
                if (ReferenceEquals(file.Directory, null))
                {
                    Assert.IsNull(expectedResultFile.Directory);
                    return;
                }

                // The absolute directory names differ by their root, so each side passes through
                // TrimRoot with its own root before comparison.
                var directory = TrimRoot(file.DirectoryName, RootPath);
                var expectedResultDirectory = TrimRoot(expectedResultFile.DirectoryName, ExpectedResultRootPath);
                Assert.AreEqual(directory, expectedResultDirectory);

                // Directory.FullName is checked as well as DirectoryName. For the ".." row the
                // full path is normalized, so both should end in products\ProductAssemblies.
                directory = TrimRoot(file.Directory.FullName, RootPath);
                expectedResultDirectory = TrimRoot(expectedResultFile.Directory.FullName, ExpectedResultRootPath);
                Assert.AreEqual(directory, expectedResultDirectory);
            }
        }

        /// <summary>
        /// The null and empty rows follow the same constructor checks as the tests above. The path
        /// rows then compare Length, which requires the file to exist.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"products\ProductAssemblies\G60.ini")]
        [FilePath(@"products\ProductAssemblies\G60.ini0")]
        [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoLengthTest(string path)
        {
            if (ReferenceEquals(path, null))
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
            }
            else if (string.Empty == path)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
            }
            else
            {
                var fullPath = ToAbsolutePath(RootPath, path);
                var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
                var file = new AlsarenFileInfo(fullPath);
                var expectedResultFile = new FileInfo(expectedResultFullPath);

                // Reading Length on a file that does not exist throws FileNotFoundException, so
                // that case is asserted on both sides instead of comparing sizes.
                if (!file.Exists)
                {
                    Assert.IsFalse(expectedResultFile.Exists);
                    // The lambda returns the property value, so reading Length is what must throw.
                    Assert.ThrowsException<FileNotFoundException>(() => file.Length);
                    Assert.ThrowsException<FileNotFoundException>(() => expectedResultFile.Length);
                    return;
                }
                
                // Length is the file size in bytes, so equal fixture files give equal values.
                Assert.AreEqual(file.Length, expectedResultFile.Length);
                
            }
        }

        [DataTestMethod]
        [FilePath(@"products\ProductAssemblies\G60.ini")]
        [FilePath(@"products\ProductAssemblies\G60.ini0")]
        [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoOpenReadTest(string path)
        {
            if (ReferenceEquals(path, null))
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
            }
            else if (string.Empty == path)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
            }
            else
            {
                // The two absolute paths point at separate copies of the same fixture, so reading
                // one does not affect the other.
                var fullPath = ToAbsolutePath(RootPath, path);
                var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
                var file = new AlsarenFileInfo(fullPath);
                var expectedResultFile = new FileInfo(expectedResultFullPath);

                // Opening a missing file must fail with FileNotFoundException on both sides before
                // any stream exists.
                if (!file.Exists)
                {
                    Assert.IsFalse(expectedResultFile.Exists);
                    Assert.ThrowsException<FileNotFoundException>(() => file.OpenRead());
                    Assert.ThrowsException<FileNotFoundException>(() => expectedResultFile.OpenRead());
                    return;
                }

                // Each stream is decoded by its own StreamReader, so the comparison is of the
                // decoded text, not of raw bytes.
                using (var fileStream = file.OpenRead())
                using (var streamReader = new StreamReader(fileStream))
                using (var expectedResultReadStream = expectedResultFile.OpenRead())
                using (var expectedResultReadStreamReader = new StreamReader(expectedResultReadStream))
                {
                    Assert.AreEqual(streamReader.ReadToEnd(), expectedResultReadStreamReader.ReadToEnd());
                }
            }
        }

        [DataTestMethod]
        [FilePath(@"products\ProductAssemblies\G60.ini")]
        [FilePath(@"products\ProductAssemblies\G60.ini0")]
        [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoOpenTest(string path)
        {
            if (ReferenceEquals(path, null))
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
            }
            else if (string.Empty == path)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
            }
            else
            {
                // As in the other tests, the info objects are built on separate paths under the
                // two roots.
                var fullPath = ToAbsolutePath(RootPath, path);
                var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
                var file = new AlsarenFileInfo(fullPath);
                var expectedResultFile = new FileInfo(expectedResultFullPath);

                if (!file.Exists)
                {
                    Assert.IsFalse(expectedResultFile.Exists);
                    // The two Open calls differ: the Alsaren call asks for ReadWrite with
                    // FileShare.None, while the framework call passes only FileMode.Open. The
                    // streams are opened on different files, so the exclusive share does not block
                    // the second open.
                    Assert.ThrowsException<FileNotFoundException>(() => file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None));
                    Assert.ThrowsException<FileNotFoundException>(() => expectedResultFile.Open(FileMode.Open));
                    return;
                }

                // The Alsaren stream is opened for ReadWrite but only read. Its exclusive
                // FileShare.None applies only to its own file, not to the framework's copy.
                using (var fileStream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                using (var streamReader = new StreamReader(fileStream))
                using (var expectedResultFileStream = expectedResultFile.Open(FileMode.Open))
                using (var expectedResultStreamReader = new StreamReader(expectedResultFileStream))
                {
                    Assert.AreEqual(streamReader.ReadToEnd(), expectedResultStreamReader.ReadToEnd());
                }
            }
        }

        [DataTestMethod]
        [FilePath(@"measure\Items.xml")]
        [FilePath(@"measure\Items0.xml")]
        [FilePath(@"measure\..\measure\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoCreateTest(string path)
        {
            if (ReferenceEquals(path, null))
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
            }
            else if (string.Empty == path)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
            }
            else
            {
                // The files are created under both roots, overwriting the fixture if present, so
                // the restorer scopes below must enclose the writes.
                var fullPath = ToAbsolutePath(RootPath, path);
                var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
                var file = new AlsarenFileInfo(fullPath);
                var expectedResultFile = new FileInfo(expectedResultFullPath);
                using (new TestFileRestorer(fullPath))
                using (new TestFileRestorer(expectedResultFullPath))
                {
                    // WriteAndFlushFile is a local function declared below; C# allows calling it
                    // before its declaration. Its using blocks close both writers before it
                    // returns, so the buffered text is on disk before ReadAllLines runs.
                    WriteAndFlushFile();
                    // CollectionAssert compares the two line arrays element by element and in
                    // order, so line count and every line's text must match.
                    CollectionAssert.AreEqual(File.ReadAllLines(fullPath), File.ReadAllLines(expectedResultFullPath));
                }

                void WriteAndFlushFile()
                {
                    // The Alsaren side is created with an explicit buffer size and
                    // FileOptions.None, while the framework side uses the parameterless Create.
                    // Only the resulting file contents are compared.
                    using (var fileStream = file.Create(0x1000, FileOptions.None))
                    using (var streamWriter = new StreamWriter(fileStream))
                    {
                        // The framework-side stream is nested inside the Alsaren one, so it is
                        // disposed first. Both are closed before WriteAndFlushFile returns.
                        using (var expectedResultFileStream = expectedResultFile.Create())
                        using (var expectedResultStreamWriter = new StreamWriter(expectedResultFileStream))
                        {
                            // The verbatim string begins with a line break, so the first line read
                            // back is empty. Several lines end in a trailing space that
                            // ReadAllLines keeps.
                            var line = @"
Test Line:
The use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. 
For example, many mock object frameworks allow the developer to check the order of and number of times that 
mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is 
being tested could therefore cause the test to fail even though all mocked object methods still obey the contract 
of the previous implementation. ";
                            // WriteLine adds a newline after the text, so both files end with one
                            // more line break than the string holds.
                            streamWriter.WriteLine(line);
                            expectedResultStreamWriter.WriteLine(line);
                        }
                    }
                }
            }
        }

        [DataTestMethod]
        [FilePath(@"measure\Items.xml")]
        [FilePath(@"measure\Items0.xml")]
        [FilePath(@"measure\..\measure\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileInfoDeleteTest(string path)
        {
            if (ReferenceEquals(path, null))
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentNullException>(() => new FileInfo(path));
            }
            else if (string.Empty == path)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileInfo(path));
                Assert.ThrowsException<ArgumentException>(() => new FileInfo(path));
            }
            else
            {
                // Each info object is built on its own root, so each delete removes only that
                // root's copy.
                var fullPath = ToAbsolutePath(RootPath, path);
                var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);
                var file = new AlsarenFileInfo(fullPath);
                var expectedResultFile = new FileInfo(expectedResultFullPath);
                if (!file.Exists)
                {
                    Assert.IsFalse(expectedResultFile.Exists);
                    // Deleting a file that does not exist does not throw on FileInfo, and the
                    // Alsaren call must also return without an exception for the test to continue.
                    file.Delete();
                    expectedResultFile.Delete();
                    // Existence is checked through the static AlsarenFile and File APIs rather
                    // than through the info objects. The info objects may hold state that was
                    // cached before the delete.
                    Assert.IsFalse(AlsarenFile.Exists(fullPath));
                    Assert.IsFalse(File.Exists(expectedResultFullPath));
                    return;
                }

                // The restorer scopes enclose the delete, so the fixture file is in scope of the
                // restorers before it is removed.
                using (new TestFileRestorer(fullPath))
                using (new TestFileRestorer(expectedResultFullPath))
                {
                    file.Delete();
                    expectedResultFile.Delete();
                    // As in the missing-file branch, existence is read through the static APIs
                    // after the delete.
                    Assert.IsFalse(AlsarenFile.Exists(fullPath));
                    Assert.IsFalse(File.Exists(expectedResultFullPath));
                }
            }
        }
    }
}
