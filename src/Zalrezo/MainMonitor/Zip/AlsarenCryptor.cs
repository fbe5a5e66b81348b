/*
 * Encrypts and decrypts streams with DES, using one key and IV fixed in the constructor, so output
 * from Encrypt or Encrypt2 on one instance can be read back by Decrypt on any other. Decrypt and
 * Encrypt both run the whole input through a CryptoStream and return a MemoryStream rewound to
 * position zero. Encrypt2 instead returns a write-mode CryptoStream that encrypts into the stream
 * it is given. Failures inside a transform are rethrown as IOException carrying only the inner
 * message, and input is read from its current position.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Zalrezo.MainMonitor.Zip
{
    public class AlsarenCryptor : IAlsarenCryptor
    {
        /// <summary>
        /// The 8-byte DES key and IV are shared by every call; changing either one makes data
        /// produced earlier undecryptable.
        /// </summary>
        private readonly byte[] _key;
        private readonly byte[] _iv;

        public AlsarenCryptor()
        {
            this._key = new byte[]
            {
                0x11,
                0x22,
                0x33,
                0x44,
                0x55,
                0x66,
                0x77,
                0x88
            };

            this._iv = new byte[]
            {
                0x12,
                0x34,
                0x56,
                0x78,
                0x9A,
                0xBC,
                0xDE,
                0xF0
            };
        }

        /// <summary>
        /// Mode and padding are the provider defaults, CBC and PKCS7. A wrong key or truncated
        /// input surfaces as a padding CryptographicException, which is rewrapped as an
        /// IOException.
        /// </summary>
        public Stream Decrypt(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            DESCryptoServiceProvider serviceProvider = null;
            ICryptoTransform decryptor = null;
            try
            {
                serviceProvider = new DESCryptoServiceProvider();
                decryptor = serviceProvider.CreateDecryptor(this._key, this._iv);
                // Decrypted whole into memory, like Encrypt, so the result can seek and tell its
                // length; the source stream is closed.
                var decryptedStream = new MemoryStream();
                using (var cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                {
                    cryptoStream.CopyTo(decryptedStream);
                }
                decryptedStream.Position = 0;
                return decryptedStream;
            }
            catch (Exception ex)
            {
                if (serviceProvider != null)
                {
                    serviceProvider.Dispose();
                }
                if (decryptor != null)
                {
                    decryptor.Dispose();
                }
                throw new IOException(string.Format("Failed to Decrypt  ex:{0}", ex.Message));
            }
        }

        public Stream Encrypt(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            Stream encryptedStream = null;
            try
            {
                encryptedStream = new MemoryStream();
                using (var provider = new DESCryptoServiceProvider())
                {
                    using (var encryptor =
                        provider.CreateEncryptor(this._key, this._iv))
                    {
                        using (var tempStream = new MemoryStream())
                        {
                            // The ciphertext is copied out of tempStream because leaving this
                            // using block disposes the CryptoStream and, with it, tempStream,
                            // while encryptedStream must be returned open.
                            using (var cryptoStream = new CryptoStream(tempStream, encryptor, CryptoStreamMode.Write))
                            {
                                stream.CopyTo(cryptoStream);
                                // FlushFinalBlock must run before tempStream is read, or the last
                                // padded block is missing. For example, 10 input bytes come out as
                                // 16, padded to DES's 8-byte block.
                                cryptoStream.FlushFinalBlock();
                                tempStream.Position = 0;
                                //copy data from tem stream to encrypt Stream......
                                tempStream.CopyTo(encryptedStream);
                                encryptedStream.Position = 0;
                                return encryptedStream;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (encryptedStream != null)
                {
                    encryptedStream.Dispose();
                    encryptedStream = null;
                }
                throw new IOException(string.Format("Failed to Encrypt ex:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns an encrypting wrapper instead of a result. Bytes written to it are encrypted
        /// into the given stream, and the final padded block is written only when the caller
        /// flushes the final block or disposes the wrapper; disposing it also disposes the given
        /// stream.
        /// </summary>
        public Stream Encrypt2(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            ICryptoTransform encryptor = null;
            try
            {
                encryptor = new DESCryptoServiceProvider().CreateEncryptor(this._key, this._iv);
                return new CryptoStream(stream, encryptor, CryptoStreamMode.Write);
            }
            catch (Exception ex)
            {
                if (encryptor != null)
                {
                    encryptor.Dispose();
                }
                throw new IOException(string.Format("Failed to Encrypt ex:{0}", ex.Message));
            }
        }
    }
}
