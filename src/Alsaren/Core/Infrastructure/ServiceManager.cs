using System;
using System.Configuration;

namespace Alsaren.Infrastructure
{
    public static class ServiceManager
    {
        /// <summary>
        /// The program's folder: the MainModulePath app setting when it is set, else the
        /// application base directory.
        /// </summary>
        public static string RootPath
        {
            get
            {
                string rootPath = null;
                try
                {
                    rootPath = ConfigurationManager.AppSettings["MainModulePath"];
                }
                catch (ConfigurationErrorsException)
                {
                }
                return string.IsNullOrEmpty(rootPath) ? AppDomain.CurrentDomain.BaseDirectory : rootPath;
            }
        }
    }
}
