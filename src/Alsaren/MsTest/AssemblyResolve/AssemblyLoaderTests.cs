/*
 * Builds a package from two test assemblies, then checks that the loader singleton finds
 * assemblies by name and by path. Class setup copies the DLLs into an AssemblyResolveTest folder
 * and packs them with detection off. The test assembly's config gets the package name, and only
 * then is the loader initialized. Queries go through simple names, AssemblyName objects,
 * Activator.CreateInstance and AssemblyLoaderImpl with file paths. Cleanup shuts the loader down
 * and deletes the package.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Alsaren.AssemblyZip;
using Zalrezo.MainMonitor.AssemblyResolve;

namespace Alsaren.MsTest.AssemblyResolve
{
    [TestClass]
    [TestCategory("AssemblyLoader")]
    public class AssemblyLoaderTests
    {
        [ClassInitialize]
        public static void Initialize(TestContext context)
        {
            var rootDir = Alsaren.Infrastructure.ServiceManager.RootPath;
            // Detection is off, so only the two NetAssemblies added below are packed.
            var config = new EmbeddingConfigItem
            {
                AutoDetect = false,
                DetectNativeDll = false,
                DetectNetAssembly = false,
                DetectFilter = "*.dll",
                LibsDir = rootDir,
                ZipFileName = "AssemblyLoaderUnitTest.zip"
            };

            // The test assembly itself is the target, given as a full path because the packer
            // edits configs only for files that exist; its .config receives LibsZipFileName =
            // AssemblyLoaderUnitTest.zip.
            config.TargetAssembly.Add(Path.Combine(rootDir, "Alsaren.MsTest.dll"));
            var testPath = Path.Combine(rootDir, "AssemblyResolveTest");
            var testAssemblyName = new string[]
            {
                "Assembly1ForAssemblyResolverUnitTest.dll",
                "Assembly2ForAssemblyResolverUnitTest.dll"
            };
            if (!Directory.Exists(testPath))
            {
                Directory.CreateDirectory(testPath);
            }
            // The source DLLs sit two levels above RootPath; copies are made only when absent, so
            // reruns reuse earlier copies.
            var testDllPath = Path.Combine(rootDir, @"..\..\Test\UnitTest\Alsaren.MsTest\AssemblyResolveTestDll");
            for (int i = 0; i < testAssemblyName.Length; i++)
            {
                var path = Path.Combine(testPath, testAssemblyName[i]);
                if (!File.Exists(path))
                {
                    File.Copy(Path.Combine(testDllPath, testAssemblyName[i]), path);
                }
                config.NetAssemblies.Add(new EmbeddingItem
                {
                    Path = path
                });
            }
            // Merge writes RootPath\AssemblyLoaderUnitTest.zip and the config entry before the
            // loader is initialized on the line after this block.
            using (var processor = new AssemblyZipProcessor())
            {
                processor.Config = config;
                processor.Merge();
            }
            AssemblyLoader.Instance.Initialize();
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            AssemblyLoader.Instance.Cleanup();
            // Only the final package is deleted here; the packer already removed its .tmp file,
            // and the copied DLLs stay in AssemblyResolveTest.
            File.Delete(Path.Combine(Alsaren.Infrastructure.ServiceManager.RootPath, "AssemblyLoaderUnitTest.zip"));
        }

        /// <summary>
        /// Only the exact simple name is expected to resolve; a .dll suffix, an unknown name, empty
        /// and null are expected to return null.
        /// </summary>
        [DataRow("Assembly1ForAssemblyResolverUnitTest", false)]
        [DataRow("Assembly1ForAssemblyResolverUnitTest", false)]
        [DataRow("Assembly1ForAssemblyResolverUnitTest.dll", true)]
        [DataRow("Assembly1ForAssemblyResolverUnitTest0", true)]
        [DataRow("", true)]
        [DataRow(null, true)]
        [DataTestMethod]
        public void LoadAssemblyTest(string assemblyName, bool expectedIsNull)
        {
            var assembly = AssemblyLoader.Instance.Load(assemblyName);
            if (expectedIsNull)
            {
                Assert.IsNull(assembly);
            }
            else
            {
                Assert.IsNotNull(assembly);
            }
        }

        [DynamicData(nameof(GetResolveAssemblyByAssemblyNameTestData), DynamicDataSourceType.Method)]
        [DataTestMethod]
        public void LoadAssemblyByAssemblyNameTest(AssemblyName assemblyName, bool expectedIsNull)
        {
            var assembly = AssemblyLoader.Instance.Load(assemblyName);
            if (expectedIsNull)
            {
                Assert.IsNull(assembly);
            }
            else
            {
                Assert.IsNotNull(assembly);
            }
        }

        /// <summary>
        /// Same expectations as the string rows, passed as AssemblyName objects plus a null.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<object[]> GetResolveAssemblyByAssemblyNameTestData()
        {
            yield return new object[] { new AssemblyName("Assembly1ForAssemblyResolverUnitTest"), false };
            yield return new object[] { new AssemblyName("Assembly1ForAssemblyResolverUnitTest"), false };
            yield return new object[] { new AssemblyName("Assembly1ForAssemblyResolverUnitTest.dll"), true };
            yield return new object[] { new AssemblyName("Assembly1ForAssemblyResolverUnitTest0"), true };
            yield return new object[] { null, true };
        }

        [DataRow("Assembly1ForAssemblyResolverUnitTest", "Assembly1ForAssemblyResolverUnitTest.Class1ForTest", "Hello", "Hello")]
        [DataRow("Assembly2ForAssemblyResolverUnitTest", "Assembly2ForAssemblyResolverUnitTest.Class2ForTest", "Hello", "Hello")]
        [DataTestMethod]
        public void ReflectionInvokeTest(string assemblyName, string className, string methodName, string expectedReturnValue)
        {
            // The assembly is looked up by name through the runtime; the created object is
            // unwrapped and its Hello method must return "Hello".
            object obj = Activator.CreateInstance(assemblyName, className).Unwrap();
            var method = obj.GetType().GetMethod(methodName);
            var returnValue = method.Invoke(obj, null);
            Assert.AreEqual(expectedReturnValue, returnValue.ToString());
        }

        [DynamicData(nameof(GetAssemblyLoaderImplTestData), DynamicDataSourceType.Method)]
        [DataTestMethod]
        public void AssemblyLoaderImplTest(string assemblyPath, bool expectedIsNull)
        {
            AssemblyLoaderImpl loaderImpl = new AssemblyLoaderImpl();
            var assembly = loaderImpl.Load(assemblyPath);
            if (expectedIsNull)
            {
                Assert.IsNull(assembly);
            }
            else
            {
                Assert.IsNotNull(assembly);
            }
        }
        /// <summary>
        /// Expects a hit for the test name with or without .dll, in AssemblyResolveTest or directly
        /// under RootPath, and null for an unknown file, an empty path and null.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<object[]> GetAssemblyLoaderImplTestData()
        {
            var libsDir = Path.Combine(Alsaren.Infrastructure.ServiceManager.RootPath, "AssemblyResolveTest");
            yield return new object[] { Path.Combine(libsDir, "Assembly1ForAssemblyResolverUnitTest"), false };
            yield return new object[] { Path.Combine(libsDir, "Assembly1ForAssemblyResolverUnitTest.dll"), false };
            yield return new object[] { Path.Combine(Alsaren.Infrastructure.ServiceManager.RootPath, "Assembly1ForAssemblyResolverUnitTest"), false };
            yield return new object[] { Path.Combine(Alsaren.Infrastructure.ServiceManager.RootPath, "Assembly1ForAssemblyResolverUnitTest.dll"), false };
            yield return new object[] { Path.Combine(libsDir, "Assembly1ForAssemblyResolverUnitTest0.dll"), true };
            yield return new object[] { "", true };
            yield return new object[] { null, true };
        }
    }
}
