using System;
using System.IO;
using Alsaren.Infrastructure;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// Holds the provider that every class of this namespace reads through.
    /// </summary>
    public static class AlsarenIO
    {
        internal static IAlsarenIOProvider Provider { get; private set; } = AlsarenIOProvider.Instance;

        public static void Initialize(IAlsarenIOProvider provider)
        {
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        /// <summary>
        /// Null gives ArgumentNullException and "" ArgumentException, as System.IO does.
        /// </summary>
        internal static void VerifyPath(string path, string paramName = "path")
        {
            if (path == null)
            {
                throw new ArgumentNullException(paramName);
            }
            if (path.Length == 0)
            {
                throw new ArgumentException("Empty path name is not legal.", paramName);
            }
        }

        internal static Stream OpenRead(string path)
        {
            VerifyPath(path);
            return Provider.NewFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
    }
}
