/*
 * Tests the assembly-packing tool against a fresh temp folder that each test gets from Initialize
 * and that Cleanup deletes recursively. The end-to-end test builds an embedding config and runs
 * Program.Main on it. It then expects the matched DLLs to be deleted, the target's config to gain
 * a LibsZipFileName setting, and an encrypted zip holding the DLLs plus a manifest. Smaller tests
 * cover how EmbeddingConfiguration.Load splits targets, the exit code for bad arguments, and how
 * PEHelper classifies files.
 */
using System;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Alsaren.AssemblyZip;
using Alsaren.Infrastructure;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Zalrezo.MainMonitor.Zip;

namespace Alsaren.MsTest.AssemblyZip
{
    [TestClass, TestCategory("AssemblyZip")]
    public class AssemblyZipProgramTests
    {
        /// <summary>
        /// Source of the test assemblies, two levels above ServiceManager.RootPath; tests only read
        /// from it and copy files out.
        /// </summary>
        private static readonly string TestDllPath = Path.Combine(ServiceManager.RootPath, "..", "..", "Test", "UnitTest", "Alsaren.MsTest", "AssemblyResolveTestDll");
        private string _dir;

        [TestInitialize]
        public void Initialize()
        {
            // A random name per test keeps files from an earlier or concurrent run out of the
            // folder.
            _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(_dir);
        }

        [TestCleanup]
        public void Cleanup()
        {
            Directory.Delete(_dir, true);
        }

        [TestMethod]
        public void MainPacksDetectedAssembliesTest()
        {
            foreach (var name in new[] { "Assembly1ForAssemblyResolverUnitTest.dll", "Assembly2ForAssemblyResolverUnitTest.dll" })
            {
                File.Copy(Path.Combine(TestDllPath, name), Path.Combine(_dir, name));
            }
            // A copy of a managed DLL gives the target a real PE image, and the .exe extension
            // keeps it out of the *.dll detect filter.
            File.Copy(Path.Combine(TestDllPath, "Assembly1ForAssemblyResolverUnitTest.dll"), Path.Combine(_dir, "App.exe"));
            var config = Path.Combine(_dir, "embedding.xml");
            // AutoDetect with DetectFilter *.dll picks up both copied DLLs, and
            // DeleteAfterEmbedd="true" is why no .dll may remain afterwards.
            File.WriteAllText(config, "<Embedding DeleteAfterEmbedd=\"true\"><EmbeddingConfigItem ZipFileName=\"Libs.zip\" AutoDetect=\"true\" DetectFilter=\"*.dll\">" +
                "<TargetAssembly>App.exe</TargetAssembly></EmbeddingConfigItem></Embedding>");

            // Arguments are the config path, then the working folder; 0 is the expected success
            // code.
            Assert.AreEqual(0, Program.Main(new[] { config, _dir }));

            Assert.IsFalse(Directory.GetFiles(_dir, "*.dll").Any());
            var settings = ConfigurationManager.OpenExeConfiguration(Path.Combine(_dir, "App.exe")).AppSettings.Settings;
            Assert.AreEqual("Libs.zip", settings["LibsZipFileName"].Value);
            // The archive is written encrypted, so it must pass through AlsarenCryptor.Decrypt
            // before ZipArchive can read it.
            using (var archive = new ZipArchive(new AlsarenCryptor().Decrypt(File.OpenRead(Path.Combine(_dir, "Libs.zip")))))
            {
                CollectionAssert.AreEquivalent(
                    new[] { "Assembly1ForAssemblyResolverUnitTest.dll", "Assembly2ForAssemblyResolverUnitTest.dll", "embeddconfig.xml" },
                    archive.Entries.Select(x => x.FullName).ToArray());
                var manifest = XDocument.Load(archive.GetEntry("embeddconfig.xml").Open());
                // Manifest items under DotNet carry assembly names without the .dll extension.
                CollectionAssert.AreEquivalent(
                    new[] { "Assembly1ForAssemblyResolverUnitTest", "Assembly2ForAssemblyResolverUnitTest" },
                    manifest.Root.Element("DotNet").Elements("Item").Select(x => x.Attribute("Name").Value).ToArray());
            }
        }

        [TestMethod]
        public void LoadTakesRootLibsDirAndTargetsPerLineTest()
        {
            // Load is only checked for the paths it builds, so empty target files are enough.
            File.WriteAllText(Path.Combine(_dir, "App.exe"), "");
            File.WriteAllText(Path.Combine(_dir, "Tool.exe"), "");
            var config = Path.Combine(_dir, "embedding.xml");
            // Targets are one per line with tab indentation; the test expects each trimmed and
            // joined to LibsDir, in order.
            File.WriteAllText(config, "<Embedding LibsDir=\"" + _dir + "\"><EmbeddingConfigItem>" +
                "<TargetAssembly>\n\tApp.exe\n\tTool.exe\n</TargetAssembly></EmbeddingConfigItem></Embedding>");
            var configuration = new EmbeddingConfiguration();

            configuration.Load(config);

            CollectionAssert.AreEqual(new[] { Path.Combine(_dir, "App.exe"), Path.Combine(_dir, "Tool.exe") }, configuration.EmbeddingConfigItems[0].TargetAssembly);
        }

        [TestMethod]
        public void MainRejectsBadArgumentsTest()
        {
            Assert.AreEqual(1, Program.Main(new string[0]));
            // A config path that does not exist must also yield exit code 1.
            Assert.AreEqual(1, Program.Main(new[] { Path.Combine(_dir, "missing.xml"), _dir }));
        }

        [TestMethod]
        public void GetPEFileTypeTest()
        {
            var dotNet = Path.Combine(TestDllPath, "Assembly1ForAssemblyResolverUnitTest.dll");
            // The same file with its CLR runtime header entry (data directory 14) emptied is a
            // native DLL.
            var bytes = File.ReadAllBytes(dotNet);
            // In the PE format the offset of the PE header sits at 0x3C; adding 24 skips the
            // 4-byte signature and 20-byte COFF header to reach the optional header.
            var optionalHeader = BitConverter.ToInt32(bytes, 0x3C) + 24;
            // Magic 0x20b marks PE32+, whose data directories begin 112 bytes into the optional
            // header; otherwise they begin at 96.
            var directories = optionalHeader + (BitConverter.ToInt16(bytes, optionalHeader) == 0x20b ? 112 : 96);
            // Each data directory entry is 8 bytes (RVA and size), so clearing 8 bytes empties
            // entry 14.
            Array.Clear(bytes, directories + 14 * 8, 8);
            var native = Path.Combine(_dir, "Native.dll");
            File.WriteAllBytes(native, bytes);
            var text = Path.Combine(_dir, "Text.dll");
            File.WriteAllText(text, "not a PE file");
            var mz = Path.Combine(_dir, "Mz.dll");
            // Starts with MZ but is too short for a PE header, and must still classify as Unknown.
            File.WriteAllText(mz, "MZ" + new string('a', 100));

            Assert.AreEqual(PEHelper.PEFileTypeEnum.DotNet, PEHelper.GetPEFileType(dotNet));
            Assert.AreEqual(PEHelper.PEFileTypeEnum.Native, PEHelper.GetPEFileType(native));
            Assert.AreEqual(PEHelper.PEFileTypeEnum.Unknown, PEHelper.GetPEFileType(text));
            Assert.AreEqual(PEHelper.PEFileTypeEnum.Unknown, PEHelper.GetPEFileType(mz));
        }
    }
}
