using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Alsaren.Core.IO;
using Alsaren.Infrastructure;
using Zalrezo.MainMonitor.Zip;
using Zalrezo.MainMonitor.Zip.DotNetZipLib;

namespace Zalrezo.MainMonitor.AssemblyResolve
{
    /// <summary>
    /// Serves the assemblies that Alsaren.AssemblyZip packed into the archive named by the
    /// LibsZipFileName app setting, found beside the program.
    /// </summary>
    public sealed class AssemblyLoader
    {
        private const string ConfigResourceName = "embeddconfig.xml";

        public static AssemblyLoader Instance { get; } = new AssemblyLoader();

        private readonly object _mutex = new object();
        private readonly Dictionary<string, Assembly> _assemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        private readonly AssemblyLoaderImpl _impl = new AssemblyLoaderImpl();
        private AlsarenZipDotNetZipLib _provider;
        private EmbeddConfig _config;

        private AssemblyLoader()
        {
        }

        /// <summary>
        /// Maps the archive onto the program's folder in the file layer, writes its unmanaged and
        /// preload DLLs beside the program unless an identical file is there, and hooks
        /// AssemblyResolve. Without the setting or the archive nothing is done.
        /// </summary>
        public void Initialize()
        {
            lock (_mutex)
            {
                if (_provider != null)
                {
                    return;
                }
                // Read from the file itself: the packer may have written it after the program
                // started.
                var configFile = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                var setting = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None).AppSettings.Settings["LibsZipFileName"];
                var zipFileName = setting?.Value ?? string.Empty;
                var zipPath = Path.Combine(ServiceManager.RootPath, zipFileName);
                if (zipFileName.Length == 0 || !File.Exists(zipPath))
                {
                    return;
                }
                var zipReader = new AlsarenZipReader(new AlsarenCryptor().Decrypt(new FileStream(zipPath, FileMode.Open, FileAccess.Read, FileShare.Read)));
                _config = new EmbeddConfig();
                using (var stream = zipReader.GetFileStream(ConfigResourceName))
                {
                    _config.Load(stream);
                }
                _provider = new AlsarenZipDotNetZipLib();
                _provider.AddAssemblyZipMap(ServiceManager.RootPath, zipReader);
                AlsarenIO.Initialize(_provider);
                foreach (var item in _config.UnmanagedAssemblies.Concat(_config.PreloadDlls))
                {
                    var path = Path.Combine(ServiceManager.RootPath, item.ResourceName);
                    if (!File.Exists(path) || Util.CalculateChecksum(path) != item.Checksum)
                    {
                        using (var source = zipReader.GetFileStream(item.ResourceName))
                        using (var target = File.Create(path))
                        {
                            source.CopyTo(target);
                        }
                    }
                }
                AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            }
        }

        /// <summary>
        /// Unhooks AssemblyResolve, gives the file layer back to the disk and releases the archive.
        /// </summary>
        public void Cleanup()
        {
            lock (_mutex)
            {
                if (_provider == null)
                {
                    return;
                }
                AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
                AlsarenIO.Initialize(AlsarenIOProvider.Instance);
                _provider.Dispose();
                _provider = null;
                _config = null;
                _assemblies.Clear();
            }
        }

        /// <summary>
        /// The packed .NET assembly whose manifest Name is name; null when none is.
        /// </summary>
        public Assembly Load(string name) => Load(name, null);

        /// <summary>
        /// A satellite assembly is looked up under its culture-prefixed resource name first.
        /// </summary>
        public Assembly Load(AssemblyName name) => name == null ? null : Load(name.Name, name.CultureName);

        private Assembly Load(string name, string cultureName)
        {
            lock (_mutex)
            {
                if (string.IsNullOrEmpty(name) || _config == null)
                {
                    return null;
                }
                var candidates = _config.NetAssemblies.Where(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
                var item = candidates.FirstOrDefault(x => !string.IsNullOrEmpty(cultureName) && x.ResourceName.StartsWith(cultureName + ".", StringComparison.OrdinalIgnoreCase))
                           ?? candidates.FirstOrDefault();
                if (item == null)
                {
                    return null;
                }
                if (!_assemblies.TryGetValue(item.ResourceName, out var assembly))
                {
                    assembly = _impl.Load(Path.Combine(ServiceManager.RootPath, item.ResourceName));
                    _assemblies.Add(item.ResourceName, assembly);
                }
                return assembly;
            }
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) => Load(new AssemblyName(args.Name));
    }
}
