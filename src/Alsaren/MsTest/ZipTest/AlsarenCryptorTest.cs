/*
 * Checks a stream encryptor with data-driven cases: class setup fills 4096 random bytes and
 * encrypts them once, and the decrypt rows feed that ciphertext back and expect the original
 * bytes, so together the tests form a round trip. A null stream is expected to throw
 * ArgumentNullException in both directions. The data sources read the static buffers that only
 * Initialize sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Zalrezo.MainMonitor.Zip;

namespace Alsaren.MsTest.ZipTest
{
    /// <summary>
    /// AlsarenCryptor unit test.
    /// </summary>
    [TestClass]
    [TestCategory("AlsarenCryptor")]
    public class AlsarenCryptorTest
    {
        /// <summary>
        /// Random plaintext shared by setup and both data sources, so its content differs on every
        /// run.
        /// </summary>
        private static byte[] _testBuf;
        private static byte[] _encryptedBuf;

        [ClassInitialize]
        public static void Initialize(TestContext context)
        {
            _testBuf = new byte[4096];
            Random rnd = new Random();
            rnd.NextBytes(_testBuf);

            AlsarenCryptor cryptor = new AlsarenCryptor();

            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(_testBuf, 0, _testBuf.Length);
                // Rewinds so Encrypt reads from the start; otherwise the position would be left at
                // 4096, past the written data.
                ms.Seek(0, SeekOrigin.Begin);

                _encryptedBuf = ReadStream(cryptor.Encrypt(ms));
            }
        }

        #region Encrypt test method
        [DataTestMethod]
        [DynamicData(nameof(GetEncryptTestData), DynamicDataSourceType.Method)]
        public void EncryptTest(Stream stream, bool expectedIsNull)
        {
            AlsarenCryptor cryptor = new AlsarenCryptor();

            // On the null row only the exception is checked; expectedIsNull is not read on this
            // branch.
            if (stream == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() =>
                {
                    cryptor.Encrypt(null);
                });
            }
            else
            {
                using (Stream encryptedStream = cryptor.Encrypt(stream))
                {
                    // Only checks whether a stream came back, not its content; the content is
                    // checked by the round trip in DecryptTest.
                    Assert.That.StreamAssert(encryptedStream, expectedIsNull);
                }
            }
        }

        public static IEnumerable<object[]> GetEncryptTestData()
        {
            MemoryStream ms = new MemoryStream();
            ms.Write(_testBuf, 0, _testBuf.Length);
            ms.Seek(0, SeekOrigin.Begin);

            // A null stream paired with true sends the test down the exception branch.
            yield return new object[] { null, true };
            yield return new object[] { ms, false };  // 加密流
        }
        #endregion

        #region Decryption test method
        [DataTestMethod]
        [DynamicData(nameof(GetDecryptTestData), DynamicDataSourceType.Method)]
        public void DecryptTest(Stream encryptedStream, byte[] expectedDecryptBuf)
        {
            AlsarenCryptor cryptor = new AlsarenCryptor();

            if (encryptedStream == null)
            {
                Assert.ThrowsException<ArgumentNullException>(() =>
                {
                    cryptor.Decrypt(encryptedStream);
                });
            }
            else
            {
                using (Stream stream = cryptor.Decrypt(encryptedStream))
                {
                    byte[] actual = ReadStream(stream);

                    CollectionAssert.AreEqual(expectedDecryptBuf, actual);
                }
            }
        }

        public static IEnumerable<object[]> GetDecryptTestData()
        {
            MemoryStream ms = new MemoryStream();
            ms.Write(_encryptedBuf, 0, _encryptedBuf.Length);
            ms.Seek(0, SeekOrigin.Begin);

            // The expected buffer is null here because this row only checks for the exception.
            yield return new object[] { null, null };
            yield return new object[] { ms, _testBuf };
        }
        #endregion

        /// <summary>
        /// Sizes the buffer from stream.Length and fills it with one Read call from the current
        /// position.
        /// </summary>
        public static byte[] ReadStream(Stream stream)
        {
            byte[] result = new byte[stream.Length];
            stream.Read(result, 0, result.Length);
            return result;
        }
    }

    static class CustomAssert
    {
        /// <summary>
        /// Written as an extension on Assert so it can be called as Assert.That.StreamAssert; true
        /// asserts a null stream, false a non-null one.
        /// </summary>
        public static void StreamAssert(this Assert assert, Stream stream, bool expectedIsNull)
        {
            if (expectedIsNull)
            {
                Assert.IsNull(stream);
            }
            else
            {
                Assert.IsNotNull(stream);
            }
        }
    }
}
