/*
 * Implements the DNC handler for Mitsubishi controllers through the EZNCAUTLib library: listing
 * folders, reading, writing and deleting NC files, and sampling run and alarm status. Each public
 * operation opens its own connection through Connect and closes it in a finally block, so no
 * connection state is kept between calls; batch upload shares one connection across all of its
 * files. Library return codes other than S_OK become exceptions through Check. Listing and reading
 * log and rethrow them, while delete, upload and status reading turn them into return values. The
 * DNCRequestData overloads and the detail and drive methods are not supported.
 */
using BriveVel.Commons;
using BriveVel.DNC;
using BriveVel.Entities;
using Commons.EZSocket.EZSocketdef;
using Commons.Utils;
using EZNCAUTLib;
using NLog;
using System.Text;

namespace Commons.EZSocket
{
    /// <summary>
    /// 三菱控制器（EZSocket）。每次操作单独连接一次控制器，路径形如 M01:\PRG\USER\O1000。
    /// </summary>
    public class EZSocketHandler : IDNCHandler
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 连接超时（秒）
        /// </summary>
        private const int TimeOut = 10;

        /// <summary>
        /// 连接控制器；系统型号为MeldasModels的名称，其数值与sysType一一对应，未设置时按M800M连接
        /// </summary>
        private DispEZNcCommunication Connect(string ip, string port, string controllerType)
        {
            // An empty or unknown controllerType falls back to M800M; Enum.TryParse also accepts a
            // numeric string such as "5" and uses that number as the system type.
            int systemType = (int)(Enum.TryParse(controllerType, out MeldasModels model) ? model : MeldasModels.M800M);
            var ez = new DispEZNcCommunication();
            // The port string is converted with Convert.ToInt32, so a non-numeric port throws
            // before any connection is tried.
            int ret = ez.SetTCPIPProtocol(ip, Convert.ToInt32(port));
            if (ret == (int)SuccessCodes.S_OK)
            {
                ret = ez.Open2(systemType, 1, TimeOut, "EZNC_LOCALHOST");
            }
            // Reached with a non-OK code from either SetTCPIPProtocol or Open2; the message
            // carries whichever code failed first.
            if (ret != (int)SuccessCodes.S_OK)
            {
                throw new Exception($"连接三菱控制器失败，IP：{ip}，端口：{port}，错误代码：{ret}");
            }
            return ez;
        }

        /// <summary>
        /// Turns a library return code into an exception whose message is the action text plus the
        /// code; S_OK is the only code that passes.
        /// </summary>
        private static void Check(int ret, string action)
        {
            if (ret != (int)SuccessCodes.S_OK)
            {
                throw new Exception($"{action}失败，错误代码：{ret}");
            }
        }

        /// <summary>
        /// Ensures a trailing backslash so a name can be appended: "M01:\PRG\USER" becomes
        /// "M01:\PRG\USER\", and a path already ending in "\" is kept.
        /// </summary>
        private static string Folder(string path) => path.EndsWith("\\") ? path : path + "\\";

        /// <summary>
        /// 列出文件夹：每项为“名称\t大小\t日期”，文件夹名称以\结尾
        /// </summary>
        private List<string[]> FindDir(string ip, string port, string path, string controllerType)
        {
            var ez = Connect(ip, port, controllerType);
            try
            {
                var entries = new List<string[]>();
                int ret = ez.File_FindDir2(path, (int)(FileDir.EZNC_DISK_DIRTYPE | FileDir.EZNC_DISK_SIZE | FileDir.EZNC_DISK_DATE), out string fileInfo);
                // Each S_OK yields one entry split on tabs into name, size and date; the loop
                // stops on the first code that is not S_OK.
                while (ret == (int)SuccessCodes.S_OK)
                {
                    entries.Add(fileInfo.Split('\t'));
                    ret = ez.File_FindNextDir(out fileInfo);
                }
                // The directory search is reset before the end code is checked, so it is reset
                // even when the listing is about to fail.
                ez.File_ResetDir();
                // S_FLASE is the normal end of the listing; any other non-OK code makes Check
                // throw and no partial list is returned.
                if (ret != (int)SuccessCodes.S_FLASE)
                {
                    Check(ret, "读取文件夹" + path);
                }
                return entries;
            }
            finally
            {
                ez.Close();
            }
        }

        public Task<List<FileNodeData>> GetFileListAsync(string ip, string port, FileNodeData parent, string controllerType = "")
        {
            try
            {
                string folder = Folder(parent.FilePath);
                var entries = FindDir(ip, port, folder, controllerType);
                // Folders come first and files after, each in controller order. For folder
                // "M01:\PRG\" and entry "USER\", the node path is "M01:\PRG\USER\" (backslash
                // kept) and the name is "USER"; folders get no size.
                var result = entries.Where(e => e[0].EndsWith("\\"))
                    .Select(e => new FileNodeData(folder + e[0], e[0].TrimEnd('\\'), parent, true, "", "", e[2])).ToList();
                result.AddRange(entries.Where(e => !e[0].EndsWith("\\"))
                    .Select(e => new FileNodeData(folder + e[0], e[0], parent, false, CommonUtil.FormatFileSize(long.Parse(e[1])), "", e[2])));
                return Task.FromResult(result);
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"三菱控制器IP：{ip}，端口：{port}，读取文件列表失败，路径：{parent.FilePath}");
                // Rethrown with only the message, so callers see the Chinese error text and not
                // the library exception type.
                throw new Exception(ex.Message);
            }
        }

        public Task<List<string>> GetFileNameListAsync(string ip, string port, string currentPath, string controllerType = "")
        {
            try
            {
                // Keeps only files, by name without the folder path; subfolders (names ending in
                // "\") are dropped.
                return Task.FromResult(FindDir(ip, port, Folder(currentPath), controllerType).Where(e => !e[0].EndsWith("\\")).Select(e => e[0]).ToList());
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"三菱控制器IP：{ip}，端口：{port}，读取文件名列表失败，路径：{currentPath}");
                throw new Exception(ex.Message);
            }
        }

        public Task<string> ReadFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            try
            {
                var ez = Connect(ip, port, controllerType);
                try
                {
                    Check(ez.File_OpenFile3(cnFullPath, (int)OpenFileMode.EZNC_FILE_READ), "打开文件" + cnFullPath);
                    using var content = new MemoryStream();
                    byte[] data;
                    // Reads chunks of DataBufferSize until the library returns an empty chunk; the
                    // empty final chunk adds nothing to the stream.
                    do
                    {
                        Check(ez.File_ReadFile2((int)EZSocketNcDef.DataBufferSize, out object buffer), "读取文件" + cnFullPath);
                        data = (byte[])buffer;
                        content.Write(data, 0, data.Length);
                    } while (data.Length > 0);
                    // The whole file is decoded as UTF-8 after all chunks are collected.
                    return Task.FromResult(Encoding.UTF8.GetString(content.ToArray()));
                }
                finally
                {
                    // The file is closed before the connection, on success and on failure alike.
                    ez.File_CloseFile2();
                    ez.Close();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"三菱控制器IP：{ip}，端口：{port}，读取文件失败：{cnFullPath}");
                throw new Exception(ex.Message);
            }
        }

        public Task<string> DeleteFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            try
            {
                var ez = Connect(ip, port, controllerType);
                try
                {
                    Check(ez.File_Delete2(cnFullPath), "删除文件" + cnFullPath);
                }
                finally
                {
                    ez.Close();
                }
                // Returns an empty string on success and the error message on failure; unlike
                // reading, it never throws.
                return Task.FromResult("");
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"三菱控制器IP：{ip}，端口：{port}，删除文件失败：{cnFullPath}");
                return Task.FromResult(ex.Message);
            }
        }

        /// <summary>
        /// 写入文件；不覆盖时文件已存在即失败
        /// </summary>
        private static void WriteFile(DispEZNcCommunication ez, string path, string content, bool overwrite)
        {
            // OVERWRITE replaces an existing file; WRITE fails if the file already exists, which
            // Check reports as an open failure.
            Check(ez.File_OpenFile3(path, (int)(overwrite ? OpenFileMode.EZNC_FILE_OVERWRITE : OpenFileMode.EZNC_FILE_WRITE)), "打开文件" + path);
            try
            {
                // The content is encoded as UTF-8 and sent in a single write call.
                Check(ez.File_WriteFile(Encoding.UTF8.GetBytes(content)), "写入文件" + path);
            }
            finally
            {
                // Closing in finally leaves the connection free for the next file even when a
                // write fails.
                ez.File_CloseFile2();
            }
        }

        public Task<(bool state, string msg)> UpLoadFileNewAsync(string ip, string port, string content, string filePath, string fileName, bool overwrite, string overwriteFileName = "", string controllerType = "")
        {
            try
            {
                var ez = Connect(ip, port, controllerType);
                try
                {
                    // 覆盖时先删除被替换的文件（结果不影响上传）
                    if (overwrite && !string.IsNullOrEmpty(overwriteFileName) && overwriteFileName != fileName)
                    {
                        // For overwriteFileName "O1000" and fileName "O2000", O1000 is deleted and
                        // O2000 is written; the delete's return code is not checked.
                        ez.File_Delete2(Folder(filePath) + overwriteFileName);
                    }
                    WriteFile(ez, Folder(filePath) + fileName, content, overwrite);
                }
                finally
                {
                    ez.Close();
                }
                return Task.FromResult((true, ""));
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"三菱控制器IP：{ip}，端口：{port}，上传文件失败：{filePath}{fileName}");
                // Failures come back as (false, message) instead of an exception.
                return Task.FromResult((false, "上传文件失败：" + ex.Message));
            }
        }

        public Task<List<(bool state, string fileName, string msg)>> UpLoadFileMoreNewAsync(string ip, string port, string filePath, Dictionary<string, (string extension, string content)> fileNameAndContent, bool overwrite, string controllerType = "")
        {
            var result = new List<(bool state, string fileName, string msg)>();
            DispEZNcCommunication ez;
            try
            {
                ez = Connect(ip, port, controllerType);
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"三菱控制器IP：{ip}，端口：{port}，批量上传文件失败");
                // A connection failure yields a single result with an empty file name in place of
                // per-file results.
                result.Add((false, "", ex.Message));
                return Task.FromResult(result);
            }
            try
            {
                foreach (var item in fileNameAndContent)
                {
                    // 值的第一项为原文件名；与写入的文件名（key）不同时注明
                    string name = item.Value.extension + (item.Value.extension == item.Key ? "" : CommonUtil.RenameAfterFileNameHint + item.Key + CommonUtil.RenameAfterFileNameHintSuffix);
                    try
                    {
                        WriteFile(ez, Folder(filePath) + item.Key, item.Value.content, overwrite);
                        result.Add((true, name, ""));
                    }
                    catch (Exception ex)
                    {
                        // A failed file is logged and recorded, and the loop goes on to the rest
                        // of the files over the same connection.
                        logger.Error(ex, $"三菱控制器IP：{ip}，端口：{port}，上传文件失败：{filePath}{item.Key}");
                        result.Add((false, name, ex.Message));
                    }
                }
            }
            finally
            {
                ez.Close();
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// 读取运行状态与报警；连接失败时状态为离线、件数-1，读取失败返回null。件数不读取，为-1
        /// </summary>
        public Task<DeviceStatus_RealTime> GetAcquisitionDataAsync(int deviceId, string ip, string port, string controllerType = "")
        {
            DispEZNcCommunication ez;
            try
            {
                ez = Connect(ip, port, controllerType);
            }
            catch (Exception)
            {
                // An unreachable controller reports Offline rather than failing, and no current
                // program is set.
                return Task.FromResult(new DeviceStatus_RealTime { DeviceId = deviceId, Status = (short)DeviceStatusEnum.Offline, Ac_Time = DateTime.Now, ProductCount = -1 });
            }
            try
            {
                // 1：自动运行中
                Check(ez.Status_GetRunStatus(1, out int run), "读取运行状态");
                Check(ez.System_GetAlarm2(1, (int)alarmType.M_ALM_ALL_ALARM, out string alarm), "读取报警");
                // With an alarm present, run 1 gives ProductingFault and any other run value gives
                // Fault; with no alarm they give Producting and Pause.
                var status = run == 1 ? DeviceStatusEnum.Producting : DeviceStatusEnum.Pause;
                if (!string.IsNullOrWhiteSpace(alarm))
                {
                    status = status == DeviceStatusEnum.Producting ? DeviceStatusEnum.ProductingFault : DeviceStatusEnum.Fault;
                }
                // 当前主程序可不读到
                string program = ez.Program_GetProgramNumber2((int)progType.EZNC_MAINPRG, out string programNo) == (int)SuccessCodes.S_OK ? programNo : "";
                return Task.FromResult(new DeviceStatus_RealTime { DeviceId = deviceId, Status = (short)status, ProductCount = -1, CurrentNCFile = program, Ac_Time = DateTime.Now });
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"三菱控制器IP：{ip}，端口：{port}，读取状态失败");
                // A failed run-status or alarm read returns null, unlike the Offline result for a
                // failed connection.
                return Task.FromResult<DeviceStatus_RealTime>(null);
            }
            finally
            {
                // Only reached after a successful Connect, since a connect failure has already
                // returned above.
                ez.Close();
            }
        }

        public Task<DeviceStatus_RealTime> GetRealTimeDetailInfo(string ip, string port, string controllerType = "")
        {
            // Like the other members below, this throws NotSupportedException; callers must use
            // the string-parameter overloads above.
            throw new NotSupportedException();
        }

        public List<string> ReadDrive(string ip, string port)
        {
            throw new NotSupportedException();
        }

        public Task<DNCResponseData> GetFileListAsync(DNCRequestData requestData)
        {
            throw new NotSupportedException();
        }

        public Task<DNCResponseData> UpLoadFileAsync(DNCRequestData requestData)
        {
            throw new NotSupportedException();
        }

        public Task<DNCResponseData> DownLoadFileAsync(DNCRequestData requestData)
        {
            throw new NotSupportedException();
        }

        public Task<DNCResponseData> DeleteFileAsync(DNCRequestData requestData)
        {
            throw new NotSupportedException();
        }
    }
}
