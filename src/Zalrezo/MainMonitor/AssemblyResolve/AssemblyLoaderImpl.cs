using System.IO;
using System.Reflection;
using Alsaren.Core.IO;

namespace Zalrezo.MainMonitor.AssemblyResolve
{
    /// <summary>
    /// Loads an assembly file through the file layer, so a file packed into the archive that the
    /// AssemblyLoader mapped loads like one on disk.
    /// </summary>
    public class AssemblyLoaderImpl
    {
        /// <summary>
        /// The path may leave out ".dll"; a missing file, an empty path or null give null.
        /// </summary>
        public Assembly Load(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (!path.EndsWith(".dll", System.StringComparison.OrdinalIgnoreCase))
            {
                path += ".dll";
            }
            return AlsarenFile.Exists(path) ? Assembly.Load(AlsarenFile.ReadAllBytes(path)) : null;
        }
    }
}
