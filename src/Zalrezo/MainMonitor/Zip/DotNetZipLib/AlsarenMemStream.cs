/*
 * Wraps a byte array in a read-only MemoryStream and keeps a process-wide count of live instances
 * for logging. The constructor increments the shared counter, and Dispose decrements it once. The
 * _disposed flag keeps a repeated Dispose from counting twice. Whenever the count is a multiple of
 * 50 just before the decrement, the total is logged with the stream's label.
 */
using System.IO;
using System.Threading;

namespace Zalrezo.MainMonitor.Zip.DotNetZipLib
{
    public class AlsarenMemStream : MemoryStream
    {
        private static volatile int _allocCounter = 0;
        private string _debugInfo;
        private bool _disposed = false;
        private static bool _logIt;
        public AlsarenMemStream(byte[] buffer, string debugInfo)
            : base(buffer, writable: false)
        {
            _debugInfo = debugInfo;
            Interlocked.Increment(ref _allocCounter);
            Alsaren.Infrastructure.Logger.ForceWriteLineIf(_logIt, "AlsarenMemStream({0}).ctor", new object[] { _debugInfo });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!_disposed)
            {
                _disposed = true;
                if (_allocCounter % 50 == 0)
                {
                    Alsaren.Infrastructure.Logger.ForceWriteLine("AlsarenMemStream({0}).Dispose. Total:{1}", _debugInfo, _allocCounter);
                }
                Interlocked.Decrement(ref _allocCounter);
            }
        }
    }
}
