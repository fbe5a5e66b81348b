/*
 * Static file operations. The three ReadAll helpers open a stream through AlsarenIO.OpenRead,
 * build text, bytes or lines from it, and dispose it before returning. OpenRead, OpenWrite and
 * Create hand the provider's stream to the caller, who must dispose it. Delete, Copy and
 * GetLastWriteTimeUtc also use the provider; the remaining calls go to System.IO.File and see only
 * the disk. The time setters check existence through VerifyExists, which asks the disk, so a file
 * held only by the provider fails them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alsaren.Core.IO
{
    /// <summary>
    /// File calls of System.IO; reads, existence, copies and last-write times go through the
    /// provider, so files that only the provider holds answer too.
    /// </summary>
    public static class AlsarenFile
    {
        /// <summary>
        /// Null or empty gives false instead of an exception; any other path gets the provider's
        /// answer.
        /// </summary>
        public static bool Exists(string path) => !string.IsNullOrEmpty(path) && AlsarenIO.Provider.FileExists(path);

        public static Stream OpenRead(string path) => AlsarenIO.OpenRead(path);

        public static string ReadAllText(string path)
        {
            // A StreamReader built with default settings decodes as UTF-8 unless a byte order mark
            // says otherwise; disposing it also disposes the provider's stream.
            using (var reader = new StreamReader(OpenRead(path)))
            {
                return reader.ReadToEnd();
            }
        }

        public static byte[] ReadAllBytes(string path)
        {
            using (var stream = OpenRead(path))
            using (var memory = new MemoryStream())
            {
                // Copies rather than reading Length bytes, so a stream without a usable Length is
                // still read whole.
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static string[] ReadAllLines(string path)
        {
            var lines = new List<string>();
            using (var reader = new StreamReader(OpenRead(path)))
            {
                string line;
                // ReadLine splits on \r, \n and \r\n, and a trailing newline adds no empty entry:
                // "a\nb\n" gives ["a", "b"].
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }
            return lines.ToArray();
        }

        public static Stream OpenWrite(string path)
        {
            AlsarenIO.VerifyPath(path);
            // OpenOrCreate does not truncate: writing 3 bytes to an existing 10-byte file leaves
            // bytes 3 to 9 as they were.
            return AlsarenIO.Provider.NewFileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
        }

        public static Stream Create(string path, int bufferSize, FileOptions options)
        {
            AlsarenIO.VerifyPath(path);
            // FileMode.Create truncates an existing file to zero length.
            return AlsarenIO.Provider.NewFileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, bufferSize, options);
        }

        public static void Encrypt(string path) => File.Encrypt(path);

        public static void Delete(string path)
        {
            AlsarenIO.VerifyPath(path);
            // No existence check is made here; a missing file gets whatever the provider's
            // DeleteFile does, which for the base provider is File.Delete, and that does not throw
            // for a missing file.
            AlsarenIO.Provider.DeleteFile(path);
        }

        public static void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);

        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            // Both names are checked before the source's existence, so a null destination gives
            // ArgumentNullException naming destFileName even when the source is missing.
            AlsarenIO.VerifyPath(sourceFileName, nameof(sourceFileName));
            AlsarenIO.VerifyPath(destFileName, nameof(destFileName));
            // Asked of the provider, so a source that only the provider holds can be copied.
            if (!AlsarenIO.Provider.FileExists(sourceFileName))
            {
                throw new FileNotFoundException("Could not find file '" + sourceFileName + "'.", sourceFileName);
            }
            AlsarenIO.Provider.CopyFile(sourceFileName, destFileName, overwrite);
        }

        public static void Move(string sourceFileName, string destFileName) => File.Move(sourceFileName, destFileName);

        public static void SetAttributes(string path, FileAttributes attributes) => File.SetAttributes(path, attributes);

        public static void SetCreationTimeUtc(string path, DateTime timeUtc, bool isDirectory)
        {
            // isDirectory only chooses which existence check and which exception apply; the time
            // is then set through File in both cases.
            VerifyExists(path, isDirectory);
            File.SetCreationTimeUtc(path, timeUtc);
        }

        public static void SetLastWriteTimeUtc(string path, DateTime timeUtc, bool isDirectory)
        {
            VerifyExists(path, isDirectory);
            File.SetLastWriteTimeUtc(path, timeUtc);
        }

        public static void SetLastAccessTimeUtc(string path, DateTime timeUtc, bool isDirectory)
        {
            VerifyExists(path, isDirectory);
            File.SetLastAccessTimeUtc(path, timeUtc);
        }

        public static DateTime GetCreationTimeUtc(string path) => File.GetCreationTimeUtc(path);

        public static DateTime GetLastWriteTimeUtc(string path)
        {
            AlsarenIO.VerifyPath(path);
            // Answered by the provider, unlike the creation and access time getters, which read
            // the disk.
            return AlsarenIO.Provider.GetLastWriteTimeUtc(path);
        }

        public static DateTime GetLastAccessTimeUtc(string path) => File.GetLastAccessTimeUtc(path);

        /// <summary>
        /// A missing file gives FileNotFoundException, a missing directory
        /// DirectoryNotFoundException; neither is created.
        /// </summary>
        internal static void VerifyExists(string path, bool isDirectory)
        {
            AlsarenIO.VerifyPath(path);
            // Uses System.IO directly, not the provider.
            if (isDirectory ? !Directory.Exists(path) : !File.Exists(path))
            {
                var message = "Could not find '" + path + "'.";
                throw isDirectory ? new DirectoryNotFoundException(message) : (Exception)new FileNotFoundException(message, path);
            }
        }
    }
}
