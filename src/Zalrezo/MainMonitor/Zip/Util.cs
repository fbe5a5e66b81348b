/*
 * Static helpers for locating the application root, reading appSettings values and hashing files.
 * RootPath returns _rootPath when it is set. Otherwise it returns the current directory when
 * IsInDesignMode, then the MainModulePath setting, then the application base directory.
 * CalculateChecksum hashes a file's contents with SHA-1 and returns uppercase hex.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;


namespace Zalrezo.MainMonitor.Zip
{
    public static class Util
    {
        private static string _rootPath = null;
        public static string RootPath
        {
            get
            {
                if (_rootPath != null)
                {
                    return _rootPath;
                }

                if (IsInDesignMode)
                {
                    return System.Environment.CurrentDirectory;
                }

                string rootPath = AppSettings("MainModulePath", string.Empty);
				if (string.IsNullOrEmpty(rootPath))
				{
					return System.AppDomain.CurrentDomain.BaseDirectory;
				}

                return rootPath;
            }
        }

        /// <summary>
        /// True when the executing assembly's location contains a fixed marker string; the check is
        /// case-sensitive and runs again on every read.
        /// </summary>
        public static bool IsInDesignMode
        {
            get
            {
                string location = Assembly.GetExecutingAssembly().Location;
                if (location != null && location.Contains("VisualStudio"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A missing key comes back as null, and configuration errors are swallowed, so both fall
        /// back to defaultValue, or to an empty string when defaultValue is null. A key set to an
        /// empty value also falls back.
        /// </summary>
        public static string AppSettings(string key, string defaultValue)
        {
            string ret = defaultValue;

            try
            {
                ret = ConfigurationManager.AppSettings[key];
            }
            catch (ConfigurationErrorsException)
            {
            }

            if (!string.IsNullOrEmpty(ret))
            {
                return ret;
            }
            return defaultValue ?? string.Empty;
        }

        /// <summary>
        /// Opens the file with FileShare.ReadWrite, so a file another process is writing can still
        /// be hashed. SHA-1's 20 bytes become a 40-character string, with each byte as two
        /// uppercase hex digits (0x0A as 0A).
        /// </summary>
        internal static string CalculateChecksum(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (BufferedStream bs = new BufferedStream(fs))
                {
                    using (SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider())
                    {
                        var hash = sha.ComputeHash(bs);
                        var formatted = new System.Text.StringBuilder(2 * hash.Length);
                        foreach (var b in hash)
                        {
                            formatted.AppendFormat("{0:X2}", b);
                        }
                        return formatted.ToString();
                    }
                }
            }
        }
    }
}
