/*
 * Reads an XML description of embedded resources into three lists of items: managed assemblies,
 * unmanaged libraries and libraries to preload. EmbeddConfig.Load parses the stream and walks the
 * root's direct children. It hands each recognised group to LoadItem, which turns every child
 * element into an EmbeddItem through EmbeddItem.Load. Items lacking any of their three attributes
 * are dropped without error. The lists start empty in the constructor and are only ever appended
 * to, so loading twice accumulates entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Zalrezo.MainMonitor.AssemblyResolve
{
    internal class EmbeddItem
    {
        public string Name { get; set; }
        public string ResourceName { get; set; }
        public string Checksum { get; set; }

        /// <summary>
        /// Returns null rather than throwing when Name, ResourceName or Checksum is absent or
        /// empty. A missing attribute gives a null XAttribute, which is tested before Value is
        /// read.
        /// </summary>
        public static EmbeddItem Load(XElement element)
        {
            var nameAttr = element.Attribute("Name");
            var resourceNameAttr = element.Attribute("ResourceName");
            var checksumAttr = element.Attribute("Checksum");
            string name = nameAttr == null ? null : nameAttr.Value;
            string resourceName = resourceNameAttr == null ? null : resourceNameAttr.Value;
            string checksum = checksumAttr == null ? null : checksumAttr.Value;
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(resourceName) || string.IsNullOrEmpty(checksum))
            {
                return null;
            }
            return new EmbeddItem() { Name = name, ResourceName = resourceName, Checksum = checksum };
        }
    }

    internal class EmbeddConfig
    {
        public List<EmbeddItem> NetAssemblies { get; set; }
        public List<EmbeddItem> UnmanagedAssemblies { get; set; }
        public List<EmbeddItem> PreloadDlls { get; set; }

        public EmbeddConfig()
        {
            this.NetAssemblies = new List<EmbeddItem>();
            this.UnmanagedAssemblies = new List<EmbeddItem>();
            this.PreloadDlls = new List<EmbeddItem>();
        }

        public void Load(Stream stream)
        {
            var doc = XDocument.Load(stream);
            LoadConfig(doc);
        }

        /// <summary>
        /// Matches on LocalName only, so a namespace on the group elements makes no difference.
        /// Children with any other name are skipped, and a group name that appears twice is loaded
        /// twice into the same list.
        /// </summary>
        private void LoadConfig(XDocument doc)
        {
            var root = doc.Root;
            var eles = root.Elements();
            foreach (var ele in eles)
            {
                var name = ele.Name.LocalName;
                if (name == "DotNet")
                {
                    LoadItem(this.NetAssemblies, ele);
                }
                if (name == "Unmanaged")
                {
                    LoadItem(this.UnmanagedAssemblies, ele);
                }
                if (name == "Preload")
                {
                    LoadItem(this.PreloadDlls, ele);
                }
            }
        }

        /// <summary>
        /// Each child element of the group becomes one item, in document order; rejected elements
        /// leave no gap.
        /// </summary>
        private void LoadItem(List<EmbeddItem> collection, XElement element)
        {
            var eles = element.Elements();
            foreach (var ele in eles)
            {
                var item = EmbeddItem.Load(ele);
                if (item != null)
                {
                    collection.Add(item);
                }
            }
        }
    }

}
