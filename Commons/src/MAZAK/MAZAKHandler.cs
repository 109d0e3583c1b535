/*
 * Carries out file operations on a networked machine's storage by turning a controller-side path
 * into a share path and then using System.IO on it. Each implemented operation first pings the IP,
 * then resolves the share path through CommonUtil.TryGetSharePath, then checks, lists, reads,
 * writes or deletes. Failures are reported in different ways. Deletion returns a message string,
 * listing and reading log and rethrow, and uploads return success tuples. Uploads and the
 * replaced-file deletion build file paths through GetPathInFolder, which keeps every name inside
 * the target folder. The implemented operations do their work synchronously and return
 * already-completed tasks.
 */
using Commons.Utils;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BriveVel.Commons;
using BriveVel.DNC;
using BriveVel.Entities;

namespace Commons.MAZAK
{
    public class MAZAKHandler : IDNCHandler
    {
        /// <summary>
        /// Class-level logger shared by every method that logs its failures.
        /// </summary>
        private readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 刪除檔案
        /// </summary>
        /// <param name="ip">scnc_ip(IP)</param>
        /// <param name="port">scnc_port</param>
        /// <param name="cnFullPath">cnc檔案路徑 </param>
        /// <param name="controllerType">機台系統型號</param>
        /// <returns></returns>
        public Task<string> DeleteFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            // An unreachable machine is reported as a returned warning string, not an exception,
            // so callers must check the returned text.
            if (!CommonUtil.Ping(ip))
            {
                logger.Error($"警告: 檢查不到機台IP{ip} 連線狀態異常...");
                return Task.FromResult($"警告: 檢查不到機台IP{ip} 連線狀態異常...");
            }

            string sharePath = string.Empty;
            // The mapped share path comes back through the ref argument, and a false result ends
            // the call with a failure message.
            if (!CommonUtil.TryGetSharePath(ip, cnFullPath, ref sharePath))
            {
                logger.Error("轉換分享路徑失敗: " + ip + "，物件路徑:" + cnFullPath);
                return Task.FromResult($"轉換分享路徑失敗");
            }

            try
            {
                // File.Delete does not throw when the file itself is absent, so deleting a missing
                // file still ends in success.
                File.Delete(sharePath);
            }
            catch (Exception exception)
            {
                logger.Error(exception, $"檔案刪除動作失敗: {sharePath}");
                return Task.FromResult("刪除檔案動作失敗 Message:" + exception.Message);
            }

            // An empty string is the success signal for this overload, while any non-empty text is
            // an error message.
            return Task.FromResult("");
        }

        public Task<DNCResponseData> DeleteFileAsync(DNCRequestData requestData)
        {
            throw new NotImplementedException();
        }

        public Task<DNCResponseData> DownLoadFileAsync(DNCRequestData requestData)
        {
            throw new NotImplementedException();
        }

        public Task<DeviceStatus_RealTime> GetAcquisitionDataAsync(int deviceId, string ip, string port, string controllerType = "")
        {
            throw new NotImplementedException();
        }

        public Task<List<FileNodeData>> GetFileListAsync(string ip, string port, FileNodeData parent, string controllerType = "")
        {
            // Nodes are added in two passes, all subfolders first and then all files, each linked
            // to the given parent node.
            List<FileNodeData> result = new List<FileNodeData>();
            try
            {
                // 探測機台ip及port
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception($"警告: 檢查不到機台IP{ip} 連線狀態異常...");
                }

                string sharePath = string.Empty;
                if (!CommonUtil.TryGetSharePath(ip, parent.FilePath, ref sharePath))
                {
                    throw new Exception("轉換分享路徑失敗: " + ip + "，物件路徑:" + parent.FilePath);
                }

                if (!Directory.Exists(sharePath))
                {
                    throw new Exception($"指定的檔案路徑 {sharePath} 檢查不到...");
                }

                DirectoryInfo source = new DirectoryInfo(sharePath);
                DirectoryInfo[] folders = source.GetDirectories();
                string fileName = string.Empty;
                string filePath = string.Empty;
                string fileSize = string.Empty;
                string machine = string.Empty;
                string lastWriteTime = string.Empty;

                for (int i = 0; i < folders.Length; i++)
                {
                    fileName = folders[i].Name;
                    // A trailing separator is appended so folder paths are told apart from file
                    // paths; for example a folder "NC" under "\\srv\share" becomes
                    // "\\srv\share\NC\".
                    filePath = $"{folders[i].FullName}{Path.DirectorySeparatorChar}";
                    fileSize = string.Empty;
                    machine = string.Empty;
                    // Times are the local last-write times formatted to the second, e.g.
                    // "2024-01-31 08:05:09" style text.
                    lastWriteTime = folders[i].LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                    result.Add(new FileNodeData(
                        filePath,
                        fileName,
                        parent,
                        true,
                        fileSize,
                        machine,
                        lastWriteTime));
                }

                FileInfo[] files = source.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    fileName = files[i].Name;
                    filePath = files[i].FullName;
                    // Only files get a size, which is the byte length passed through
                    // CommonUtil.FormatFileSize.
                    fileSize = CommonUtil.FormatFileSize(files[i].Length);
                    machine = string.Empty;
                    lastWriteTime = files[i].LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                    result.Add(new FileNodeData(
                        filePath,
                        fileName,
                        parent,
                        false,
                        fileSize,
                        machine,
                        lastWriteTime));
                }

                return Task.FromResult(result);
            }
            catch (Exception exception)
            {
                logger.Error(exception, "MAZAK探測路徑檔案清單錯誤");
                // Failures thrown inside the try, such as a failed ping or a missing folder, are
                // logged here too. The inner exception is rethrown when one exists, otherwise the
                // caught exception itself.
                throw exception.InnerException ?? exception;
            }
        }

        public Task<DNCResponseData> GetFileListAsync(DNCRequestData requestData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 探測機台內檔案，只取檔名
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="currentPath"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public Task<List<string>> GetFileNameListAsync(string ip, string port, string currentPath, string controllerType = "")
        {
            try
            {
                // 探測機台ip及port
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception($"警告: 檢查不到機台IP{ip} 連線狀態異常...");
                }

                string sharePath = string.Empty;
                if (!CommonUtil.TryGetSharePath(ip, currentPath, ref sharePath))
                {
                    throw new Exception("轉換分享路徑失敗: " + ip + "，物件路徑:" + currentPath);
                }

                if (!Directory.Exists(sharePath))
                {
                    throw new Exception($"指定的檔案路徑 {sharePath} 檢查不到...");
                }

                DirectoryInfo source = new DirectoryInfo(sharePath);
                // Only the names of files directly in the folder are returned, without path;
                // subfolders are left out.
                return Task.FromResult(source.GetFiles().Select(f => f.Name).ToList());
            }
            catch (Exception exception)
            {
                logger.Error(exception, "MAZAK探測路徑檔案名稱清單錯誤");
                throw exception.InnerException ?? exception;
            }
        }

        public Task<DeviceStatus_RealTime> GetRealTimeDetailInfo(string ip, string port, string controllerType = "")
        {
            throw new NotImplementedException();
        }

        public List<string> ReadDrive(string ip, string port)
        {
            throw new NotImplementedException();
        }

        public Task<string> ReadFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            try
            {
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception($"警告: 檢查不到機台IP{ip} 連線狀態異常...");
                }

                string sharePath = string.Empty;
                if (!CommonUtil.TryGetSharePath(ip, cnFullPath, ref sharePath))
                {
                    throw new Exception("轉換分享路徑失敗: " + ip + "，物件路徑:" + cnFullPath);
                }

                // File.Exists is false for a directory path as well, so pointing at a folder fails
                // here.
                if (!File.Exists(sharePath))
                {
                    throw new Exception($"指定的檔案 {sharePath} 檢查不到...");
                }

                string content = string.Empty;
                // FileShare.Read lets other readers open the file while it is read but refuses
                // writers.
                using (FileStream fs = new FileStream(sharePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // StreamReader with no encoding argument reads as UTF-8 unless a byte order
                    // mark says otherwise.
                    using (StreamReader reader = new StreamReader(fs))
                    {
                        //全部讀出來
                        content = reader.ReadToEnd();
                    }
                }

                return Task.FromResult(content);
            }
            catch (Exception exception)
            {
                logger.Error(exception, "MAZAK讀取檔案錯誤");
                throw exception.InnerException ?? exception;
            }
        }

        public Task<DNCResponseData> UpLoadFileAsync(DNCRequestData requestData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 覆寫或新增多個檔案，並回傳(上傳成功, 檔名(含失敗原因), 錯誤訊息)
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="filePath"></param>
        /// <param name="fileNameAndContent">(魔術對象完整檔名, (舊的檔案儲存後名稱, 內容))</param>
        /// <param name="overwrite"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public Task<List<(bool, string, string)>> UpLoadFileMoreNewAsync(string ip, string port, string filePath, Dictionary<string, (string, string)> fileNameAndContent, bool overwrite, string controllerType = "")
        {
            // Each dictionary key is the file name actually written, Item1 is the name shown in
            // results, and Item2 is the content. The list gets one entry per key, or a single
            // failure entry if the outer catch runs.
            List<(bool, string, string)> result = new List<(bool, string, string)>();
            try
            {
                // 探測機台ip及port
                if (!CommonUtil.Ping(ip))
                {
                    // This throw skips every file and lands in the outer catch, which adds one
                    // failure entry with an empty name.
                    throw new Exception($"警告: 檢查不到機台IP{ip} 連線狀態異常...");
                }

                string sharePath = string.Empty;
                string tmpName;
                foreach (KeyValuePair<string, (string, string)> kv in fileNameAndContent)
                {
                    try
                    {
                        // The share path is resolved again for every entry, so a mapping or folder
                        // failure is recorded against that file and the loop moves on to the next.
                        if (!CommonUtil.TryGetSharePath(ip, filePath, ref sharePath))
                        {
                            throw new Exception("轉換分享路徑失敗: " + ip + "，物件路徑:" + filePath);
                        }

                        if (!Directory.Exists(sharePath))
                        {
                            throw new Exception($"指定的檔案路徑 {sharePath} 檢查不到...");
                        }

                        // Appends the separator when missing so the folder is always handed to
                        // GetPathInFolder in the same trailing-separator form.
                        if (!sharePath.EndsWith(Path.DirectorySeparatorChar))
                        {
                            sharePath = $@"{sharePath}{Path.DirectorySeparatorChar}";
                        }

                        // FileMode.Create truncates an existing file; without overwrite,
                        // FileMode.CreateNew fails on it instead, so it is kept. The port is not
                        // read here.
                        using (FileStream fs = new FileStream(GetPathInFolder(sharePath, kv.Key), overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite))
                        {
                            using (StreamWriter sw = new StreamWriter(fs))
                            {
                                sw.Write(kv.Value.Item2);
                            }
                        }

                        // When the shown name differs from the written key, the key is appended in
                        // parentheses; for example Item1 "O100" with key "O100_1" gives "O100(原
                        // O100_1)". Matching names give just "O100".
                        tmpName = kv.Value.Item1 == kv.Key ? "" : $"(原 {kv.Key})";
                        result.Add((true, $"{kv.Value.Item1}{tmpName}", ""));
                    }
                    catch (Exception exception)
                    {
                        logger.Error(exception, $"MAZAK上傳檔案錯誤: {ip} 物件:{kv.Value.Item1}，原因:{exception.Message}");
                        // A failed entry uses the same naming format as a success and carries the
                        // exception message as its third field.
                        result.Add((false, $"{kv.Value.Item1}{(kv.Value.Item1 == kv.Key ? "" : $"(原 {kv.Key})")}", exception.Message));
                    }
                }
            }
            catch (Exception exception)
            {
                logger.Error(exception, "MAZAK上傳檔案錯誤");
                // Reached only when the ping fails or the dictionary itself cannot be enumerated,
                // since per-file errors are caught inside the loop.
                result.Add((false, "", exception.Message));
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// 覆寫或新增檔案，並回傳(上傳成功, 錯誤訊息)
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="content"></param>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <param name="overwrite"></param>
        /// <param name="overwriteFileName"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public Task<(bool, string)> UpLoadFileNewAsync(string ip, string port, string content, string filePath, string fileName, bool overwrite, string overwriteFileName = "", string controllerType = "")
        {
            // Set to true only after the content has been fully written and the stream closed, so
            // any earlier exception leaves it false.
            bool checkOK = false;
            string errMsg = string.Empty;
            try
            {
                // 探測機台ip及port
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception($"警告: 檢查不到機台IP{ip} 連線狀態異常...");
                }

                string sharePath = string.Empty;
                if (!CommonUtil.TryGetSharePath(ip, filePath, ref sharePath))
                {
                    throw new Exception("轉換分享路徑失敗: " + ip + "，物件路徑:" + filePath);
                }

                if (!Directory.Exists(sharePath))
                {
                    throw new Exception($"指定的檔案路徑 {sharePath} 檢查不到...");
                }

                if (!sharePath.EndsWith(Path.DirectorySeparatorChar))
                {
                    sharePath = $@"{sharePath}{Path.DirectorySeparatorChar}";
                }

                // 覆寫時先刪除被取代的檔案
                if (overwrite && !string.IsNullOrEmpty(overwriteFileName) && overwriteFileName != fileName)
                {
                    File.Delete(GetPathInFolder(sharePath, overwriteFileName));
                }

                // Uses the same mode choice as the multi-file upload: truncate when overwriting,
                // fail on an existing file otherwise.
                using (FileStream fs = new FileStream(GetPathInFolder(sharePath, fileName), overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(content);
                    }
                }

                checkOK = true;
            }
            catch (Exception exception)
            {
                // Errors are not logged here; the message is returned with a prefix, and checkOK
                // stays false.
                errMsg = $"MAZAK上傳檔案錯誤: {exception.Message}";
            }

            return Task.FromResult(new ValueTuple<bool, string>(checkOK, errMsg));
        }

        /// <summary>
        /// Builds the full path of fileName inside folder and throws if the result is not strictly
        /// inside that folder.
        /// </summary>
        private static string GetPathInFolder(string folder, string fileName)
        {
            string basePath = Path.GetFullPath(folder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar))
            {
                // The trailing separator keeps the prefix test below from accepting a sibling
                // folder; without it a base of "\\srv\NC" would also match "\\srv\NC2\x".
                basePath += Path.DirectorySeparatorChar;
            }

            // GetFullPath resolves ".." segments before the check. Path.Combine returns fileName
            // alone when it is rooted, so an absolute name ends up outside the base.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // Rejects names that resolve outside the folder, such as "..\x" becoming "\\srv\x",
            // and names that resolve to the folder itself, such as "" or ".". The check ignores
            // case.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || fullPath.Length == basePath.Length)
            {
                throw new Exception($"檔案名稱不合法: {fileName}");
            }

            return fullPath;
        }
    }
}
