/*
 * Test helpers for IO tests: an attribute turns one path, or a source and destination pair, into
 * rows that vary letter case and add a trailing backslash. Two disposables take a snapshot of a
 * file or folder when built and put it back on Dispose, so a test can change the path inside a
 * using block. Snapshots go to a sibling named "temp.txt" or "temp" beside the target. For the
 * file copy, no file of that name may already exist there, because File.Copy without overwrite
 * throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    /// <summary>
    /// 測試用DirectoryPath
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    internal class DirectoryPathAttribute : Attribute, ITestDataSource
    {
        private readonly string _path;

        private readonly string _source;
        private readonly string _dest;

        /// <summary>
        /// Set to 1 or 2 by the constructor used and picks the matching branch in GetData.
        /// </summary>
        private readonly int _parameterCount;


        public DirectoryPathAttribute(string path)
        {
            this._path = path;
            this._parameterCount = 1;
        }

        public DirectoryPathAttribute(string source, string dest)
        {
            this._source = source;
            this._dest = dest;
            this._parameterCount = 2;
        }

        /// <summary>
        /// Example: DirectoryPath("C:\\Data") yields C:\Data, c:\data, C:\DATA, then C:\Data\,
        /// c:\data\, C:\DATA\, which is six rows. A null path yields only the first three rows, all
        /// null. The pair form always yields six rows.
        /// </summary>
        public IEnumerable<object[]> GetData(System.Reflection.MethodInfo methodInfo)
        {
            if (this._parameterCount == 1)
            {
                yield return new object[] { this._path };
                yield return new object[] { this._path?.ToLower() };
                yield return new object[] { this._path?.ToUpper() };

                if (this._path != null)
                {
                    // Adds the backslash variant, with that same casing pattern applied after it.
                    string path = string.Format("{0}\\", this._path);
                    yield return new object[] { path };
                    yield return new object[] { path.ToLower() };
                    yield return new object[] { path.ToUpper() };
                }
            }
            else if (this._parameterCount == 2)
            {
                yield return new object[] { this._source, this._dest };
                yield return new object[] { this._source?.ToLower(), this._dest?.ToLower() };
                yield return new object[] { this._source?.ToUpper(), this._dest?.ToUpper() };

                string source = this._source;
                string dest = this._dest;

                // Each side gets the backslash on its own, so a null source or destination stays
                // null in the last three rows.
                if (source != null)
                {
                    source = string.Format("{0}\\", source);
                }

                if (dest != null)
                {
                    dest = string.Format("{0}\\", dest);
                }

                yield return new object[] { source, dest };
                yield return new object[] { source?.ToLower(), dest?.ToLower() };
                yield return new object[] { source?.ToUpper(), dest?.ToUpper() };
            }
        }

        public string GetDisplayName(System.Reflection.MethodInfo methodInfo, object[] data)
        {
            if (data != null)
            {
                // Joins the row values so variants get distinct names, e.g. "Copy
                // (C:\Data,D:\Out)"; null items join as empty text.
                return String.Format("{0} ({1})", methodInfo.Name, string.Join(",", data));
            }

            return null;
        }
    }

    /// <summary>
    /// Restores a single file after a test; whether it existed at construction decides what Dispose
    /// does.
    /// </summary>
    internal class TestFileRestorer : IDisposable
    {
        private readonly string _path;
        private readonly string _tempFilePath;
        private readonly bool _exist;

        internal TestFileRestorer(string path)
        {
            this._path = path;
            this._exist = File.Exists(this._path);

            if (this._exist)
            {
                // The backup sits beside the target, so it must not be deleted by the test.
                this._tempFilePath = Path.Combine(Path.GetDirectoryName(path), "temp.txt");
                File.Copy(this._path, this._tempFilePath);
            }
        }

        public void Dispose()
        {
            if (this._exist)
            {
                // Removes whatever the test left, so the backup copy replaces it fully.
                if (File.Exists(this._path))
                {
                    File.Delete(this._path);
                }

                File.Copy(this._tempFilePath, this._path, overwrite: true);
                File.Delete(this._tempFilePath);
            }
            else
            {
                // The file was absent before, so anything the test created is removed; File.Delete
                // does not throw when the file is not there.
                File.Delete(this._path);
            }
        }
    }

    /// <summary>
    /// Folder counterpart of TestFileRestorer that copies the whole tree out and back with
    /// AlsarenIOTest.CopyToDirectory.
    /// </summary>
    internal class TestDirectoryRestorer : IDisposable
    {
        private readonly string _path;
        private readonly string _tempPath;
        private readonly bool _exist;

        internal TestDirectoryRestorer(string path)
        {
            // Trimming the separator matters because GetDirectoryName of a path ending in a
            // separator returns the folder itself, not its parent. Under Mono with MONO_IOMAP the
            // rows' trailing '\' is the alternate separator, so both are trimmed.
            this._path = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            this._exist = Directory.Exists(this._path);

            if (this._exist)
            {
                // Example: "C:\Data\" is trimmed to "C:\Data", so the backup goes to "C:\temp".
                this._tempPath = Path.Combine(Path.GetDirectoryName(this._path), "temp");
                AlsarenIOTest.CopyToDirectory(this._path, this._tempPath);
            }
        }

        public void Dispose()
        {
            if (this._exist)
            {
                if (Directory.Exists(this._path))
                {
                    // Deleting first means files the test added do not survive the copy back.
                    Directory.Delete(this._path, recursive: true);
                }

                AlsarenIOTest.CopyToDirectory(this._tempPath, this._path);
                Directory.Delete(this._tempPath, recursive: true);
            }
            else
            {
                // A folder that was absent is deleted if the test created it.
                if (Directory.Exists(this._path))
                {
                    Directory.Delete(this._path, recursive: true);
                }
            }
        }
    }
}
