/*
 * Serves file operations on an OKUMA lathe by turning each request path into a UNC path under \\ip
 * and then using ordinary System.IO calls on it. Each working method first pings the host through
 * CommonUtil.Ping, then resolves the path with CommonUtil.TryGetSharePath, which refuses paths
 * outside \\ip, and only then touches the share. Listing and reading throw on failure, delete
 * returns error text, and the two upload methods return success flags with messages. Upload
 * targets are built by GetTargetFilePath so a file name cannot leave the chosen folder. The
 * handler keeps no state besides its logger, so calls need no order.
 */
using Commons.Utils;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using File = System.IO.File;

namespace Commons.OKUMA
{
    /// <summary>
    /// Reaches the lathe through its Windows share at \\ip. The port and controllerType arguments
    /// are not used, and the request-object overloads throw NotSupportedException.
    /// </summary>
    public class OKUMAHandler : IDNCHandler
    {
        /// <summary>
        /// Written to only on error paths, and UpLoadFileNewAsync never writes to it.
        /// </summary>
        private readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <inheritdoc />
        public Task<string> DeleteFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            // Ping throws when the host name cannot be resolved, and that exception is not caught
            // here.
            if (!CommonUtil.Ping(ip))
            {
                logger.Error("尝试连接OKUMA设备时发生异常：无法Ping通，IP地址：" + ip);
                // The work runs synchronously on the calling thread, and Task.FromResult only
                // wraps the finished value, so awaiting adds no concurrency.
                return Task.FromResult("OKUMA设备Ping不通，请检查台账配置的IP地址是否正确，IP地址：" + ip);
            }
            // TryGetSharePath overwrites this, and leaves it empty when it returns false.
            string sharePath = string.Empty;
            // The path must resolve under \\ip, so a request for one machine cannot delete files
            // elsewhere.
            if (!CommonUtil.TryGetSharePath(ip, cnFullPath, ref sharePath))
            {
                logger.Error("机器IP与文件路径不匹配，机器IP：" + ip + "，文件路径：" + cnFullPath);
                return Task.FromResult("机器IP与文件路径不匹配");
            }
            try
            {
                // File.Delete does not throw when the file is already gone, so a missing file also
                // returns success.
                File.Delete(sharePath);
            }
            catch (Exception ex)
            {
                // A path that names a folder, a read-only file or a file held open ends here, and
                // the error text is returned instead of thrown.
                logger.Error(ex, "CALDEVIO删除文件" + sharePath + "操作失败，请排查文件路径与权限是否正常");
                return Task.FromResult("Server端文件删除请求发生异常:" + ex.Message);
            }
            // An empty string means success. Any other value is the error text.
            return Task.FromResult("");
        }

        /// <inheritdoc />
        public Task<BriveVel.DNC.DNCResponseData> DeleteFileAsync(BriveVel.DNC.DNCRequestData requestData)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<BriveVel.DNC.DNCResponseData> DownLoadFileAsync(BriveVel.DNC.DNCRequestData requestData)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<BriveVel.Entities.DeviceStatus_RealTime> GetAcquisitionDataAsync(int deviceId, string ip, string port, string controllerType = "")
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<List<BriveVel.Commons.FileNodeData>> GetFileListAsync(string ip, string port, BriveVel.Commons.FileNodeData parent, string controllerType = "")
        {
            // Folders are added first and files after them, so callers see all folders ahead of
            // any file.
            List<BriveVel.Commons.FileNodeData> fileNodes = new List<BriveVel.Commons.FileNodeData>();
            try
            {
                // Unlike DeleteFileAsync, failures here are thrown, so the caller gets an
                // exception and not a message.
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception("OKUMA设备Ping不通，请检查台账配置的IP地址是否正确，IP地址：" + ip);
                }
                string fullPath = string.Empty;
                // A null parent throws NullReferenceException inside the try, so it is logged and
                // rethrown like the other errors.
                if (!CommonUtil.TryGetSharePath(ip, parent.FilePath, ref fullPath))
                {
                    throw new Exception("机器IP：" + ip + "与文件路径不匹配，对应文件路径：" + parent.FilePath);
                }
                if (!Directory.Exists(fullPath))
                {
                    throw new Exception("下发的文件夹路径：" + fullPath + "在本地路径不存在，请核实具体路径");
                }
                DirectoryInfo directoryInfos = new DirectoryInfo(fullPath);
                DirectoryInfo[] dirs = directoryInfos.GetDirectories();
                // These locals are reused by both loops, and each iteration sets every one before
                // use.
                string filename, filePath, fileSize, thumbnailFilePath, lastModifiedDate;
                for (int i = 0; i < dirs.Length; i++)
                {
                    filename = dirs[i].Name;
                    // A trailing separator marks the folder path, so a child request can be built
                    // on it.
                    filePath = dirs[i].FullName + Path.DirectorySeparatorChar;
                    // Folders carry no size, and callers get an empty string rather than "0Bytes".
                    fileSize = string.Empty;
                    thumbnailFilePath = string.Empty;
                    // Times are in this host's local time zone, in the same pattern as
                    // CommonUtil.NCFileTimeFormatString.
                    lastModifiedDate = dirs[i].LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                    // true marks the node as a folder, and parent is stored so each node links
                    // back to the folder it was listed from.
                    fileNodes.Add(new BriveVel.Commons.FileNodeData(filePath, filename, parent, true, fileSize, thumbnailFilePath, lastModifiedDate));
                }
                var allFis = directoryInfos.GetFiles();
                for (int i = 0; i < allFis.Length; i++)
                {
                    filename = allFis[i].Name;
                    // File paths get no trailing separator, which is what sets them apart from the
                    // folder paths above.
                    filePath = allFis[i].FullName;
                    fileSize = CommonUtil.FormatFileSize(allFis[i].Length);
                    thumbnailFilePath = string.Empty;
                    lastModifiedDate = allFis[i].LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                    fileNodes.Add(new BriveVel.Commons.FileNodeData(filePath, filename, parent, false, fileSize, thumbnailFilePath, lastModifiedDate));
                }
                return Task.FromResult(fileNodes);
            }
            catch (Exception ex)
            {
                // The exception is logged with its own trace before being rethrown, so the log
                // keeps the full stack.
                logger.Error(ex, "CALDEVIO Server端接收文件列表请求杯请求报错");
                // Rethrowing with throw replaces the stack trace, and an inner exception, when
                // present, is raised in place of the outer one.
                throw ex.InnerException ?? ex;
            }
        }

        /// <inheritdoc />
        public Task<BriveVel.DNC.DNCResponseData> GetFileListAsync(BriveVel.DNC.DNCRequestData requestData)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<List<string>> GetFileNameListAsync(string ip, string port, string currentPath, string controllerType = "")
        {
            try
            {
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception("OKUMA设备Ping不通，请检查台账配置的IP地址是否正确，IP地址：" + ip);
                }
                string fullPath = string.Empty;
                if (!CommonUtil.TryGetSharePath(ip, currentPath, ref fullPath))
                {
                    throw new Exception("机器IP：" + ip + "与文件路径不匹配，对应文件路径：" + currentPath);
                }
                if (!Directory.Exists(fullPath))
                {
                    throw new Exception("下发的文件夹路径：" + fullPath + "在本地路径不存在，请核实具体路径");
                }
                DirectoryInfo directoryInfos = new DirectoryInfo(fullPath);
                // Only the file names are returned, without folders or paths. An empty folder
                // gives an empty list.
                return Task.FromResult(directoryInfos.GetFiles().Select(m => m.Name).ToList());
            }
            catch (Exception ex)
            {
                logger.Error(ex, "CALDEVIO Server端接收文件名列表请求报错");
                // Same rethrow rule as GetFileListAsync, so a wrapped exception reaches the caller
                // as its inner one.
                throw ex.InnerException ?? ex;
            }
        }

        /// <inheritdoc />
        public Task<BriveVel.Entities.DeviceStatus_RealTime> GetRealTimeDetailInfo(string ip, string port, string controllerType = "")
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 读取本机路径
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public List<string> ReadDrive(string ip, string port)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<string> ReadFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            try
            {
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception("OKUMA设备Ping不通，请检查台账配置的IP地址是否正确，IP地址：" + ip);
                }
                string fullPath = string.Empty;
                if (!CommonUtil.TryGetSharePath(ip, cnFullPath, ref fullPath))
                {
                    throw new Exception("机器IP：" + ip + "与文件路径不匹配，对应文件路径：" + cnFullPath);
                }
                // File.Exists is also false for a folder path or a denied path, so both are
                // reported as not existing.
                if (!File.Exists(fullPath))
                {
                    throw new Exception("下发的文件路径：" + fullPath + "在本地路径不存在，请核实具体路径");
                }
                string fileContent = string.Empty;
                // FileShare.Read lets others keep reading while this reads. The text is decoded as
                // UTF-8 unless a BOM says otherwise.
                using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (StreamReader sr = new StreamReader(fs))
                        fileContent = sr.ReadToEnd();
                }
                // The whole file is held in memory as one string.
                return Task.FromResult(fileContent);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "CALDEVIO Server端读取文件请求报错");
                throw (ex.InnerException ?? ex);
            }
        }

        /// <inheritdoc />
        public Task<BriveVel.DNC.DNCResponseData> UpLoadFileAsync(BriveVel.DNC.DNCRequestData requestData)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<List<(bool state, string fileName, string msg)>> UpLoadFileMoreNewAsync(string ip, string port, string filePath, Dictionary<string, (string extension, string content)> fileNameAndContent, bool overwrite, string controllerType = "")
        {
            // The element names differ from those in the signature, but tuples convert by
            // position, so isSuccess becomes state, the name becomes fileName and exceptionMsg
            // becomes msg.
            List<(bool isSuccess, string IPAddress_FilePath_FileName, string exceptionMsg)> result =
                new List<(bool isSuccess, string IPAddress_FilePath_FileName, string exceptionMsg)>();
            try
            {
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception("OKUMA设备Ping不通，请检查台账配置的IP地址是否正确，IP地址：" + ip);
                }
                // Shared by every iteration; TryGetSharePath clears it at the start of each call,
                // so no value carries over from one file to the next.
                string fullPath = string.Empty;
                // Each file gets its own try, so one failure adds a failed entry and the rest
                // still go on. A failed ping adds a single entry with an empty name.
                foreach (var kv in fileNameAndContent)
                {
                    try
                    {
                        // filePath is the same for every entry, so a bad folder gives one
                        // identical failed entry per file rather than a single error.
                        if (!CommonUtil.TryGetSharePath(ip, filePath, ref fullPath))
                        {
                            throw new Exception("机器IP：" + ip + "与文件路径不匹配，对应文件路径：" + filePath);
                        }
                        if (!Directory.Exists(fullPath))
                        {
                            throw new Exception("上传的文件夹路径：" + fullPath + "在本地路径不存在，请核实具体路径");
                        }
                        if (!fullPath.EndsWith(Path.DirectorySeparatorChar))
                        {
                            // GetTargetFilePath joins the folder and file name by plain string
                            // concatenation, so the folder path must end in a separator.
                            fullPath = fullPath + Path.DirectorySeparatorChar;
                        }
                        // FileMode.Create overwrites; without overwrite, FileMode.CreateNew fails
                        // on an existing file. FileShare.ReadWrite lets the machine keep the file
                        // open during the write.
                        using (FileStream fs = new FileStream(GetTargetFilePath(fullPath, kv.Key), overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite))
                        {
                            // StreamWriter defaults to UTF-8 without a BOM, so the content is
                            // written in that encoding.
                            using (StreamWriter sw = new StreamWriter(fs))
                                sw.Write(kv.Value.Item2);
                        }
                        // Item1 is the source name. When the name written (the key) differs,
                        // "@NC程序名改为" plus the new name is added.
                        result.Add((true, kv.Value.Item1 + (kv.Value.Item1 == kv.Key ? "" : "@NC程序名改为" + kv.Key), ""));
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex, "Server端文件上传请求发生异常,机器" + ip + "路径" + kv.Value.Item1 + "异常" + ex.Message);
                        result.Add((false, kv.Value.Item1 + (kv.Value.Item1 == kv.Key ? "" : "@NC程序名改为" + kv.Key), ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "CALDEVIO Server端文件批量上传请求报错");
                result.Add((false, "", ex.Message));
            }
            // An empty dictionary after a successful ping returns an empty list with no error
            // entry.
            return Task.FromResult(result);
        }

        /// <inheritdoc />
        public Task<(bool state, string msg)> UpLoadFileNewAsync(string ip, string port, string content, string filePath, string fileName, bool overwrite, string overwriteFileName = "", string controllerType = "")
        {
            // Errors are only returned in the message and are not logged here.
            bool isSuccess = false;
            string exceptionMsg = string.Empty;
            try
            {
                if (!CommonUtil.Ping(ip))
                {
                    throw new Exception("OKUMA设备Ping不通，请检查台账配置的IP地址是否正确，IP地址：" + ip);
                }
                string fullPath = string.Empty;
                if (!CommonUtil.TryGetSharePath(ip, filePath, ref fullPath))
                {
                    throw new Exception("机器IP：" + ip + "与文件路径不匹配，对应文件路径：" + filePath);
                }
                if (!Directory.Exists(fullPath))
                {
                    throw new Exception("上传的文件夹路径：" + fullPath + "在本地路径不存在，请核实具体路径");
                }
                if (!fullPath.EndsWith(Path.DirectorySeparatorChar))
                {
                    fullPath = fullPath + Path.DirectorySeparatorChar;
                }
                // 覆盖时先删除被替换的文件
                if (overwrite && !string.IsNullOrEmpty(overwriteFileName) && overwriteFileName != fileName)
                {
                    // Example: overwrite true, overwriteFileName "A.MIN", fileName "B.MIN". A.MIN
                    // is deleted, then B.MIN is created or replaced. Deleting a name that is
                    // already gone does not throw, and the old name also passes the folder check
                    // in GetTargetFilePath.
                    File.Delete(GetTargetFilePath(fullPath, overwriteFileName));
                }
                // Without overwrite, an existing file makes CreateNew throw IOException, and the
                // caller gets that message with isSuccess false.
                using (FileStream fs = new FileStream(GetTargetFilePath(fullPath, fileName), overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                        sw.Write(content);
                }
                isSuccess = true;
            }
            catch (Exception ex)
            {
                // The caller sees the failure only through this text, because isSuccess stays
                // false.
                exceptionMsg = "Server端文件上传请求发生异常:" + ex.Message;
            }
            return Task.FromResult((isSuccess, exceptionMsg));
        }

        private static string GetTargetFilePath(string directoryPath, string fileName)
        {
            // Rejects a file name whose ".." segments or rooted form would land outside the target
            // folder.
            string targetPath = Path.GetFullPath(directoryPath + fileName);
            // Both callers pass a folder ending in a separator, so the prefix keeps it, and a
            // sibling folder such as PROG2 does not pass as PROG. The comparison ignores case,
            // matching Windows paths.
            if (!targetPath.StartsWith(Path.GetFullPath(directoryPath), StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("文件名：" + fileName + "不在上传的文件夹路径：" + directoryPath + "内");
            }
            // The normalized path is returned, so the file is opened at the same location that was
            // checked.
            return targetPath;
        }
    }
}
