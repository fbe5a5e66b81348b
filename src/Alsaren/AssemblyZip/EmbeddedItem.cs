/*
 * Describes one packed file by its base name, its entry name inside the archive and its checksum,
 * and renders it as an Item element carrying those three attributes.
 */
using System.Xml.Linq;

namespace Alsaren.AssemblyZip
{
    public class EmbeddedItem
    {
        public string Name { get; set; }

        public string ResourceName { get; set; }
        /// <summary>
        /// 校验码，用来校验文件是否发生变化
        /// </summary>
        public string Checksum { get; set; }

        public XElement ToXml()
        {
            XElement item = new XElement("Item");
            item.Add(new XAttribute("Name", Name));
            item.Add(new XAttribute("ResourceName", ResourceName));
            item.Add(new XAttribute("Checksum", Checksum));
            return item;
        }
    }
}
