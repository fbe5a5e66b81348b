using System.IO;
using System.Text;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// A StreamReader over a file opened through the provider; a null encoding means UTF-8, and
    /// a byte order mark is always honoured.
    /// </summary>
    public class AlsarenStreamReader : StreamReader
    {
        public AlsarenStreamReader(string path, Encoding encoding)
            : base(AlsarenIO.OpenRead(path), encoding ?? Encoding.UTF8, true)
        {
        }
    }
}
