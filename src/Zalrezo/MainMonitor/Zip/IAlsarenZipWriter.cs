using System;

namespace Zalrezo.MainMonitor.Zip
{
    /// <summary>
    /// Zipwriter 接口
    /// </summary>
    public interface IAlsarenZipWriter : IDisposable
    {
        /// <summary>
        /// 添加文件夾
        /// </summary>
        /// <param name="internalPath"></param>
        /// <param name="path"></param>
        void AddDirectory(string internalPath, string path);

        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="internalPath"></param>
        /// <param name="path"></param>
        void AddFile(string internalPath, string path);

        /// <summary>
        /// 压缩文件
        /// </summary>
        void Compress();
    }

    /// <summary>
    /// Kept only for compatibility. Nothing in IAlsarenZipWriter accepts a compression level.
    /// </summary>
    [Obsolete("Deprecated")]
    /// <summary>
    /// 压缩选项
    /// </summary>
    public enum AlsarenZipCompressionLevel
    {
        No,
        Normal,
        Best
    }
}
