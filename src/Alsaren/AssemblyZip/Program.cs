/*
 * Command-line entry that takes a configuration file and a libraries folder, loads the
 * configuration with LibsDir set to the folder's full path, and runs one AssemblyZipProcessor
 * Merge per enabled item, disposing each processor before moving on. When DeleteAfterEmbedd is
 * set, an item's listed libraries are deleted right after its own merge, before the next item
 * starts. The exit code is 0 when every enabled item ran without an exception and 1 for a wrong
 * argument count or any exception.
 */
using System;
using System.IO;
using System.Linq;

namespace Alsaren.AssemblyZip
{
    /// <summary>
    /// Alsaren.AssemblyZip &lt;configuration file&gt; &lt;libraries folder&gt;: packs each enabled
    /// EmbeddingConfigItem of the configuration into its archive.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Checked outside the try, so a wrong count prints the usage line rather than an
            // exception message.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: Alsaren.AssemblyZip <configuration file> <libraries folder>");
                return 1;
            }
            try
            {
                if (!File.Exists(args[0]))
                {
                    throw new FileNotFoundException("Configuration file not found: " + args[0]);
                }
                if (!Directory.Exists(args[1]))
                {
                    throw new DirectoryNotFoundException("Libraries folder not found: " + args[1]);
                }
                // A relative folder argument is made absolute against the current directory here.
                var configuration = new EmbeddingConfiguration { LibsDir = Path.GetFullPath(args[1]) };
                configuration.Load(args[0]);
                foreach (var item in configuration.EmbeddingConfigItems.Where(x => x.IsEnabled))
                {
                    using (var processor = new AssemblyZipProcessor { Config = item })
                    {
                        processor.Merge();
                    }
                    if (configuration.DeleteAfterEmbedd)
                    {
                        // The packed libraries are removed; the targets stay, they load them.
                        var packed = item.NetAssemblies.Concat(item.UnmanagedAssemblies).Concat(item.PreloadDlls).Select(x => x.Path);
                        // Except drops every path that is also a target, comparing without regard
                        // to case, and it also drops duplicates, so a library listed twice is
                        // deleted once.
                        foreach (var path in packed.Except(item.TargetAssembly, StringComparer.OrdinalIgnoreCase))
                        {
                            File.Delete(path);
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                // Only the message is printed; the stack trace and inner exceptions are not shown.
                Console.Error.WriteLine("Alsaren.AssemblyZip: " + e.Message);
                return 1;
            }
        }
    }
}
