using System.Xml;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// An XmlTextReader over a file opened through the provider.
    /// </summary>
    public class AlsarenXmlTextReader : XmlTextReader
    {
        public AlsarenXmlTextReader(string url)
            : base(url, AlsarenIO.OpenRead(url))
        {
        }
    }
}
