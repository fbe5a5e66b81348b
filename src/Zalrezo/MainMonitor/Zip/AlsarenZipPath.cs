/*
 * Converts between file-system paths and the archive's internal paths, which are relative to a
 * root, use '/' as the separator and end with '/' for folders. PathToInternalPath strips the root
 * and swaps separators when writing. InternalPathToPath joins an internal path back onto a root
 * for extraction. GetFullPath normalises a root without a trailing separator, so its length lines
 * up with the prefix test in TrimRoot.
 */
using System;
using System.IO;
using System.Linq;

namespace Zalrezo.MainMonitor.Zip
{
    internal static class AlsarenZipPath
    {
        /// <summary>
        /// Get full path, remove DirectorySeparatorChar from the tail of the Path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal static string GetFullPath(string path)
        {
            var fullPath = System.IO.Path.GetFullPath(path);
            return fullPath.TrimEnd(System.IO.Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// '/' is used as the delimiter in 'internal path'. It's more user-friendly.
        /// </summary>
        /// <param name="fullPath"></param>
        /// <param name="fullRoot"></param>
        /// <param name="isDirectory"></param>
        /// <returns></returns>
        internal static string PathToInternalPath(string fullPath, string fullRoot, bool isDirectory)
        {
            var relative = TrimRoot(fullPath, fullRoot);
            var fixedPath = relative.Replace(System.IO.Path.DirectorySeparatorChar, '/').Replace(System.IO.Path.AltDirectorySeparatorChar, '/');
            if (isDirectory)
            {
                fixedPath += '/';
            }
            return fixedPath;
        }

        /// <summary>
        /// Drops fullRoot plus the one separator after it, comparing while ignoring case; a path
        /// not longer than the root, or not starting with it, is returned whole. Example: root
        /// C:\data (7 chars) and path C:\data\sub\a.txt give start 8 and sub\a.txt, which
        /// PathToInternalPath turns into sub/a.txt.
        /// </summary>
        private static string TrimRoot(string fullPath, string fullRoot)
        {
            string result = fullPath;
            if (fullPath.Length > fullRoot.Length
                && result.StartsWith(fullRoot, StringComparison.CurrentCultureIgnoreCase))
            {
                var start = fullRoot.Length + 1;
                result = result.Substring(start, result.Length - start);
            }
            return result;
        }

        /// <summary>
        /// The trailing separator is trimmed, so a folder entry such as sub/ under C:\out maps to
        /// C:\out\sub rather than C:\out\sub\.
        /// </summary>
        internal static string InternalPathToPath(string fullRoot, string internalPath)
        {
            var fixedInternalPath = internalPath.Replace('/', System.IO.Path.DirectorySeparatorChar);
            var full = System.IO.Path.Combine(fullRoot, fixedInternalPath);
            return full.TrimEnd(System.IO.Path.DirectorySeparatorChar);
        }
    }
}
