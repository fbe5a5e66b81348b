using System;
using System.IO;

namespace Zalrezo.MainMonitor.Zip
{
    /// <summary>
    /// Zipreader 接口
    /// </summary>
    public interface IAlsarenZipReader : IDisposable
    {
        /// <summary>
        /// 内部路径是否存在
        /// </summary>
        /// <param name="internalPath"></param>
        /// <returns></returns>
        bool EntryExists(string internalPath);

        /// <summary>
        /// 文件最近修改时间
        /// </summary>
        /// <param name="internalPath"></param>
        /// <returns></returns>
        DateTime GetEntryLastWriteTime(string internalPath);

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="internalPath"></param>
        /// <returns></returns>
        long GetFileLength(string internalPath);

        /// <summary>
        /// 获取文件內容流
        /// </summary>
        /// <param name="internalPath"></param>
        /// <returns></returns>
        Stream GetFileStream(string internalPath);

        /// <summary>
        /// 获取子文件
        /// </summary>
        /// <param name="internalPath"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        string[] GetFiles(string internalPath, SearchOption option);

        /// <summary>
        /// 獲取所有文件和目錄
        /// </summary>
        /// <param name="internalPath"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        string[] GetEntries(string internalPath, SearchOption option);

        /// <summary>
        /// 獲取子目錄
        /// </summary>
        /// <param name="internalPath"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        string[] GetDirectories(string internalPath, SearchOption option);

        /// <summary>
        /// 獲取所有文件
        /// </summary>
        /// <returns></returns>
        string[] GetAllFiles();

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="uncompressPath"></param>
        /// <returns></returns>
        string[] Uncompress(string uncompressPath);
    }
}
