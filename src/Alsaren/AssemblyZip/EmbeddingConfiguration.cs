/*
 * Reads embedding settings from XML for the packer. EmbeddingConfiguration.Load parses the
 * document and reads the root attributes. It then creates one EmbeddingConfigItem per matching
 * child, giving each the root LibsDir before calling its Load. Each item reads its flags, requires
 * an existing LibsDir and a TargetAssembly element, and fills its file lists from named child
 * elements, keeping only paths found on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Alsaren.AssemblyZip
{
    public class EmbeddingItem
    {
        public string Path { get; set; }

        /// <summary>
        /// Only the Path attribute is read, kept verbatim; LoadItem resolves it against LibsDir
        /// afterwards.
        /// </summary>
        public static EmbeddingItem Load(XElement element)
        {
            EmbeddingItem item = new EmbeddingItem();
            var attribute = element.Attribute("Path");
            if (attribute == null)
            {
                throw new ArgumentException("Item attribute path must be set ");
            }
            item.Path = attribute.Value;
            return item;
        }
    }

    public class EmbeddingConfigItem
    {
        /// <summary>
        /// Holds full paths under LibsDir that existed at load time, not bare names.
        /// </summary>
        public List<string> TargetAssembly { get; set; }
        public string LibsDir { get; set; }

        public bool AutoDetect { get; set; } = true;

        public string DetectFilter { get; set; }
        /// <summary>
        /// 打包后的文件名配置
        /// </summary>
        public string ZipFileName { get; set; }

        public bool DetectNetAssembly { get; set; } = true;

        public bool DetectNativeDll { get; set; }

        public List<EmbeddingItem> NetAssemblies { get; set; }

        public List<EmbeddingItem> UnmanagedAssemblies { get; set; }
        public List<EmbeddingItem> PreloadDlls { get; set; }

        public List<EmbeddingItem> Exclusive { get; set; }

        /// <summary>
        /// Switched off by LoadTargetAssembly when no listed target is found, regardless of the XML
        /// attribute.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Lists start empty rather than null, so code that builds an item by hand, as the loader
        /// test does, can add entries directly.
        /// </summary>
        public EmbeddingConfigItem()
        {
            NetAssemblies = new List<EmbeddingItem>();
            UnmanagedAssemblies = new List<EmbeddingItem>();
            PreloadDlls = new List<EmbeddingItem>();
            Exclusive = new List<EmbeddingItem>();
            TargetAssembly = new List<string>();
        }

        public void Load(XElement element)
        {
            InnerLoad(element);
        }

        private void InnerLoad(XElement root)
        {
            // Each read supplies a fallback, e.g. ZipFileName becomes AlsarenMain.zip when the
            // attribute is absent.
            AutoDetect = XmlUtil.ParseAttributeValue(root, "AutoDetect", true);
            DetectFilter = XmlUtil.ParseAttributeValue(root, "DetectFilter", "*.dll");
            ZipFileName = XmlUtil.ParseAttributeValue(root, "ZipFileName", "AlsarenMain.zip");
            DetectNetAssembly = XmlUtil.ParseAttributeValue(root, "DetectNetAssembly", true);
            DetectNativeDll = XmlUtil.ParseAttributeValue(root, "DetectNativeDll", false);
            IsEnabled = XmlUtil.ParseAttributeValue(root, "IsEnabled", true);
            // A LibsDir set before Load, such as the one copied from the root, wins over this
            // element's own attribute.
            if (string.IsNullOrEmpty(LibsDir))
            {
                LibsDir = XmlUtil.ParseAttributeValue(root, "LibsDir", string.Empty);
            }
            // With no attribute LibsDir falls back to string.Empty, which Directory.Exists
            // rejects, so a missing LibsDir also throws DirectoryNotFoundException.
            if (!Directory.Exists(LibsDir))
            {
                throw new DirectoryNotFoundException(LibsDir);
            }
            // IsEnabled was read above, before this call, so finding no target can still switch it
            // off.
            LoadTargetAssembly(root.Element("TargetAssembly"));
            // Unrecognised names, TargetAssembly included, match no branch; repeated list elements
            // of one kind append to the same list.
            foreach (var element in root.Elements())
            {
                string name = element.Name.LocalName;
                if (name == "DotNet")
                {
                    LoadItem(NetAssemblies, element);
                }
                if (name == "Unmanaged")
                {
                    LoadItem(UnmanagedAssemblies, element);
                }
                if (name == "Preload")
                {
                    LoadItem(PreloadDlls, element);
                }
                if (name == "Exclusive")
                {//排除项目
                    LoadItem(Exclusive, element);
                }
            }
        }

        private void LoadTargetAssembly(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("need to set XElement 'TargetAssembly'");
            }
            // Target names may be separated by semicolons, spaces, tabs or new lines.
            string[] names = element.Value.Trim(new[] { '\r', '\n' }).Split(new[] { ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string name in names)
            {
                // Text App.exe; Tool.exe spread over lines splits into App.exe and Tool.exe, each
                // joined to LibsDir and kept only if the file exists.
                string fileName = name.Trim().Trim(new[] { '\r', '\n', '\t' }).Trim();
                if (!string.IsNullOrEmpty(fileName))
                {
                    string path = System.IO.Path.Combine(LibsDir, fileName);
                    //这里使用的是dll的绝对路径，而不是只有文件名
                    if (File.Exists(path))
                    {
                        TargetAssembly.Add(path);
                    }
                }
            }
            if (TargetAssembly.Count == 0)
            {
                IsEnabled = false;
            }
        }

        /// <summary>
        /// A path is tried as written, then under LibsDir: with LibsDir C:\app, x86\sqlite.dll
        /// becomes C:\app\x86\sqlite.dll. Items found in neither place are dropped silently,
        /// Exclusive entries included, so an exclusion counts only if its file exists.
        /// </summary>
        private void LoadItem(List<EmbeddingItem> collection, XElement element)
        {
            foreach (var item in element.Elements())
            {
                bool result = true;
                EmbeddingItem embeddingItem = EmbeddingItem.Load(item);
                string fullPath = embeddingItem.Path;
                if (!File.Exists(fullPath))
                {
                    fullPath = Path.Combine(LibsDir, embeddingItem.Path);
                    if (!File.Exists(fullPath))
                    {
                        result = false;
                    }
                    else
                    {
                        embeddingItem.Path = fullPath;
                    }
                }
                if (result)
                {
                    collection.Add(embeddingItem);
                }
            }
        }
    }

    /// <summary>
    /// Root settings: root attributes plus the per-item settings that Load builds.
    /// </summary>
    public class EmbeddingConfiguration
    {
        //Root attribute
        public bool DeleteAfterEmbedd { get; set; }

        //Elements
        public List<EmbeddingConfigItem> EmbeddingConfigItems { get; }

        //Root attribute
        public string LibsDir { get; set; }

        public EmbeddingConfiguration()
        {
            EmbeddingConfigItems = new List<EmbeddingConfigItem>();
        }

        /// <summary>
        /// XDocument.Load throws for a missing file or malformed XML; repeated calls append to
        /// EmbeddingConfigItems rather than replacing it.
        /// </summary>
        public void Load(string path)
        {
            var doc = XDocument.Load(path);
            var eleEmbedding = doc.Root;
            InnerLoad(eleEmbedding);
        }

        private void InnerLoad(XElement root)
        {
            DeleteAfterEmbedd = XmlUtil.ParseAttributeValue(root, "DeleteAfterEmbedd", false);
            // A LibsDir already set by the caller takes precedence over the root's attribute.
            if (string.IsNullOrEmpty(LibsDir))
            {
                LibsDir = XmlUtil.ParseAttributeValue(root, "LibsDir", string.Empty);
            }
            //把每个配置项进行分拆，保存起来
            foreach (var item in root.Elements("EmbeddingConfigItem"))
            {
                // Because LibsDir is copied in before Load, an item's own LibsDir attribute is
                // used only when the root supplied none.
                EmbeddingConfigItem configItem = new EmbeddingConfigItem
                {
                    LibsDir = LibsDir,
                };
                configItem.Load(item);
                EmbeddingConfigItems.Add(configItem);
            }
        }
    }
}
