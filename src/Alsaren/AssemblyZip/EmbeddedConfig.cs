/*
 * Holds three lists of embedded items and writes them as one XML document, either to a file path
 * or to a stream. Both Save overloads build the same tree through SaveToDoc. That tree is a Root
 * element with DotNet, Unmanaged and Preload children, in that order, each filled from its own
 * list.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
namespace Alsaren.AssemblyZip
{
    public class EmbeddedConfig
    {
        public List<EmbeddedItem> NetAssemblies { get; set; }
        public List<EmbeddedItem> UnmanagedAssemblies { get; set; }
        public List<EmbeddedItem> PreloadDlls { get; set; }
        /// <summary>
        /// Starts all three lists empty, so a new config saves as Root with three empty group
        /// elements.
        /// </summary>
        public EmbeddedConfig()
        {
            NetAssemblies = new List<EmbeddedItem>();
            UnmanagedAssemblies = new List<EmbeddedItem>();
            PreloadDlls = new List<EmbeddedItem>();
        }
        public void Save(string fileName)
        {
            XDocument doc = SaveToDoc();
            doc.Save(fileName);
        }
        public void Save(Stream stream)
        {
            XDocument doc = SaveToDoc();
            doc.Save(stream);
        }
        private XDocument SaveToDoc()
        {
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", string.Empty));
            XElement root = new XElement("Root");
            doc.Add(root);
            // One variable is reused for every group, and each element is attached to root only
            // after its items are added.
            XElement direct;
            direct = new XElement("DotNet");
            //save .net assemblys
            foreach (EmbeddedItem asb in NetAssemblies)
            {
                direct.Add(asb.ToXml());
            }
            root.Add(direct);
            //save unmanaged dllsFiles
            direct = new XElement("Unmanaged");
            // Each list must be non-null when saving, since a list a caller set to null makes its
            // loop throw.
            foreach (EmbeddedItem asb in UnmanagedAssemblies)
            {
                direct.Add(asb.ToXml());
            }
            root.Add(direct);

            //save preload dllsFiles
            direct = new XElement("Preload");
            foreach (EmbeddedItem asb in PreloadDlls)
            {
                direct.Add(asb.ToXml());
            }
            root.Add(direct);
            return doc;
        }
    }
}
