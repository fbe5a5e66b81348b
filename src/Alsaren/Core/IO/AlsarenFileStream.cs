/*
 * A Stream that forwards each overridden member to an inner stream, which the constructor gets
 * from the provider, and adds no buffering of its own. The wrapper owns that inner stream and
 * disposes it.
 */
using System.IO;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// A FileStream opened through the provider, so a read of a file that only the provider
    /// holds gives the provider's stream.
    /// </summary>
    public class AlsarenFileStream : Stream
    {
        /// <summary>
        /// Owned by this instance and disposed with it.
        /// </summary>
        private readonly Stream _stream;

        /// <summary>
        /// The short form gives Append write-only access, because FileStream rejects Append with
        /// read access. Every other mode gets ReadWrite, with FileShare.Read, a 4096-byte buffer
        /// and no options.
        /// </summary>
        public AlsarenFileStream(string path, FileMode mode)
            : this(path, mode, mode == FileMode.Append ? FileAccess.Write : FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.None)
        {
        }

        public AlsarenFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
        {
            AlsarenIO.VerifyPath(path);
            _stream = AlsarenIO.Provider.NewFileStream(path, mode, access, share, bufferSize, options);
        }

        public override bool CanRead => _stream.CanRead;
        public override bool CanSeek => _stream.CanSeek;
        public override bool CanWrite => _stream.CanWrite;
        public override long Length => _stream.Length;
        public override long Position { get => _stream.Position; set => _stream.Position = value; }
        public override void Flush() => _stream.Flush();
        public override int Read(byte[] buffer, int offset, int count) => _stream.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => _stream.Seek(offset, origin);
        public override void SetLength(long value) => _stream.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => _stream.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            // The inner stream is disposed only when disposing is true, that is, on an explicit
            // Dispose or Close.
            if (disposing)
            {
                _stream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
