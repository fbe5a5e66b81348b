/*
 * Checks the Alsaren IO wrappers against the matching System.Xml and System.IO calls, with one
 * data-driven test per wrapper. Each test gets a relative path from FilePath rows, which expand to
 * original, lower-case and upper-case forms, plus null and empty rows. For null, empty and missing
 * paths, the wrapper and the framework call must throw the same exception types. Otherwise the
 * wrapper reads or writes the file under RootPath and the framework reads or writes the same
 * relative file under ExpectedResultRootPath. XML is compared on the IsArrow, SwitchText and Text
 * attributes, read streams on their full text, and written files line by line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    public partial class AlsarenIOTest
    {
        protected static string Shipped = @"..\..\..\..\..\Shipped";

        /// <summary>
        /// Each FilePath row yields three cases and each DataRow one, so this method runs eleven
        /// times. The null and empty rows check argument validation without touching the disk. The
        /// file rows load the XML through AlsarenXDocument.LoadXDocument and through XDocument.Load
        /// on the expected tree, then compare every CommentItem element found at any depth.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml")]
        [FilePath(@"SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml0")]
        [FilePath(@"SpecialProduct\..\SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void LoadXDocumentTest(string path)
        {
            // MSTest's ThrowsException matches the exact exception type, so this branch fails if
            // ArgumentException or any other subtype is thrown instead of ArgumentNullException.
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenXDocument.LoadXDocument(path));
                Assert.ThrowsException<ArgumentNullException>(() => XDocument.Load(path));
                return;
            }

            // ArgumentNullException derives from ArgumentException, but the exact-type match keeps
            // this branch distinct: an empty string must produce plain ArgumentException from both
            // calls.
            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenXDocument.LoadXDocument(path));
                Assert.ThrowsException<ArgumentException>(() => XDocument.Load(path));
                return;
            }

            // The same relative path is resolved against both roots, so the two trees must mirror
            // each other in layout for every row.
            string fullPath = ToAbsolutePath(RootPath, path);

            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            // Any row whose file is absent under RootPath takes this branch. The expected tree
            // must also lack the file, and both loaders must report FileNotFoundException rather
            // than returning an empty document.
            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));

                Assert.ThrowsException<System.IO.FileNotFoundException>(() => AlsarenXDocument.LoadXDocument(fullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(() => XDocument.Load(expectedResultFullPath));
                return;
            }

            // The lower-case and upper-case rows reach here with the same relative path in a
            // different case, so this checks that the wrapper resolves such paths to a document
            // matching the framework's load of the expected file.
            XDocument doc = AlsarenXDocument.LoadXDocument(fullPath);

            XDocument expectedDoc = XDocument.Load(expectedResultFullPath);

            // Descendants searches the whole tree, so CommentItem elements nested at any depth are
            // counted, in document order.
            XElement[] commentItems = doc.Descendants("CommentItem").ToArray();

            XElement[] expectedCommentItems = expectedDoc.Descendants("CommentItem").ToArray();

            // Equal counts must hold before the pairwise loop, which indexes both arrays by the
            // same i.
            Assert.AreEqual(commentItems.Length, expectedCommentItems.Length);

            for (int i = 0; i < commentItems.Length; i++)
            {
                XElement commentItem = commentItems[i];
                XElement expectCommentItem = expectedCommentItems[i];
                AssertAttributeValue(commentItem, expectCommentItem, "IsArrow");
                AssertAttributeValue(commentItem, expectCommentItem, "SwitchText");
                AssertAttributeValue(commentItem, expectCommentItem, "Text");
            }
        }

        /// <summary>
        /// Compares one attribute in both directions: if the loaded element lacks it, the expected
        /// one must lack it too; if it has it, the expected one must have it with the identical
        /// string value. For example, IsArrow="true" against IsArrow="True" fails, because the
        /// values are compared as raw text.
        /// </summary>
        private static void AssertAttributeValue(XElement node, XElement expectedNode, string attributeName)
        {
            XAttribute attribute = node.Attribute(attributeName);
            XAttribute expectedAttribute = expectedNode.Attribute(attributeName);
            if (attribute == null)
            {
                Assert.IsNull(expectedAttribute);
                return;
            }

            Assert.IsNotNull(expectedAttribute);
            Assert.AreEqual(attribute.Value, expectedAttribute.Value);
        }

        /// <summary>
        /// Same structure as LoadXDocumentTest, but through AlsarenXDocument.LoadXElement and
        /// XElement.Load, which return the root element rather than a document.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml")]
        [FilePath(@"SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml0")]
        [FilePath(@"SpecialProduct\..\SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void LoadXElementTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenXDocument.LoadXElement(path));
                Assert.ThrowsException<ArgumentNullException>(() => XElement.Load(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenXDocument.LoadXElement(path));
                Assert.ThrowsException<ArgumentException>(() => XElement.Load(path));
                return;
            }

            string fullPath = ToAbsolutePath(RootPath, path);

            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));

                Assert.ThrowsException<System.IO.FileNotFoundException>(() => AlsarenXDocument.LoadXElement(fullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(() => XElement.Load(expectedResultFullPath));
                return;
            }

            XElement doc = AlsarenXDocument.LoadXElement(fullPath);

            XElement expectedDoc = XElement.Load(expectedResultFullPath);

            // Elements() returns only the root's direct children, of any name, so the comparison
            // covers top-level elements regardless of whether they are CommentItem.
            XElement[] trueNodes = doc.Elements().ToArray();

            XElement[] expectedNodes = expectedDoc.Elements().ToArray();

            Assert.AreEqual(trueNodes.Length, expectedNodes.Length);

            for (int i = 0; i < trueNodes.Length; i++)
            {
                XElement node = trueNodes[i];
                XElement expectedNode = expectedNodes[i];
                AssertAttributeValue(node, expectedNode, "IsArrow");
                AssertAttributeValue(node, expectedNode, "SwitchText");
                AssertAttributeValue(node, expectedNode, "Text");
            }
        }

        /// <summary>
        /// Target type for XmlSerializer in AlsarenXmlTextReaderTest. It must stay public for the
        /// serializer to use it, and its class name gives the default element name CommentItem. An
        /// attribute missing from the XML leaves IsArrow false and the strings null.
        /// </summary>
        public class CommentItem
        {
            /// <summary>
            /// XmlSerializer parses this as xs:boolean, so only "true", "false", "1" or "0" are
            /// accepted; any other value makes Deserialize throw.
            /// </summary>
            [XmlAttribute(AttributeName = "IsArrow")]
            public bool IsArrow { get; set; }

            [XmlAttribute(AttributeName = "Text")]
            public string Text { get; set; }

            [XmlAttribute(AttributeName = "SwitchText")]
            public string SwitchText { get; set; }
        }

        /// <summary>
        /// Tests AlsarenXDocument.LoadXmlDoc, which fills a caller-supplied XmlDocument instead of
        /// returning one. Both documents are created before the branches so every call shape can
        /// use them.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml")]
        [FilePath(@"SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml0")]
        [FilePath(@"SpecialProduct\..\SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void LoadXmlDocTest(string path)
        {
            XmlDocument doc = new XmlDocument();

            XmlDocument expectedDoc = new XmlDocument();

            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenXDocument.LoadXmlDoc(doc, path));
                Assert.ThrowsException<ArgumentNullException>(() => expectedDoc.Load(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => AlsarenXDocument.LoadXmlDoc(doc, path));
                Assert.ThrowsException<ArgumentException>(() => expectedDoc.Load(path));
                return;
            }

            string fullPath = ToAbsolutePath(RootPath, path);

            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));

                Assert.ThrowsException<System.IO.FileNotFoundException>(() => AlsarenXDocument.LoadXmlDoc(doc, fullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(() => expectedDoc.Load(expectedResultFullPath));
                return;
            }

            AlsarenXDocument.LoadXmlDoc(doc, fullPath);

            expectedDoc.Load(expectedResultFullPath);

            // The XPath "./CommentItem" selects only CommentItem children of the document element,
            // unlike the Descendants search in LoadXDocumentTest.
            XmlNodeList commentItems = doc.DocumentElement.SelectNodes("./CommentItem");

            XmlNodeList expectedCommentItems = expectedDoc.DocumentElement.SelectNodes("./CommentItem");

            Assert.AreEqual(commentItems.Count, expectedCommentItems.Count);

            for (int i = 0; i < commentItems.Count; i++)
            {
                // SelectNodes on an element-name path yields element nodes, so the casts to
                // XmlElement hold for these results.
                XmlElement commentItem = (XmlElement) commentItems[i];
                XmlElement expectCommentItem = (XmlElement) expectedCommentItems[i];
                AssertAttributeValue(commentItem, expectCommentItem, "IsArrow");
                AssertAttributeValue(commentItem, expectCommentItem, "SwitchText");
                AssertAttributeValue(commentItem, expectCommentItem, "Text");
            }
        }

        /// <summary>
        /// XmlElement counterpart of the helper above. The comparison runs only when the loaded
        /// element carries the attribute; if only the expected element has it, nothing is asserted
        /// for that attribute.
        /// </summary>
        private static void AssertAttributeValue(XmlElement node, XmlElement expectedNode, string attributeName)
        {
            if (node.HasAttribute(attributeName))
            {
                Assert.IsTrue(expectedNode.HasAttribute(attributeName));
                // ReSharper disable once PossibleNullReferenceException
                Assert.AreEqual(node.Attributes[attributeName].Value, expectedNode.Attributes[attributeName].Value);
            }
        }

        /// <summary>
        /// Has only two FilePath rows, so there are eight cases. The reader is passed straight to
        /// XmlSerializer, so the file is checked through full deserialization rather than node by
        /// node.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml")]
        [FilePath(@"SpecialProduct\..\SpecialProduct\Vet\Comment\Applications_English\ABDCANINE.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenXmlTextReaderTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenXmlTextReader(path));
                Assert.ThrowsException<ArgumentNullException>(() => new XmlTextReader(path));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenXmlTextReader(path));
                Assert.ThrowsException<ArgumentException>(() => new XmlTextReader(path));
                return;
            }

            string fullPath = ToAbsolutePath(RootPath, path);

            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            // Unlike the other tests, this missing-file branch only checks that the expected tree
            // matches and asserts no exception from either reader constructor.
            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));
                return;
            }

            using AlsarenXmlTextReader reader = new AlsarenXmlTextReader(fullPath);

            using XmlTextReader expectedReader = new XmlTextReader(expectedResultFullPath);

            // For List<CommentItem>, XmlSerializer expects the root element ArrayOfCommentItem
            // with CommentItem children; a file with any other root makes Deserialize throw
            // InvalidOperationException. One serializer instance serves both readers.
            XmlSerializer serializer = new XmlSerializer(typeof(List<CommentItem>));

            List<CommentItem> trueItems = (List<CommentItem>) serializer.Deserialize(reader);

            List<CommentItem> commentItems = (List<CommentItem>) serializer.Deserialize(expectedReader);

            // The using declarations above keep both readers open until the method ends, after
            // these comparisons.
            Assert.AreEqual(trueItems.Count, commentItems.Count);

            for (int i = 0; i < trueItems.Count; i++)
            {
                CommentItem trueItem = trueItems[i];

                CommentItem commentItem = commentItems[i];

                // Comparing typed properties, not raw text, means IsArrow="1" and IsArrow="true"
                // both become true and count as equal here.
                Assert.AreEqual(trueItem.IsArrow, commentItem.IsArrow);

                Assert.AreEqual(trueItem.SwitchText, commentItem.SwitchText);

                Assert.AreEqual(trueItem.Text, commentItem.Text);
            }
        }

        /// <summary>
        /// Reads an ini file as plain text. Each construction shape is checked in both the
        /// null-encoding form and the Encoding.Unicode form.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"products\ProductAssemblies\G60.ini")]
        [FilePath(@"products\ProductAssemblies\G60.ini0")]
        [FilePath(@"products\..\products\ProductAssemblies\G60.ini")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenStreamReaderTest(string path)
        {
            if (path == null)
            {
                // The wrapper with a null encoding is paired with the framework's single-argument
                // constructor, so null stands for the same default behaviour that constructor
                // uses.
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenStreamReader(path, null));
                Assert.ThrowsException<ArgumentNullException>(() => new System.IO.StreamReader(path));
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenStreamReader(path, Encoding.Unicode));
                Assert.ThrowsException<ArgumentNullException>(() => new System.IO.StreamReader(path, Encoding.Unicode));
                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenStreamReader(path, null));
                Assert.ThrowsException<ArgumentException>(() => new System.IO.StreamReader(path));
                Assert.ThrowsException<ArgumentException>(() => new AlsarenStreamReader(path, Encoding.Unicode));
                Assert.ThrowsException<ArgumentException>(() => new System.IO.StreamReader(path, Encoding.Unicode));
                return;
            }

            string fullPath = ToAbsolutePath(RootPath, path);

            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            // The missing-file branch checks all four constructors, so the wrapper must fail at
            // construction, not on the first read.
            if (!AlsarenFile.Exists(fullPath))
            {
                Assert.IsFalse(System.IO.File.Exists(expectedResultFullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(() => new AlsarenStreamReader(fullPath, null));
                Assert.ThrowsException<System.IO.FileNotFoundException>(() => new System.IO.StreamReader(expectedResultFullPath));
                Assert.ThrowsException<System.IO.FileNotFoundException>(() => new AlsarenStreamReader(fullPath, Encoding.Unicode));
                Assert.ThrowsException<System.IO.FileNotFoundException>(() => new System.IO.StreamReader(expectedResultFullPath, Encoding.Unicode));
                return;
            }

            // ReadToEnd consumes the whole file. Any difference in decoding, newline handling or
            // byte order mark treatment between the wrapper and StreamReader shows up as unequal
            // strings.
            using (AlsarenStreamReader streamReader = new AlsarenStreamReader(fullPath, null))
            {
                using (System.IO.StreamReader expectedReader = new System.IO.StreamReader(expectedResultFullPath))
                {
                    Assert.AreEqual(streamReader.ReadToEnd(), expectedReader.ReadToEnd());
                }
            }

            // Encoding.Unicode is UTF-16 little-endian. The ini text may not decode meaningfully
            // this way, but the test only needs both readers to decode it identically.
            using (AlsarenStreamReader streamReaderWithEncoding = new AlsarenStreamReader(fullPath, Encoding.Unicode))
            {
                using (System.IO.StreamReader expectedReaderWithEncoding
                       = new System.IO.StreamReader(expectedResultFullPath, Encoding.Unicode))
                {
                    Assert.AreEqual(streamReaderWithEncoding.ReadToEnd(), expectedReaderWithEncoding.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// Writes the same text through the wrapper and through FileStream in three construction
        /// shapes, then compares the two files. FileMode.Create creates or truncates, so rows
        /// naming files that do not yet exist still write.
        /// </summary>
        [DataTestMethod]
        [FilePath(@"measure\Items.xml")]
        [FilePath(@"measure\Items0.xml")]
        [FilePath(@"measure\..\measure\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void AlsarenFileStreamWriteTest(string path)
        {
            if (path == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileStream(path, FileMode.Create));

                Assert.ThrowsException<ArgumentNullException>(() => new System.IO.FileStream(path, FileMode.Create));

                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileStream(path, FileMode.Create,
                    FileAccess.Write, FileShare.None, 65536, FileOptions.None));

                // This framework call uses the overload without FileOptions, which lines up with
                // the wrapper's FileOptions.None call above.
                Assert.ThrowsException<ArgumentNullException>(() => new System.IO.FileStream(path, FileMode.Create,
                    FileAccess.Write, FileShare.None, 65536));

                Assert.ThrowsException<ArgumentNullException>(() => new AlsarenFileStream(path, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.ReadWrite, 65536, FileOptions.WriteThrough));

                Assert.ThrowsException<ArgumentNullException>(() => new System.IO.FileStream(path, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.ReadWrite, 65536, FileOptions.WriteThrough));

                return;
            }

            if (path == string.Empty)
            {
                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileStream(path, FileMode.Create));

                Assert.ThrowsException<ArgumentException>(() => new System.IO.FileStream(path, FileMode.Create));

                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileStream(path, FileMode.Create,
                    FileAccess.Write, FileShare.None, 65536, FileOptions.None));

                Assert.ThrowsException<ArgumentException>(() => new System.IO.FileStream(path, FileMode.Create,
                    FileAccess.Write, FileShare.None, 65536));

                Assert.ThrowsException<ArgumentException>(() => new AlsarenFileStream(path, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.ReadWrite, 65536, FileOptions.WriteThrough));

                Assert.ThrowsException<ArgumentException>(() => new System.IO.FileStream(path, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.ReadWrite, 65536, FileOptions.WriteThrough));

                return;
            }

            string fullPath = ToAbsolutePath(RootPath, path);

            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            // Each scenario runs inside TestFileRestorer scopes for both paths, entered before the
            // files are overwritten and left only after they have been compared.
            using (new TestFileRestorer(fullPath))
            {
                using (new TestFileRestorer(expectedResultFullPath))
                {
                    using (AlsarenFileStream stream = new AlsarenFileStream(fullPath, FileMode.Create))
                    {
                        // The StreamWriter disposes the stream it wraps, so closing the writers
                        // flushes and closes both files before the comparison below runs.
                        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(stream))
                        {
                            using (System.IO.FileStream expectedStream
                                   = new System.IO.FileStream(expectedResultFullPath, FileMode.Create))
                            {
                                using (System.IO.StreamWriter expectedStreamWriter = new System.IO.StreamWriter(expectedStream))
                                {
                                    // The leading "\r\n" makes the first line read back empty.
                                    // ReadAllLines splits on the embedded "\r\n" and on the
                                    // newline that WriteLine appends, giving 7 lines: "", "Test
                                    // Line:", and five sentence lines, each ending in a space
                                    // except none beyond them.
                                    const string line = "\r\nTest Line:\r\n" +
                                                        "The use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. \r\n" +
                                                        "For example, many mock object frameworks allow the developer to check the order of and number of times that \r\n" +
                                                        "mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is \r\n" +
                                                        "being tested could therefore cause the test to fail even though all mocked object methods still obey the contract \r\n" +
                                                        "of the previous implementation. ";
                                    streamWriter.WriteLine(line);
                                    expectedStreamWriter.WriteLine(line);
                                }
                            }
                        }
                    }

                    // This must run after all the using blocks close. Before that, unflushed
                    // writer buffers would leave the files short, and an open FileShare.None
                    // handle in the next scenario would block ReadAllLines.
                    CollectionAssert.AreEqual(
                        System.IO.File.ReadAllLines(fullPath), System.IO.File.ReadAllLines(expectedResultFullPath));
                }
            }

            // Second scenario: write-only access, no sharing and a 65536-byte buffer, with
            // FileOptions.None on the wrapper matching the framework overload that has no options.
            using (new TestFileRestorer(fullPath))
            {
                using (new TestFileRestorer(expectedResultFullPath))
                {
                    using (AlsarenFileStream stream = new AlsarenFileStream(fullPath, FileMode.Create, FileAccess.Write,
                        FileShare.None, 65536, FileOptions.None))
                    {
                        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(stream))
                        {
                            using (System.IO.FileStream expectedStream
                                   = new System.IO.FileStream(expectedResultFullPath, FileMode.Create, FileAccess.Write,
                                       FileShare.None, 65536))
                            {
                                using (System.IO.StreamWriter expectedStreamWriter = new System.IO.StreamWriter(expectedStream))
                                {
                                    const string line = "\r\nTest Line:\r\n" +
                                                        "The use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. \r\n" +
                                                        "For example, many mock object frameworks allow the developer to check the order of and number of times that \r\n" +
                                                        "mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is \r\n" +
                                                        "being tested could therefore cause the test to fail even though all mocked object methods still obey the contract \r\n" +
                                                        "of the previous implementation. ";
                                    streamWriter.WriteLine(line);
                                    expectedStreamWriter.WriteLine(line);
                                }
                            }
                        }
                    }

                    CollectionAssert.AreEqual(
                        System.IO.File.ReadAllLines(fullPath), System.IO.File.ReadAllLines(expectedResultFullPath));
                }
            }

            // Third scenario: read-write access shared for reading and writing, with WriteThrough,
            // passed identically to both constructors.
            using (new TestFileRestorer(fullPath))
            {
                using (new TestFileRestorer(expectedResultFullPath))
                {
                    using (AlsarenFileStream stream = new AlsarenFileStream(fullPath, FileMode.Create, FileAccess.ReadWrite,
                        FileShare.ReadWrite, 65536, FileOptions.WriteThrough))
                    {
                        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(stream))
                        {
                            using (System.IO.FileStream expectedStream
                                   = new System.IO.FileStream(expectedResultFullPath, FileMode.Create, FileAccess.ReadWrite,
                                       FileShare.ReadWrite, 65536, FileOptions.WriteThrough))
                            {
                                using (System.IO.StreamWriter expectedStreamWriter = new System.IO.StreamWriter(expectedStream))
                                {
                                    const string line = "\r\nTest Line:\r\n" +
                                                        "The use of mock objects can closely couple the unit tests to the implementation of the code that is being tested. \r\n" +
                                                        "For example, many mock object frameworks allow the developer to check the order of and number of times that \r\n" +
                                                        "mock object methods were invoked by the real object being tested; subsequent refactoring of the code that is \r\n" +
                                                        "being tested could therefore cause the test to fail even though all mocked object methods still obey the contract \r\n" +
                                                        "of the previous implementation. ";
                                    streamWriter.WriteLine(line);
                                    expectedStreamWriter.WriteLine(line);
                                }
                            }
                        }
                    }

                    CollectionAssert.AreEqual(
                        System.IO.File.ReadAllLines(fullPath), System.IO.File.ReadAllLines(expectedResultFullPath));
                }
            }
        }
    }

    /// <summary>
    /// Test data source for DataTestMethod. It may be applied several times to one method, and
    /// every application contributes three rows built from its own path or pair of paths.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    internal class FilePathAttribute : Attribute, ITestDataSource
    {
        /// <summary>
        /// Set only by the one-argument constructor; null when the two-argument constructor was
        /// used.
        /// </summary>
        private readonly string _path;

        private readonly string _source;

        private readonly string _dest;

        /// <summary>
        /// Records which constructor ran (1 or 2), so GetData knows whether to yield one-element or
        /// two-element rows.
        /// </summary>
        private readonly int _parameterCount;

        public FilePathAttribute(string path)
        {
            _path = path;
            _parameterCount = 1;
        }

        /// <summary>
        /// Two-path form for tests with a source and a destination parameter; each row then carries
        /// both strings, cased together.
        /// </summary>
        public FilePathAttribute(string source, string dest)
        {
            _source = source;
            _dest = dest;
            _parameterCount = 2;
        }

        /// <summary>
        /// Yields the path as given, then lower-cased, then upper-cased, using the current culture.
        /// For example, "products\ProductAssemblies\G60.ini" also yields
        /// "products\productassemblies\g60.ini" and "PRODUCTS\PRODUCTASSEMBLIES\G60.INI". A null
        /// path yields null three times.
        /// </summary>
        public IEnumerable<object[]> GetData(MethodInfo methodInfo)
        {
            if (_parameterCount == 1)
            {
                yield return new object[] {_path};
                yield return new object[] {_path == null ? null : _path.ToLower()};
                yield return new object[] {_path == null ? null : _path.ToUpper()};
            }

            // Only the constructors set _parameterCount, to 1 or 2, so exactly one of these blocks
            // runs and each attribute always yields three rows.
            if (_parameterCount == 2)
            {
                yield return new object[] {_source, _dest};
                yield return new object[] {_source == null ? null : _source.ToLower(),
                                            _dest == null ? null : _dest.ToLower()};
                yield return new object[] {_source == null ? null : _source.ToUpper(),
                                            _dest == null ? null : _dest.ToUpper()};
            }
        }

        /// <summary>
        /// Builds names like "LoadXDocumentTest (measure\Items.xml)", joining the row values with
        /// commas; string.Join writes a null value as an empty string. Returns null when no data
        /// array is passed.
        /// </summary>
        public string GetDisplayName(MethodInfo methodInfo, object[] data)
        {
            return data != null ? $"{methodInfo.Name} ({string.Join(",", data)})" : null;
        }
    }
}
