/*
 * Static directory operations: existence, listings and deletion go through AlsarenIO.Provider,
 * while parent, root, create and move call System.IO.Directory directly and see only the disk.
 * Each listing first runs VerifyListing, whose last step is a provider existence check. As a
 * result, the lazily evaluated Enumerate methods also throw at the call instead of on first
 * iteration. Delete runs the same existence check before handing the path to the provider.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// Directory calls of System.IO; existence and listings go through the provider. Every
    /// argument error and a missing directory are raised at call time, before any listing.
    /// </summary>
    public static class AlsarenDirectory
    {
        /// <summary>
        /// Null or empty gives false instead of an exception, unlike VerifyExists; any other path
        /// gets the provider's answer.
        /// </summary>
        public static bool Exists(string path) => !string.IsNullOrEmpty(path) && AlsarenIO.Provider.DirectoryExists(path);

        public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            VerifyListing(path, searchPattern, searchOption);
            return AlsarenIO.Provider.GetFiles(path, searchPattern, searchOption);
        }

        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            VerifyListing(path, searchPattern, searchOption);
            return AlsarenIO.Provider.EnumerateFiles(path, searchPattern, searchOption);
        }

        public static string[] GetFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            VerifyListing(path, searchPattern, searchOption);
            return AlsarenIO.Provider.GetFileSystemEntries(path, searchPattern, searchOption);
        }

        public static IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            VerifyListing(path, searchPattern, searchOption);
            return AlsarenIO.Provider.EnumerateFileSystemEntries(path, searchPattern, searchOption);
        }

        public static string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            VerifyListing(path, searchPattern, searchOption);
            return AlsarenIO.Provider.GetDirectories(path, searchPattern, searchOption);
        }

        public static IEnumerable<string> EnumerateDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            VerifyListing(path, searchPattern, searchOption);
            return AlsarenIO.Provider.EnumerateDirectories(path, searchPattern, searchOption);
        }

        /// <summary>
        /// These four bypass the provider, so a directory held only by the provider is not visible
        /// to them.
        /// </summary>
        public static DirectoryInfo GetParent(string path) => Directory.GetParent(path);

        public static string GetDirectoryRoot(string path) => Directory.GetDirectoryRoot(path);

        public static DirectoryInfo CreateDirectory(string path) => Directory.CreateDirectory(path);

        public static void Move(string sourceDirName, string destDirName) => Directory.Move(sourceDirName, destDirName);

        public static void Delete(string path, bool recursive)
        {
            // A missing directory throws DirectoryNotFoundException here, before the provider's
            // DeleteDirectory is reached.
            VerifyExists(path);
            AlsarenIO.Provider.DeleteDirectory(path, recursive);
        }

        /// <summary>
        /// Checks run in this order: path, pattern, option, existence. So a null pattern on a
        /// missing directory gives ArgumentNullException, not DirectoryNotFoundException.
        /// </summary>
        private static void VerifyListing(string path, string searchPattern, SearchOption searchOption)
        {
            AlsarenIO.VerifyPath(path);
            if (searchPattern == null)
            {
                throw new ArgumentNullException(nameof(searchPattern));
            }
            // Catches values cast from integers outside the enum, for example (SearchOption)2.
            if (searchOption != SearchOption.TopDirectoryOnly && searchOption != SearchOption.AllDirectories)
            {
                throw new ArgumentOutOfRangeException(nameof(searchOption));
            }
            VerifyExists(path);
        }

        internal static void VerifyExists(string path)
        {
            AlsarenIO.VerifyPath(path);
            // Asked of the provider, so a directory held only by the provider passes.
            if (!AlsarenIO.Provider.DirectoryExists(path))
            {
                throw new DirectoryNotFoundException("Could not find a part of the path '" + path + "'.");
            }
        }
    }
}
