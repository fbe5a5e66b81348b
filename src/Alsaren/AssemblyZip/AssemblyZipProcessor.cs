/*
 * Packs the libraries listed in an EmbeddingConfigItem into one archive and records what was
 * packed. Merge runs a fixed sequence. Detection and exclusions fill the config's lists, and a
 * writer opens on a temporary file. Each target assembly's .config gets the archive name. Every
 * listed file is added, with its checksum stored in an EmbeddedConfig that is then added as
 * embeddconfig.xml. Finally the temporary archive is passed through the cryptor into the real
 * file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Zalrezo.MainMonitor.Zip;
using Zalrezo.MainMonitor.Zip.DotNetZipLib;

namespace Alsaren.AssemblyZip
{
    public class AssemblyZipProcessor : IDisposable
    {
        private EmbeddingConfigItem _embeddingConfig;
        /// <summary>
        /// Created by InitZipWriter and disposed in WriteToFile; it stays null until Merge reaches
        /// initialization, which is why Dispose checks for null.
        /// </summary>
        private AlsarenZipWriter _zipWriter;
        /// <summary>
        /// Manifest filled by the Zip overloads while packing; ZipConfig serializes it into the
        /// archive, so it must be complete before that step.
        /// </summary>
        private EmbeddedConfig _embeddedConfig;
        private readonly IAlsarenCryptor _cryptor;

        public EmbeddingConfigItem Config
        {
            get { return _embeddingConfig; }
            set { _embeddingConfig = value; }
        }

        public AssemblyZipProcessor()
        {
            _embeddedConfig = new EmbeddedConfig();
            _cryptor = new AlsarenCryptor();
        }

        /// <summary>
        /// Maps each archive entry name to its checksum across all three lists, so an entry name is
        /// written only once even when several source files map to it.
        /// </summary>
        private Dictionary<string, string> _embeddCache = new Dictionary<string, string>();

        /// <summary>
        /// Each step reads state left by the one before. Analysis fills the lists that ZipResource
        /// packs, the writer must exist before entries are added, and the manifest is complete only
        /// after ZipResource. WriteToFile disposes the writer, so nothing can be added after it.
        /// </summary>
        public void Merge()
        {
            if (_embeddingConfig == null)
            {
                throw new Exception("you need set Config first");
            }
            //判断是否需要内部分析
            InnerAnalyze(_embeddingConfig);
            //初始化
            InitZipWriter();
            //添加或更新app.config数据
            AddZipFileNameToAppSettings();
            //压缩资源
            ZipResource();
            //压缩文件
            ZipConfig();
            //写入文件，并释放资源
            WriteToFile();
        }

        #region 初始化操作
        private void InitZipWriter()
        {
            // For LibsDir C:\app and ZipFileName AlsarenMain.zip the archive is first written to
            // C:\app\AlsarenMain.zip.tmp, the same path WriteToFile reads back.
            string path = Path.Combine(_embeddingConfig.LibsDir, _embeddingConfig.ZipFileName) + ".tmp";
            _zipWriter = new AlsarenZipWriter(path, AlsarenZipCompressionLevel.Best);
        }

        private void AddZipFileNameToAppSettings()
        {
            string zipFileName = _embeddingConfig.ZipFileName;
            foreach (string item in _embeddingConfig.TargetAssembly)
            {
                if (File.Exists(item))
                {
                    // OpenExeConfiguration edits the .config file that belongs to the given
                    // executable; removing the key before adding it means any earlier value is
                    // replaced by this archive name.
                    Configuration config = ConfigurationManager.OpenExeConfiguration(item);
                    config.AppSettings.Settings.Remove("LibsZipFileName");
                    config.AppSettings.Settings.Add("LibsZipFileName", zipFileName);
                    config.Save(ConfigurationSaveMode.Full);
                }
            }
        }
        #endregion
        #region 压缩程序集与保存程序集信息

        private void ZipResource()
        {
            Zip(_embeddingConfig.NetAssemblies, _embeddedConfig.NetAssemblies);
            Zip(_embeddingConfig.UnmanagedAssemblies, _embeddedConfig.UnmanagedAssemblies);
            Zip(_embeddingConfig.PreloadDlls, _embeddedConfig.PreloadDlls);
        }

        private void Zip(List<EmbeddingItem> importItems, List<EmbeddedItem> exportItems)
        {
            foreach (var item in importItems)
            {
                var path = item.Path;
                string resourceName = Path.GetFileName(path);
                // Worked case: zh-CN\Foo.resources.dll becomes entry zh-CN.Foo.resources.dll while
                // Name becomes Foo.resources.
                if (path.EndsWith(".resources.dll", StringComparison.OrdinalIgnoreCase))
                {
                    //修改命名规则,在.net加载库时，cultrue和名称组合，为了避免名称相同的情况，
                    //是应该采用cultrue+目录名称的组合方式
                    resourceName = string.Format("{0}.{1}", Path.GetFileName(Path.GetDirectoryName(path)), resourceName);
                }
                string checksum;
                Zip(resourceName, path, out checksum);
                exportItems.Add(new EmbeddedItem()
                {
                    Name = Path.GetFileNameWithoutExtension(path),
                    ResourceName = resourceName,
                    Checksum = checksum
                });
            }
        }

        private void Zip(string resourceName, string fullPath, out string checksum)
        {
            // The checksum is computed on every call and a manifest record is still added for a
            // duplicate, but only the first file under a given entry name is stored in the
            // archive.
            checksum = Util.CalculateChecksum(fullPath);
            if (!_embeddCache.ContainsKey(resourceName))
            {
                _embeddCache.Add(resourceName, checksum);
                _zipWriter.AddFile(resourceName, fullPath);
            }
        }

        private void ZipConfig()
        {
            var configResourceName = "embeddconfig.xml";
            using (MemoryStream stream = new MemoryStream())
            {
                _embeddedConfig.Save(stream);
                // Save leaves the position at the end; rewinding lets the writer read the manifest
                // from its first byte.
                stream.Position = 0;
                _zipWriter.AddStream(configResourceName, stream);
            }

        }
        #endregion

        private void WriteToFile()
        {
            _zipWriter.Compress();
            _zipWriter.Dispose();
            string dstPath = Path.Combine(_embeddingConfig.LibsDir, _embeddingConfig.ZipFileName);
            string srcPath = dstPath + ".tmp";//存储临时结果
                                              //把srcPath对应加密的
            using (FileStream dstFileStream = new FileStream(dstPath,
                FileMode.Create,
                FileAccess.ReadWrite))
            {
                using (FileStream srcFileStream = new FileStream(srcPath, FileMode.Open, FileAccess.Read))
                {
                    // The stream Encrypt returns for the temporary archive is copied into the
                    // destination, which FileMode.Create creates or truncates; the temporary file
                    // is deleted afterwards so only the transformed archive remains.
                    _cryptor.Encrypt(srcFileStream).CopyTo(dstFileStream);
                }
            }
            File.Delete(srcPath);
        }

        #region 分析文件
        /// <summary>
        /// Exclusions run after detection whether or not AutoDetect is on, so an excluded file is
        /// removed even when it was listed explicitly.
        /// </summary>
        private void InnerAnalyze(EmbeddingConfigItem config)
        {
            //如果是自动检测，那么先进行分析文件，再进行合并
            if (config.AutoDetect)
            {
                List<string> files = new List<string>();
                // For DetectFilter "*.dll;*.exe" two searches of the top level of LibsDir run; a
                // file matched twice is added once because AddIfNotExist compares file names.
                foreach (var item in config.DetectFilter.Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    files.AddRange(Directory.GetFiles(config.LibsDir, item));
                }
                foreach (var item in files)
                {
                    var type = PEHelper.GetPEFileType(item);
                    if (type == PEHelper.PEFileTypeEnum.DotNet
                        && config.DetectNetAssembly)
                    {
                        AddIfNotExist(config.NetAssemblies, item);
                    }
                    else if (type == PEHelper.PEFileTypeEnum.Native
                        && config.DetectNativeDll)
                    {
                        AddIfNotExist(config.UnmanagedAssemblies, item);
                    }
                }
            }
            if (config.Exclusive.Count > 0)
            {
                foreach (var item in config.Exclusive)
                {
                    RemoveIfExist(config.NetAssemblies, item.Path);
                    RemoveIfExist(config.UnmanagedAssemblies, item.Path);
                    RemoveIfExist(config.PreloadDlls, item.Path);
                }
            }
        }

        private void RemoveIfExist(List<EmbeddingItem> list, string path)
        {
            var item = GetItem(list, path);
            if (item != null)
            {
                list.Remove(item);
            }
        }

        private void AddIfNotExist(List<EmbeddingItem> list, string path)
        {
            if (GetItem(list, path) == null)
            {
                list.Add(new EmbeddingItem() { Path = path });
            }
        }

        /// <summary>
        /// Matches by file name alone, ignoring folder and case, so C:\libs\Foo.dll and x86\foo.DLL
        /// count as the same item for both adding and excluding.
        /// </summary>
        private EmbeddingItem GetItem(List<EmbeddingItem> list, string path)
        {
            return list.FirstOrDefault(x => string.Equals(Path.GetFileName(path), Path.GetFileName(x.Path), StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region 释放资源
        public void Dispose()
        {
            _zipWriter?.Dispose();
        }
        #endregion
    }
}
