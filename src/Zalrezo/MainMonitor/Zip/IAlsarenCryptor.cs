/*
 * Declares a pair of stream transforms that return their output as a Stream.
 */
using System.IO;

namespace Zalrezo.MainMonitor.Zip
{
    /// <summary>
    /// 加解密接口
    /// </summary>
    public interface IAlsarenCryptor
    {
        Stream Encrypt(Stream stream);

        Stream Decrypt(Stream stream);
    }
}
