/*
 * Each loader opens the file through AlsarenIO.OpenRead, parses it fully, and disposes the stream
 * before returning, so the returned object keeps no file open.
 */
using System.Xml;
using System.Xml.Linq;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// Loads XML from files opened through the provider.
    /// </summary>
    public static class AlsarenXDocument
    {
        public static XDocument LoadXDocument(string uri)
        {
            // The path is checked for null and empty by OpenRead, so those inputs throw before any
            // XML is parsed.
            using (var stream = AlsarenIO.OpenRead(uri))
            {
                return XDocument.Load(stream);
            }
        }

        public static XElement LoadXElement(string uri)
        {
            using (var stream = AlsarenIO.OpenRead(uri))
            {
                return XElement.Load(stream);
            }
        }

        public static void LoadXmlDoc(XmlDocument doc, string filename)
        {
            using (var stream = AlsarenIO.OpenRead(filename))
            {
                doc.Load(stream);
            }
        }
    }
}
