/*
 * Checks that the AlsarenFile operations behave like System.IO.File by running each call on one of
 * two identical copies of the fixture folders and comparing the results. InitializeTest resolves
 * the paths, rebuilds both copies from the etc folder, then initializes AlsarenIO with the
 * provider singleton; CleanupTest disposes that provider and deletes both copies. Every
 * data-driven test maps one relative path into both roots. It sends the Alsaren call to Root and
 * the File call to ExpectResultRoot, then asserts equal results or the same exception type. The
 * static paths and IoProvider are set once per class and are shared by all tests.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Alsaren.Infrastructure;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
  [TestClass]
  public partial class AlsarenIOTest
  {
    /// <summary>
    /// Set by InitializePath from ServiceManager.RootPath and Shipped (declared in AlsarenIOTest.XmlAndStreams.cs).
    /// </summary>
    protected static string EtcPath;
    /// <summary>
    /// Tree that every AlsarenFile call works on; it is a fresh copy of the etc fixtures, rebuilt
    /// by CreateTestDirectory.
    /// </summary>
    protected static string RootPath;
    /// <summary>
    /// Mirror of the same fixtures that only System.IO.File touches, so writes on one side can
    /// never affect the other side's result.
    /// </summary>
    protected static string ExpectedResultRootPath;
    /// <summary>
    /// Kept in a static so CleanupTest can dispose the same instance that was passed to
    /// AlsarenIO.Initialize.
    /// </summary>
    protected static IAlsarenIOProvider IoProvider;

    /// <summary>
    /// Recursively copies the files of source, then its subfolders, into dest. A missing source
    /// fails fast with ArgumentException rather than producing an empty copy.
    /// </summary>
    internal static void CopyToDirectory(string source, string dest)
    {
      if (!Directory.Exists(source))
      {
        throw new ArgumentException(string.Format("Source[{0}] does not exist", source));
      }

      if (!Directory.Exists(dest))
      {
        // The creation and last-write times of the source directory are copied only when dest is
        // created here, not when dest already exists.
        Directory.CreateDirectory(dest);
        Directory.SetLastWriteTimeUtc(dest, Directory.GetLastWriteTimeUtc(source));
        Directory.SetCreationTimeUtc(dest, Directory.GetCreationTimeUtc(source));
      }

      foreach (string file in Directory.GetFiles(source))
      {
        string destfile = Path.Combine(dest, new FileInfo(file).Name);
        // File.Copy is called without overwrite, so a file already present at the target throws;
        // callers must clear the target tree first.
        File.Copy(file, destfile);
      }

      foreach (string folder in Directory.GetDirectories(source))
      {
        string destfolder = Path.Combine(dest, new DirectoryInfo(folder).Name);
        // Recursion stops at leaf folders, because GetDirectories returns an empty array there.
        CopyToDirectory(folder, destfolder);
      }
    }

    /// <summary>
    /// Rebuilds Root and ExpectResultRoot as two identical copies of the products, SpecialProduct
    /// and measure fixtures under etc. EtcPath, RootPath and ExpectedResultRootPath must already be
    /// set by InitializePath.
    /// </summary>
    protected static void CreateTestDirectory()
    {
      try
      {
        // Clearing old output first is required, because CopyToDirectory never overwrites files
        // left by an earlier run.
        DeleteTestDirectory();

        var productInEtc = Path.Combine(EtcPath, "products");
        var specialProductInEtc = Path.Combine(EtcPath, "SpecialProduct");
        var measureInEtc = Path.Combine(EtcPath, "measure");

        //Root
        CopyToDirectory(productInEtc, Path.Combine(RootPath, "products"));
        CopyToDirectory(specialProductInEtc, Path.Combine(RootPath, "SpecialProduct"));
        CopyToDirectory(measureInEtc, Path.Combine(RootPath, "measure"));

        //Expected Result Root            
        CopyToDirectory(productInEtc, Path.Combine(ExpectedResultRootPath, "products"));
        CopyToDirectory(specialProductInEtc, Path.Combine(ExpectedResultRootPath, "SpecialProduct"));
        CopyToDirectory(measureInEtc, Path.Combine(ExpectedResultRootPath, "measure"));
      }
      catch (Exception ex)
      {
        // Any IO failure is rethrown as AssertFailedException, so class setup fails as a test
        // failure with the original exception attached.
        throw new AssertFailedException("CreateTestDirectory failed! ex:{0}", ex);
      }
    }

    /// <summary>
    /// Builds an attribute owned by doc; an attribute created from another document could not be
    /// appended to this one's elements.
    /// </summary>
    private static XmlAttribute NewAttribute(XmlDocument doc, string name, string value)
    {
      var attribute = doc.CreateAttribute(name);
      attribute.Value = value;
      return attribute;
    }

    /// <summary>
    /// Appends one ZipConfigItem with an empty RootPath, OutputFilePath
    /// "&lt;directoryName&gt;.zip", Encrypt "true" and a single DirectoryItem child. For "products"
    /// this gives OutputFilePath "products.zip" and a DirectoryItem with Name "products".
    /// </summary>
    private static void AddZipConfigItem(XmlDocument doc, XmlElement root, string directoryName)
    {
      var node = doc.CreateElement("ZipConfigItem");
      node.Attributes.Append(NewAttribute(doc, "RootPath", string.Empty));
      node.Attributes.Append(NewAttribute(doc, "OutputFilePath", string.Format("{0}.zip", directoryName)));
      node.Attributes.Append(NewAttribute(doc, "Encrypt", "true"));

      var childNode = doc.CreateElement("DirectoryItem");
      childNode.Attributes.Append(NewAttribute(doc, "Name", directoryName));
      node.AppendChild(childNode);

      root.AppendChild(node);
    }

    /// <summary>
    /// Writes an ArrayOfZipConfigItem document with two entries, products and SpecialProduct, to
    /// fullPath. It returns that same path so the caller can pass it straight on.
    /// </summary>
    protected static string CreateZipConfigFile(string fullPath)
    {
      try
      {
        var doc = new XmlDocument();
        var rootElement = doc.CreateElement("ArrayOfZipConfigItem");
        AddZipConfigItem(doc, rootElement, "products");
        AddZipConfigItem(doc, rootElement, "SpecialProduct");

        // The root element is attached after its children are built; an XmlDocument accepts a
        // single document element.
        doc.AppendChild(rootElement);

        // FileMode.Create replaces any existing file at fullPath instead of appending to it.
        using (var stream = new FileStream(fullPath, FileMode.Create))
        {
          doc.Save(stream);
        }
      }
      catch (Exception ex)
      {
        // Failures surface as AssertFailedException, in the same way as CreateTestDirectory.
        throw new AssertFailedException("CreateZipConfigFile failed! ex:{0}", ex);
      }

      return fullPath;
    }

    /// <summary>
    /// Removes both roots recursively. The Exists checks make it a no-op when nothing was created
    /// yet, as on the first run or after a clean cleanup.
    /// </summary>
    protected static void DeleteTestDirectory()
    {
      try
      {
        if (Directory.Exists(RootPath))
        {
          Directory.Delete(RootPath, true);
        }

        if (Directory.Exists(ExpectedResultRootPath))
        {
          Directory.Delete(ExpectedResultRootPath, true);
        }
      }
      catch (Exception ex)
      {
        throw new AssertFailedException("DeleteTestDirectory failed! ex:{0}", ex);
      }
    }

    /// <summary>
    /// Puts both roots under a per-test folder and shares one etc folder. With testName
    /// "AlsarenIOTest", RootPath becomes the full form of
    /// ServiceManager.RootPath\Shipped\AlsarenIOTest\Root. GetFullPath normalises the result, so
    /// later comparisons use absolute paths without relative segments.
    /// </summary>
    protected static void InitializePath(string testName)
    {
      EtcPath = Path.GetFullPath(Path.Combine(ServiceManager.RootPath, Shipped, "etc"));
      RootPath = Path.GetFullPath(Path.Combine(ServiceManager.RootPath, Shipped, testName, "Root"));
      ExpectedResultRootPath = Path.GetFullPath(Path.Combine(ServiceManager.RootPath, Shipped, testName, "ExpectResultRoot"));
    }


    /// <summary>
    /// The order matters: paths must exist before the fixtures are copied, and the fixtures are in
    /// place before AlsarenIO is initialized with the provider.
    /// </summary>
    [ClassInitialize]
    public static void InitializeTest(TestContext testContext)
    {
      InitializePath("AlsarenIOTest");
      CreateTestDirectory();

      IoProvider = AlsarenIOProvider.Instance;
      AlsarenIO.Initialize(IoProvider);
    }

    [ClassCleanup]
    public static void CleanupTest()
    {
      ((IDisposable)IoProvider).Dispose();
      // The provider is disposed before the trees are deleted.
      DeleteTestDirectory();
    }

    /// <summary>
    /// Null or empty input is returned unchanged, so the null and empty data rows reach both APIs
    /// as they are and can be checked for argument exceptions. Any other value is joined under
    /// root, for example products\ProductAssemblies\G60.ini under RootPath.
    /// </summary>
    private string ToAbsolutePath(string root, string relativePath)
    {
      if (string.IsNullOrEmpty(relativePath))
      {
        return relativePath;
      }

      return Path.Combine(root, relativePath);
    }

    /// <summary>
    /// The rows cover an existing fixture file, a name that does not exist (.ini0), and a path with
    /// a ".." segment that resolves to the same file. The null and empty rows are also run, and
    /// File.Exists returns false for both.
    /// </summary>
    [DataTestMethod]
    [FilePath(@"products\ProductAssemblies\G60.ini")]
    [FilePath(@"products\ProductAssemblies\G60.ini0")]
    [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
    [DataRow(null)]
    [DataRow("")]
    public void FileExistsTest(string path)
    {
      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      var actual = AlsarenFile.Exists(fullPath);
      var expected = File.Exists(expectedResultFullPath);

      Assert.AreEqual(actual, expected);
    }

    [DataTestMethod]
    [FilePath(@"products\ProductAssemblies\G60.ini")]
    [FilePath(@"products\ProductAssemblies\G60.ini0")]
    [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
    [DataRow(null)]
    [DataRow("")]
    public void FileOpenReadTest(string path)
    {
      // Assert.ThrowsException matches the exact type, so both APIs must throw
      // ArgumentNullException itself for null, not just some ArgumentException.
      if (path == null)
      {
        Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.OpenRead(path));
        Assert.ThrowsException<ArgumentNullException>(() => File.OpenRead(path));
        return;
      }

      // For an empty string the exact expected type is ArgumentException, which separates it from
      // the null case.
      if (path == string.Empty)
      {
        Assert.ThrowsException<ArgumentException>(() => AlsarenFile.OpenRead(path));
        Assert.ThrowsException<ArgumentException>(() => File.OpenRead(path));
        return;
      }

      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      // For the missing-file row, the expected tree must also lack the file, and both APIs must
      // throw FileNotFoundException.
      if (!AlsarenFile.Exists(fullPath))
      {
        Assert.IsFalse(File.Exists(expectedResultFullPath));
        Assert.ThrowsException<FileNotFoundException>(() => AlsarenFile.OpenRead(fullPath));
        Assert.ThrowsException<FileNotFoundException>(() => File.OpenRead(expectedResultFullPath));
        return;
      }

      // Both files are decoded as text by StreamReader and compared as whole strings, so any byte
      // difference that changes the decoded text fails the test.
      using (var actual = AlsarenFile.OpenRead(fullPath))
      {
        using (var actualReader = new StreamReader(actual))
        {
          using (var expected = File.OpenRead(expectedResultFullPath))
          {
            using (var expectedReader = new StreamReader(expected))
            {
              Assert.AreEqual(actualReader.ReadToEnd(), expectedReader.ReadToEnd());
            }
          }
        }
      }
    }

    [DataTestMethod]
    [FilePath(@"products\ProductAssemblies\G60.ini")]
    [FilePath(@"products\ProductAssemblies\G60.ini0")]
    [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
    [DataRow(null)]
    [DataRow("")]
    public void FileReadAllTextTest(string path)
    {
      // Uses the same null, empty and missing-file checks as FileOpenReadTest, here for
      // ReadAllText.
      if (path == null)
      {
        Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.ReadAllText(path));
        Assert.ThrowsException<ArgumentNullException>(() => File.ReadAllText(path));
        return;
      }

      if (path == string.Empty)
      {
        Assert.ThrowsException<ArgumentException>(() => AlsarenFile.ReadAllText(path));
        Assert.ThrowsException<ArgumentException>(() => File.ReadAllText(path));
        return;
      }

      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      if (!AlsarenFile.Exists(fullPath))
      {
        Assert.IsFalse(File.Exists(expectedResultFullPath));
        Assert.ThrowsException<FileNotFoundException>(() => AlsarenFile.ReadAllText(fullPath));
        Assert.ThrowsException<FileNotFoundException>(() => File.ReadAllText(expectedResultFullPath));
        return;
      }

      var actual = AlsarenFile.ReadAllText(fullPath);
      var expected = File.ReadAllText(expectedResultFullPath);
      // Compares the complete decoded contents of the two copies as one string each.
      Assert.AreEqual(actual, expected);
    }

    [DataTestMethod]
    [FilePath(@"products\ProductAssemblies\G60.ini")]
    [FilePath(@"products\ProductAssemblies\G60.ini0")]
    [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
    [DataRow(null)]
    [DataRow("")]
    public void FileReadAllBytesTest(string path)
    {
      // The same argument and missing-file contract is checked for ReadAllBytes.
      if (path == null)
      {
        Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.ReadAllBytes(path));
        Assert.ThrowsException<ArgumentNullException>(() => File.ReadAllBytes(path));
        return;
      }

      if (path == string.Empty)
      {
        Assert.ThrowsException<ArgumentException>(() => AlsarenFile.ReadAllBytes(path));
        Assert.ThrowsException<ArgumentException>(() => File.ReadAllBytes(path));
        return;
      }

      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      if (!AlsarenFile.Exists(fullPath))
      {
        Assert.IsFalse(File.Exists(expectedResultFullPath));
        Assert.ThrowsException<FileNotFoundException>(() => AlsarenFile.ReadAllBytes(fullPath));
        Assert.ThrowsException<FileNotFoundException>(() => File.ReadAllBytes(expectedResultFullPath));
        return;
      }

      var actual = AlsarenFile.ReadAllBytes(fullPath);
      var expected = File.ReadAllBytes(expectedResultFullPath);
      // CollectionAssert compares the arrays element by element in order, so length and every byte
      // must match.
      CollectionAssert.AreEqual(actual, expected);
    }

    [DataTestMethod]
    [FilePath(@"products\ProductAssemblies\G60.ini")]
    [FilePath(@"products\ProductAssemblies\G60.ini0")]
    [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
    [DataRow(null)]
    [DataRow("")]
    public void FileReadAllLinesTest(string path)
    {
      // The same argument and missing-file contract is checked for ReadAllLines.
      if (path == null)
      {
        Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.ReadAllLines(path));
        Assert.ThrowsException<ArgumentNullException>(() => File.ReadAllLines(path));
        return;
      }

      if (path == string.Empty)
      {
        Assert.ThrowsException<ArgumentException>(() => AlsarenFile.ReadAllLines(path));
        Assert.ThrowsException<ArgumentException>(() => File.ReadAllLines(path));
        return;
      }

      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      if (!AlsarenFile.Exists(fullPath))
      {
        Assert.IsFalse(File.Exists(expectedResultFullPath));
        Assert.ThrowsException<FileNotFoundException>(() => AlsarenFile.ReadAllLines(fullPath));
        Assert.ThrowsException<FileNotFoundException>(() => File.ReadAllLines(expectedResultFullPath));
        return;
      }

      var actual = AlsarenFile.ReadAllLines(fullPath);
      var expected = File.ReadAllLines(expectedResultFullPath);
      // Line arrays are compared in order; a difference in line splitting shows up as a different
      // count or a mismatched element.
      CollectionAssert.AreEqual(actual, expected);
    }

    /// <summary>
    /// Write tests use the measure fixtures. The Items0.xml row covers opening a file that does not
    /// exist, which OpenWrite creates.
    /// </summary>
    [DataTestMethod]
    [FilePath(@"measure\Items.xml")]
    [FilePath(@"measure\Items0.xml")]
    [FilePath(@"measure\..\measure\Items.xml")]
    [DataRow(null)]
    [DataRow("")]
    public void FileOpenWriteTest(string path)
    {
      if (path == null)
      {
        Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.OpenWrite(path));
        Assert.ThrowsException<ArgumentNullException>(() => File.OpenWrite(path));
        return;
      }

      if (path == string.Empty)
      {
        Assert.ThrowsException<ArgumentException>(() => AlsarenFile.OpenWrite(path));
        Assert.ThrowsException<ArgumentException>(() => File.OpenWrite(path));
        return;
      }

      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      // Both paths are wrapped in TestFileRestorer scopes, so what they do on dispose runs after
      // the assertion, for each side.
      using (new TestFileRestorer(fullPath))
      {
        using (new TestFileRestorer(expectedResultFullPath))
        {
          // OpenWrite does not truncate, so on an existing file the text overwrites the start and
          // leaves any longer original tail. Both sides do the same, so the comparison covers that
          // combined content.
          using (var actual = AlsarenFile.OpenWrite(fullPath))
          {
            using (var actualWriter = new StreamWriter(actual))
            {
              using (var expected = File.OpenWrite(expectedResultFullPath))
              {
                using (var expectedWriter = new StreamWriter(expected))
                {
                  string testContent = "\r\nTest Line:\r\nThe use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. \r\n"
                                       + "For example, many mock object frameworks allow the developer to check the order of and number of times that \r\n"
                                       + "mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is \r\n"
                                       + "being tested could therefore cause the test to fail even though all mocked object methods still obey the contract \r\n"
                                       + "of the previous implementation. ";
                  actualWriter.WriteLine(testContent);
                  expectedWriter.WriteLine(testContent);
                }
              }
            }
          }

          // The comparison runs only after all writers and streams are disposed, so the buffered
          // text has been flushed to both files.
          CollectionAssert.AreEqual(File.ReadAllLines(fullPath), File.ReadAllLines(expectedResultFullPath));
        }
      }
    }

    [DataTestMethod]
    [FilePath(@"measure\Items.xml")]
    [FilePath(@"measure\Items0.xml")]
    [FilePath(@"measure\..\measure\Items.xml")]
    [DataRow(null)]
    [DataRow("")]
    public void FileCreateTest(string path)
    {
      if (path == null)
      {
        // AlsarenFile.Create takes an explicit buffer size of 4096 and FileOptions.None.
        // File.Create(path) is the reference call used alongside it.
        Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.Create(path, 4096, FileOptions.None));
        Assert.ThrowsException<ArgumentNullException>(() => File.Create(path));
        return;
      }

      if (path == string.Empty)
      {
        Assert.ThrowsException<ArgumentException>(() => AlsarenFile.Create(path, 4096, FileOptions.None));
        Assert.ThrowsException<ArgumentException>(() => File.Create(path));
        return;
      }

      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      using (new TestFileRestorer(fullPath))
      {
        using (new TestFileRestorer(expectedResultFullPath))
        {
          // Create truncates or creates the file, so unlike FileOpenWriteTest nothing of the
          // original content remains before the write.
          using (var actual = AlsarenFile.Create(fullPath, 4096, FileOptions.None))
          {
            using (var actualWriter = new StreamWriter(actual))
            {
              using (var expected = File.Create(expectedResultFullPath))
              {
                using (var expectedWriter = new StreamWriter(expected))
                {
                  string testContent = "\r\nTest Line:\r\nThe use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. \r\n"
                                       + "For example, many mock object frameworks allow the developer to check the order of and number of times that \r\n"
                                       + "mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is \r\n"
                                       + "being tested could therefore cause the test to fail even though all mocked object methods still obey the contract \r\n"
                                       + "of the previous implementation. ";
                  actualWriter.WriteLine(testContent);
                  expectedWriter.WriteLine(testContent);
                }
              }
            }
          }

          // Read back only after the writers are disposed, so the flushed text is what is
          // compared.
          CollectionAssert.AreEqual(File.ReadAllLines(fullPath), File.ReadAllLines(expectedResultFullPath));
        }
      }
    }

    [DataTestMethod]
    [FilePath(@"measure\Items.xml")]
    [FilePath(@"measure\Items0.xml")]
    [FilePath(@"measure\..\measure\Items.xml")]
    [DataRow(null)]
    [DataRow("")]
    public void FileEncryptTest(string path)
    {
      if (path == null)
      {
        // Braces make the lambdas statements, because Encrypt returns void.
        Assert.ThrowsException<ArgumentNullException>(() => { AlsarenFile.Encrypt(path); });
        Assert.ThrowsException<ArgumentNullException>(() => { File.Encrypt(path); });
        return;
      }

      if (path == string.Empty)
      {
        Assert.ThrowsException<ArgumentException>(() => { AlsarenFile.Encrypt(path); });
        Assert.ThrowsException<ArgumentException>(() => { File.Encrypt(path); });
        return;
      }

      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      // For the missing-file row, both APIs must throw FileNotFoundException and the expected tree
      // must also lack the file.
      if (!AlsarenFile.Exists(fullPath))
      {
        Assert.IsFalse(File.Exists(expectedResultFullPath));
        Assert.ThrowsException<FileNotFoundException>(() => { AlsarenFile.Encrypt(fullPath); });
        Assert.ThrowsException<FileNotFoundException>(() => { File.Encrypt(expectedResultFullPath); });
        return;
      }

      using (new TestFileRestorer(fullPath))
      {
        using (new TestFileRestorer(expectedResultFullPath))
        {
          // File.Encrypt uses the Windows file system encryption; the same user can still read the
          // file normally, so ReadAllLines on both sides should return the same plaintext lines.
          AlsarenFile.Encrypt(fullPath);
          File.Encrypt(expectedResultFullPath);
          CollectionAssert.AreEqual(File.ReadAllLines(fullPath), File.ReadAllLines(expectedResultFullPath));
          // Both files are decrypted before the restorer scopes end.
          File.Decrypt(fullPath);
          File.Decrypt(expectedResultFullPath);
        }
      }
    }

    [DataTestMethod]
    [FilePath(@"measure\Items.xml")]
    [FilePath(@"measure\Items0.xml")]
    [FilePath(@"measure\..\measure\Items.xml")]
    [DataRow(null)]
    [DataRow("")]
    public void FileDeleteTest(string path)
    {
      if (path == null)
      {
        Assert.ThrowsException<ArgumentNullException>(() => { AlsarenFile.Delete(path); });
        Assert.ThrowsException<ArgumentNullException>(() => { File.Delete(path); });
        return;
      }

      if (path == string.Empty)
      {
        Assert.ThrowsException<ArgumentException>(() => { AlsarenFile.Delete(path); });
        Assert.ThrowsException<ArgumentException>(() => { File.Delete(path); });
        return;
      }

      var fullPath = ToAbsolutePath(RootPath, path);
      var expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

      // Deleting a file that does not exist must not throw on either side, and afterwards both
      // sides must still report the file as absent.
      if (!AlsarenFile.Exists(fullPath))
      {
        Assert.IsFalse(File.Exists(expectedResultFullPath));
        AlsarenFile.Delete(fullPath);
        File.Delete(expectedResultFullPath);
        Assert.IsFalse(AlsarenFile.Exists(fullPath));
        Assert.IsFalse(File.Exists(expectedResultFullPath));
        return;
      }

      // The delete runs inside restorer scopes, and afterwards both Exists calls must return
      // false.
      using (new TestFileRestorer(fullPath))
      {
        using (new TestFileRestorer(expectedResultFullPath))
        {
          AlsarenFile.Delete(fullPath);
          File.Delete(expectedResultFullPath);

          Assert.IsFalse(AlsarenFile.Exists(fullPath));
          Assert.IsFalse(File.Exists(expectedResultFullPath));
        }
      }
    }
  }
}
