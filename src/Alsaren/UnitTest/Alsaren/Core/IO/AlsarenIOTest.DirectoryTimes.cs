/*
 * Checks that the Alsaren file and directory wrappers match System.IO for UTC timestamps,
 * directory existence and file listing, with one data-driven MSTest method per operation. Each
 * test first handles the null and empty data rows, asserting that the wrapper and the framework
 * call throw the same exception type, then turns the relative data path into an absolute one with
 * ToAbsolutePath. Reads compare the wrapper and the framework on one path. Writes and listings run
 * the wrapper under RootPath and the framework under ExpectedResultRootPath, so the two trees must
 * hold the same layout. Writes run inside TestDirectoryRestorer blocks, and listings are compared
 * as root-relative paths produced by TrimRoot.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Alsaren.UnitTest.Alsaren.Core.IO
{
    /// <summary>
    /// 測試類別 Alsaren.Core.IO 內所有類別(AlsarenDirectory AlsarenFile 等)
    /// </summary>
    public partial class AlsarenIOTest
    {
        #region Core

        #region TestFile

        /// <summary>
        /// 測試多型 AlsarenFile.GetLastWriteTimeUtc()
        /// </summary>
        /// <param name="path">檔案路徑</param>
        [DataTestMethod]
        [FilePath(@"measure\ABD\Items.xml")]
        [FilePath(@"measure\ABD\Items0.xml")]
        [FilePath(@"measure\..\measure\ABD\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void FileGetLastWriteTimeUtcTest(string path)
        {
            // Null is tested before empty and before any path is built, because each special row
            // returns early and never reaches ToAbsolutePath or the timestamp reads below.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.GetLastWriteTimeUtc(path));
                // MSTest's ThrowsException expects the exact type, so the wrapper passes only if
                // it raises ArgumentNullException itself and not its base ArgumentException.
                Assert.ThrowsException<ArgumentNullException>(() => File.GetLastWriteTimeUtc(path));
                // Without this return the null path would flow on into ToAbsolutePath and the real
                // reads.
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenFile.GetLastWriteTimeUtc(path));
                // The exact type here is ArgumentException, and a derived ArgumentNullException
                // would fail this check, so the wrapper must treat null and empty as two different
                // cases.
                Assert.ThrowsException<ArgumentException>(() => File.GetLastWriteTimeUtc(path));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalPath = ToAbsolutePath(RootPath, path);

            // 實際執行查詢時間
            DateTime originalDateTime = AlsarenFile.GetLastWriteTimeUtc(originalPath);

            // No existence check and no ThrowsException guards these reads, so every other row,
            // whether or not the file is there, must make both calls succeed with equal values.
            DateTime nativeDateTime = File.GetLastWriteTimeUtc(originalPath);

            // 驗證兩者相同
            Assert.AreEqual(originalDateTime, nativeDateTime);
        }

        /// <summary>
        /// 測試多型 AlsarenFile.GetLastAccessTimeUtc()
        /// </summary>
        /// <param name="path">檔案路徑</param>
        [DataTestMethod]
        [FilePath(@"measure\ABD\Items.xml")]
        [FilePath(@"measure\ABD\Items0.xml")]
        [FilePath(@"measure\..\measure\ABD\Items.xml")]
        [DataRow(null)]
        [DataRow("")]
        public void FileGetLastAccessTimeUtcTest(string path)
        {
            // Same null/empty split as the last-write test; only the timestamp being read differs.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.GetLastAccessTimeUtc(path));
                // As above, the wrapper must raise exactly ArgumentNullException, matching the
                // framework call.
                Assert.ThrowsException<ArgumentNullException>(() => File.GetLastAccessTimeUtc(path));
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenFile.GetLastAccessTimeUtc(path));
                // Exact-type check again: an empty path must give plain ArgumentException from
                // both calls.
                Assert.ThrowsException<ArgumentException>(() => File.GetLastAccessTimeUtc(path));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalPath = ToAbsolutePath(RootPath, path);

            // 實際執行查詢時間
            DateTime originalDateTime = AlsarenFile.GetLastAccessTimeUtc(originalPath);

            // Both reads use one absolute path, wrapper first. DateTime equality compares ticks,
            // so any difference, however small, fails the assertion below.
            DateTime nativeDateTime = File.GetLastAccessTimeUtc(originalPath);

            // 驗證兩者相同
            Assert.AreEqual(originalDateTime, nativeDateTime);
        }

        #endregion //TestFile

        #region TestDirectory

        /// <summary>
        /// 測試多型 AlsarenFile.SetCreationTimeUtc() 用於目錄
        /// </summary>
        /// <param name="path">目錄路徑</param>
        [SuppressMessage("Style", "IDE0018:可簡化宣告方式", Justification = "<暫止>")]
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectorySetCreationTimeUtcTest(string path)
        {
            // 利用 DataRow 餵給測試函數資料時，若 DataRow 沒有給定，則會傳入一個 null 變數被傳遞進來，所以在此需要考慮 無參數 或 null參數 這兩種情況
            DateTime time = DateTime.Now;

            // time is taken once, before the branches, so the wrapper and the framework receive
            // the same DateTime in every assertion that follows.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.SetCreationTimeUtc(path, time, true));
                // The null case is checked on both sides, so AlsarenFile must match Directory's
                // exception type and not only throw some exception.
                Assert.ThrowsException<ArgumentNullException>(() => Directory.SetCreationTimeUtc(path, time));
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenFile.SetCreationTimeUtc(path, time, true));
                // The wrapper gets a third argument, true, on every call in these Set tests; the
                // Directory call it is compared with has no such argument.
                Assert.ThrowsException<ArgumentException>(() => Directory.SetCreationTimeUtc(path, time));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalFullPath = ToAbsolutePath(RootPath, path);

            // 預期結果的位置不變(來自 Git)
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            #region 測試不存在的目錄

            // 測試不存在的目錄為何，我們統一約定該拋 System.IO.DirectoryNotFoundException
            if (!AlsarenDirectory.Exists(originalFullPath))
            {
                // 判斷目錄存不存在
                Assert.IsFalse(Directory.Exists(expectedResultFullPath));

                // The branch is chosen by the wrapper's Exists on the RootPath tree, and the
                // assertion above requires the ExpectedResultRootPath tree to agree, so a folder
                // missing under one root must be missing under the other.
                Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenFile.SetCreationTimeUtc(originalFullPath, time, true));
                // The framework call targets its own tree, so it checks the same missing-folder
                // case independently of the wrapper.
                Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.SetCreationTimeUtc(expectedResultFullPath, time));
                // Returning here skips the restorer block, since there is no folder whose times
                // could change.
                return;
            }

            #endregion //測試不存在的目錄

            #region 測試目錄存在

            // 做完實際操作後會恢復目錄原來的狀態
            using (TestDirectoryRestorer testOriginalDirectoryRestorer = new TestDirectoryRestorer(originalFullPath))
            using (TestDirectoryRestorer testExpectedResultDirectoryRestorer = new TestDirectoryRestorer(expectedResultFullPath))
            {
                // Only the wrapper writes to the RootPath tree and only Directory writes to the
                // ExpectedResultRootPath tree. If both wrote to one folder, the later call would
                // win and the readback would match whatever the wrapper did.
                AlsarenFile.SetCreationTimeUtc(originalFullPath, time, true);
                // Both restorers are built before either write, and using disposes them in reverse
                // order, expected tree first, even when the assertion inside the block throws. The
                // readback uses Directory for both paths, so only the wrapper's write is under
                // test.
                Directory.SetCreationTimeUtc(expectedResultFullPath, time);

                // 驗證兩者相同
                Assert.AreEqual(Directory.GetCreationTimeUtc(originalFullPath), Directory.GetCreationTimeUtc(expectedResultFullPath));
            }

            #endregion //測試目錄存在
        }

        /// <summary>
        /// 測試多型 AlsarenFile.SetLastWriteTimeUtc() 用於目錄
        /// </summary>
        /// <param name="path">目錄路徑</param>
        [SuppressMessage("Style", "IDE0018:可簡化宣告方式", Justification = "<暫止>")]
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectorySetLastWriteTimeUtcTest(string path)
        {
            // 利用 DataRow 餵給測試函數資料時，若 DataRow 沒有給定，則會傳入一個 null 變數被傳遞進來，所以在此需要考慮 無參數 或 null參數 這兩種情況
            DateTime time = DateTime.Now;

            // Same structure as the creation-time test: null and empty first, then a missing
            // folder, then a restored write on each tree.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.SetLastWriteTimeUtc(path, time, true));
                // Null must give exactly ArgumentNullException from both the wrapper and
                // Directory.
                Assert.ThrowsException<ArgumentNullException>(() => Directory.SetLastWriteTimeUtc(path, time));
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenFile.SetLastWriteTimeUtc(path, time, true));
                // Empty must give exactly ArgumentException, not a derived type, on both sides.
                Assert.ThrowsException<ArgumentException>(() => Directory.SetLastWriteTimeUtc(path, time));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalFullPath = ToAbsolutePath(RootPath, path);

            // 預期結果的位置不變(來自 Git)
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            #region 測試不存在的目錄

            // 測試不存在的目錄為何，我們統一約定該拋 System.IO.DirectoryNotFoundException
            if (!AlsarenDirectory.Exists(originalFullPath))
            {
                // 判斷目錄存不存在
                Assert.IsFalse(Directory.Exists(expectedResultFullPath));

                // Missing folders must fail with DirectoryNotFoundException on the wrapper, just
                // as they do on the framework call below.
                Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenFile.SetLastWriteTimeUtc(originalFullPath, time, true));
                Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.SetLastWriteTimeUtc(expectedResultFullPath, time));
                // The return keeps the write block from running against a folder that does not
                // exist.
                return;
            }

            #endregion //測試不存在的目錄

            #region 測試目錄存在

            // 做完實際操作後會恢復目錄原來的狀態
            using (TestDirectoryRestorer testOriginalDirectoryRestorer = new TestDirectoryRestorer(originalFullPath))
            using (TestDirectoryRestorer testExpectedResultDirectoryRestorer = new TestDirectoryRestorer(expectedResultFullPath))
            {
                // Last write time is set on each tree separately. It is read back only through
                // Directory.GetLastWriteTimeUtc, so the wrapper's own getter plays no part in this
                // check.
                AlsarenFile.SetLastWriteTimeUtc(originalFullPath, time, true);
                // The framework's write to the expected tree supplies the value that the wrapper's
                // result is compared with.
                Directory.SetLastWriteTimeUtc(expectedResultFullPath, time);

                // 驗證兩者相同
                Assert.AreEqual(Directory.GetLastWriteTimeUtc(originalFullPath), Directory.GetLastWriteTimeUtc(expectedResultFullPath));
            }

            #endregion //測試目錄存在
        }

        /// <summary>
        /// 測試多型 AlsarenFile.SetLastAccessTimeUtc() 用於目錄
        /// </summary>
        /// <param name="path">目錄路徑</param>
        [SuppressMessage("Style", "IDE0018:可簡化宣告方式", Justification = "<暫止>")]
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectorySetLastAccessTimeUtcTest(string path)
        {
            // 利用 DataRow 餵給測試函數資料時，若 DataRow 沒有給定，則會傳入一個 null 變數被傳遞進來，所以在此需要考慮 無參數 或 null參數 這兩種情況
            DateTime time = DateTime.Now;

            // Same null, empty, missing and restored-write sequence as the two Set tests above,
            // applied to last access time.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.SetLastAccessTimeUtc(path, time, true));
                // The exact-type rule again: ArgumentNullException from both calls.
                Assert.ThrowsException<ArgumentNullException>(() => Directory.SetLastAccessTimeUtc(path, time));
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenFile.SetLastAccessTimeUtc(path, time, true));
                // Empty path: exactly ArgumentException from both calls.
                Assert.ThrowsException<ArgumentException>(() => Directory.SetLastAccessTimeUtc(path, time));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalFullPath = ToAbsolutePath(RootPath, path);

            // 預期結果的位置不變(來自 Git)
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            #region 測試不存在的目錄

            // 測試不存在的目錄為何，我們統一約定該拋 System.IO.DirectoryNotFoundException
            if (!AlsarenDirectory.Exists(originalFullPath))
            {
                // 判斷目錄存不存在
                Assert.IsFalse(Directory.Exists(expectedResultFullPath));

                // The same missing-folder agreement between the two trees is needed here as in the
                // other Set tests.
                Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenFile.SetLastAccessTimeUtc(originalFullPath, time, true));
                Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.SetLastAccessTimeUtc(expectedResultFullPath, time));
                return;
            }

            #endregion //測試不存在的目錄

            #region 測試目錄存在

            // 做完實際操作後會恢復目錄原來的狀態
            using (TestDirectoryRestorer testOriginalDirectoryRestorer = new TestDirectoryRestorer(originalFullPath))
            using (TestDirectoryRestorer testExpectedResultDirectoryRestorer = new TestDirectoryRestorer(expectedResultFullPath))
            {
                // Access time is set explicitly on each tree, then compared through Directory
                // reads only, so the value checked is the one just written, not one left by
                // earlier use.
                AlsarenFile.SetLastAccessTimeUtc(originalFullPath, time, true);
                Directory.SetLastAccessTimeUtc(expectedResultFullPath, time);

                // 驗證兩者相同
                Assert.AreEqual(Directory.GetLastAccessTimeUtc(originalFullPath), Directory.GetLastAccessTimeUtc(expectedResultFullPath));
            }

            #endregion //測試目錄存在
        }

        /// <summary>
        /// 測試多型 AlsarenFile.GetCreationTimeUtc() 用於目錄
        /// </summary>
        /// <param name="path">目錄路徑</param>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryGetCreationTimeUtcTest(string path)
        {
            // These three directory Get tests read folder times through AlsarenFile, not
            // AlsarenDirectory, so the file wrapper's getters must also accept a folder path.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.GetCreationTimeUtc(path));
                // The wrapper must match Directory's exception type exactly for a null folder
                // path.
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetCreationTimeUtc(path));
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenFile.GetCreationTimeUtc(path));
                // An empty folder path must give exactly ArgumentException on both sides.
                Assert.ThrowsException<ArgumentException>(() => Directory.GetCreationTimeUtc(path));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalFullPath = ToAbsolutePath(RootPath, path);

            // 實際執行查詢時間
            DateTime originalDateTime = AlsarenFile.GetCreationTimeUtc(originalFullPath);

            // The framework's Directory reader is the reference here, while the wrapper is the
            // same AlsarenFile method used for files.
            DateTime nativeDateTime = Directory.GetCreationTimeUtc(originalFullPath);

            // 驗證兩者相同
            Assert.AreEqual(originalDateTime, nativeDateTime);
        }


        /// <summary>
        /// 測試多型 AlsarenFile.GetLastWriteTimeUtc() 用於目錄
        /// </summary>
        /// <param name="path">目錄路徑</param>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryGetLastWriteTimeUtcTest(string path)
        {
            // Same null/empty handling as the creation-time read; only the timestamp kind differs.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.GetLastWriteTimeUtc(path));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetLastWriteTimeUtc(path));
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenFile.GetLastWriteTimeUtc(path));
                Assert.ThrowsException<ArgumentException>(() => Directory.GetLastWriteTimeUtc(path));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalFullPath = ToAbsolutePath(RootPath, path);

            // 實際執行查詢時間
            DateTime originalDateTime = AlsarenFile.GetLastWriteTimeUtc(originalFullPath);

            // No existence branch here either, so for a missing folder both reads must succeed and
            // return equal values, not throw.
            DateTime nativeDateTime = Directory.GetLastWriteTimeUtc(originalFullPath);

            // 驗證兩者相同
            Assert.AreEqual(originalDateTime, nativeDateTime);
        }

        /// <summary>
        /// 測試多型 AlsarenFile.GetLastAccessTimeUtc() 用於目錄
        /// </summary>
        /// <param name="path">目錄路徑</param>
        [DataTestMethod]
        [DirectoryPath(@"measure\ABD\Abdo")]
        [DirectoryPath(@"measure\ABD\Abdo0")]
        [DirectoryPath(@"measure\..\measure\ABD\Abdo")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryGetLastAccessTimeUtcTest(string path)
        {
            // Same null/empty handling again, for last access time.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenFile.GetLastAccessTimeUtc(path));
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetLastAccessTimeUtc(path));
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenFile.GetLastAccessTimeUtc(path));
                Assert.ThrowsException<ArgumentException>(() => Directory.GetLastAccessTimeUtc(path));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalFullPath = ToAbsolutePath(RootPath, path);

            // 實際執行查詢時間
            DateTime originalDateTime = AlsarenFile.GetLastAccessTimeUtc(originalFullPath);

            // Both calls read the same folder, so the test compares only how each one reports the
            // stored access time.
            DateTime nativeDateTime = Directory.GetLastAccessTimeUtc(originalFullPath);

            // 驗證兩者相同
            Assert.AreEqual(originalDateTime, nativeDateTime);
        }

        /// <summary>
        /// 修剪路徑根目錄
        /// </summary>
        /// <param name="fullPath">完整路徑</param>
        /// <param name="fullRoot">根路徑</param>
        /// <returns>修剪的結果</returns>
        private string TrimRoot(string fullPath, string fullRoot)
        {
            // fullPath is returned unchanged when it does not start with fullRoot.
            string answer = fullPath;
            // The prefix check ignores case under the current culture and is purely textual: it
            // does not check that a separator follows the root.
            if (answer.StartsWith(fullRoot, StringComparison.CurrentCultureIgnoreCase))
            {
                // The +1 skips the separator after the root. For root C:\R (length 4) and path
                // C:\R\a\b.xml, startIndex is 5 and the result is a\b.xml. A root that ends with a
                // separator would lose the first character of the remainder.
                int startIndex = fullRoot.Length + 1;
                // The length is whatever follows startIndex. A path equal to the root gives -1,
                // and Substring then throws ArgumentOutOfRangeException.
                answer = answer.Substring(startIndex, answer.Length - startIndex);
            }

            return answer;
        }

        /// <summary>
        /// 測試多型 AlsarenDirectory.Exists()
        /// </summary>
        /// <param name="path">目錄路徑</param>
        [DataTestMethod]
        [DirectoryPath(@"products\ProductAssemblies")]
        [DirectoryPath(@"products\ProductAssemblies0")]
        [DirectoryPath(@"products\..\products\ProductAssemblies")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryExistsTest(string path)
        {
            // Null and empty paths are not split off here as in the other tests, so both data rows
            // reach ToAbsolutePath and Exists, and must agree with Directory.Exists.
            string originalFullPath = ToAbsolutePath(RootPath, path);

            // 預期結果的位置不變(來自 Git)
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            // 實際執行
            bool expectedResult = AlsarenDirectory.Exists(originalFullPath);

            // System.IO's check runs against the expected-result tree. The two trees must hold the
            // same folders for the "0" data rows to agree as missing and the others as present.
            bool originalResult = Directory.Exists(expectedResultFullPath);

            // 驗證兩者相同
            Assert.AreEqual(expectedResult, originalResult);
        }

        /// <summary>
        /// 測試多型 AlsarenDirectory.GetFiles()
        /// </summary>
        /// <param name="path">目錄路徑</param>
        [DataTestMethod]
        // 兩個目錄底下都有 Config\Language，所以有遞迴測試
        [DirectoryPath(@"SpecialProduct\Vet")]
        [DirectoryPath(@"SpecialProduct\Vet0")]
        [DirectoryPath(@"SpecialProduct\Vet\measure")]
        [DirectoryPath(@"SpecialProduct\Vet0\measure")]
        [DataRow(null)]
        [DataRow("")]
        public void DirectoryGetFilesTest(string path)
        {
            // Only the folder path is tested here for null; a null search pattern is tested later,
            // against a folder that exists.
            if (path == null)
            {
                // 原生功能傳入 null 時拋 System.ArgumentNullException
                Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetFiles(path, "*", SearchOption.TopDirectoryOnly));
                // The native call with no pattern is the reference for the null-path case.
                // AlsarenDirectory is called with "*" and TopDirectoryOnly, so both sides are
                // asked the same thing.
                Assert.ThrowsException<ArgumentNullException>(() => Directory.GetFiles(path));
                // Returning keeps the null path out of ToAbsolutePath and the listing calls.
                return;
            }
            else if (path == string.Empty)
            {
                // 原生功能傳入 empty 時拋 System.ArgumentException
                Assert.ThrowsException<ArgumentException>(() => AlsarenDirectory.GetFiles(path, "*", SearchOption.TopDirectoryOnly));
                // Empty must give exactly ArgumentException from both the wrapper and
                // Directory.GetFiles.
                Assert.ThrowsException<ArgumentException>(() => Directory.GetFiles(path));
                return;
            }

            // 因為測試資源到其他主機執行測試時，測試資源位置可能會不同，所以先把給定的路徑轉成絕對路徑
            string originalFullPath = ToAbsolutePath(RootPath, path);

            // 預期結果的位置不變(來自 Git)
            string expectedResultFullPath = ToAbsolutePath(ExpectedResultRootPath, path);

            #region 測試不存在的目錄

            // 測試不存在的目錄為何，我們統一約定該拋 System.IO.DirectoryNotFoundException
            if (!AlsarenDirectory.Exists(originalFullPath))
            {
                // Unlike the Set tests, nothing here asserts that the expected tree lacks the
                // folder. If it existed there, the framework call below would return instead of
                // throwing, and its assertion would fail.
                Assert.ThrowsException<DirectoryNotFoundException>(() => AlsarenDirectory.GetFiles(originalFullPath, "*", SearchOption.TopDirectoryOnly));
                Assert.ThrowsException<DirectoryNotFoundException>(() => Directory.GetFiles(expectedResultFullPath));
                // From here on, CollectionAssert.AreEqual compares the listings element by element
                // and in order. The wrapper must therefore return the same root-relative paths in
                // the same order as Directory.GetFiles, for the top-level and recursive searches
                // and for the empty pattern.
                return;
            }

            #endregion //測試不存在的目錄

            #region 測試目錄存在

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            string[] originalTrimResult = AlsarenDirectory.GetFiles(originalFullPath, "*", SearchOption.TopDirectoryOnly).Select(x => TrimRoot(x, RootPath)).ToArray();

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            string[] expectedResultTrimResult = Directory.GetFiles(expectedResultFullPath).Select(x => TrimRoot(x, ExpectedResultRootPath)).ToArray();

            // 驗證兩者相同
            CollectionAssert.AreEqual(originalTrimResult, expectedResultTrimResult);

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            string[] original_P0_1_Result = AlsarenDirectory.GetFiles(originalFullPath, "*.xml", SearchOption.TopDirectoryOnly).Select(x => TrimRoot(x, RootPath)).ToArray();

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            expectedResultTrimResult = Directory.GetFiles(expectedResultFullPath, "*.xml").Select(x => TrimRoot(x, ExpectedResultRootPath)).ToArray();

            // 驗證兩者相同
            CollectionAssert.AreEqual(original_P0_1_Result, expectedResultTrimResult);

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            string[] original_P0_2_Result = AlsarenDirectory.GetFiles(originalFullPath, "*item*", SearchOption.TopDirectoryOnly).Select(x => TrimRoot(x, RootPath)).ToArray();

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            expectedResultTrimResult = Directory.GetFiles(expectedResultFullPath, "*item*").Select(x => TrimRoot(x, ExpectedResultRootPath)).ToArray();

            // 驗證兩者相同
            CollectionAssert.AreEqual(original_P0_2_Result, expectedResultTrimResult);

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            string[] original_N1_0_Result = AlsarenDirectory.GetFiles(originalFullPath, string.Empty, SearchOption.TopDirectoryOnly).Select(x => TrimRoot(x, RootPath)).ToArray();

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            expectedResultTrimResult = Directory.GetFiles(expectedResultFullPath, string.Empty).Select(x => TrimRoot(x, ExpectedResultRootPath)).ToArray();

            // 驗證兩者相同
            CollectionAssert.AreEqual(original_N1_0_Result, expectedResultTrimResult);

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            string[] original_P1_1_Result = AlsarenDirectory.GetFiles(originalFullPath, "*.xml", SearchOption.AllDirectories).Select(x => TrimRoot(x, RootPath)).ToArray();

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            expectedResultTrimResult = Directory.GetFiles(expectedResultFullPath, "*.xml", SearchOption.AllDirectories).Select(x => TrimRoot(x, ExpectedResultRootPath)).ToArray();

            // 驗證兩者相同
            CollectionAssert.AreEqual(original_P1_1_Result, expectedResultTrimResult);

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            string[] original_P1_2_Result = AlsarenDirectory.GetFiles(originalFullPath, "*item*", SearchOption.AllDirectories).Select(x => TrimRoot(x, RootPath)).ToArray();

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            expectedResultTrimResult = Directory.GetFiles(expectedResultFullPath, "*item*", SearchOption.AllDirectories).Select(x => TrimRoot(x, ExpectedResultRootPath)).ToArray();

            // 驗證兩者相同
            CollectionAssert.AreEqual(original_P1_2_Result, expectedResultTrimResult);

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            string[] original_N1_1_Result = AlsarenDirectory.GetFiles(originalFullPath, string.Empty, SearchOption.AllDirectories).Select(x => TrimRoot(x, RootPath)).ToArray();

            // 相對路徑時需要與根目錄的位置做比較，所以得移除
            expectedResultTrimResult = Directory.GetFiles(expectedResultFullPath, string.Empty, SearchOption.AllDirectories).Select(x => TrimRoot(x, ExpectedResultRootPath)).ToArray();

            // 驗證兩者相同
            CollectionAssert.AreEqual(original_N1_1_Result, expectedResultTrimResult);

            // 原生功能傳入 null 時拋 System.ArgumentNullException
            Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetFiles(originalFullPath, null, SearchOption.TopDirectoryOnly));
            // A null pattern is tested only after the folder is known to exist, so the exception
            // can only come from the pattern argument, not from a missing path.
            Assert.ThrowsException<ArgumentNullException>(() => Directory.GetFiles(expectedResultFullPath, null));

            // The null-pattern rule must also hold when the search is recursive.
            Assert.ThrowsException<ArgumentNullException>(() => AlsarenDirectory.GetFiles(originalFullPath, null, SearchOption.AllDirectories));
            Assert.ThrowsException<ArgumentNullException>(() => Directory.GetFiles(expectedResultFullPath, null, SearchOption.AllDirectories));

            // SearchOption 有定義 'TopDirectoryOnly' 和 'AllDirectories'，但 SearchOption 是 ENUM 可以強制轉型為其他值，原生功能是不允許使用任何不在 SearchOption 定義內的值
            Assert.ThrowsException<ArgumentOutOfRangeException>(() => AlsarenDirectory.GetFiles(originalFullPath, "*", (SearchOption)99));
            // 99 is simply a value outside the two defined SearchOption members. The wrapper must
            // reject it with exactly ArgumentOutOfRangeException, as the framework does.
            Assert.ThrowsException<ArgumentOutOfRangeException>(() => Directory.GetFiles(expectedResultFullPath, "*", (SearchOption)99));

            #endregion //測試目錄存在
        }


        #endregion //TestDirectory

        #endregion //Core
    }
}
