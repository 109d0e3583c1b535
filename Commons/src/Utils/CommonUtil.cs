/*
 * Static helpers shared across the program, with no state of their own. They cover: text pieces
 * for KND request URLs, timestamps, a local temp folder, renaming files to and from the Siemens
 * transfer form, extension filtering with a bounded depth-first folder search, NC program name
 * normalization and header stripping, and starting or killing a helper exe. The rest are network
 * helpers for local addresses, listening ports, ping and share path resolution. StartExeProcess
 * runs KillExeProcess first, then IsPortInUse and IsLocalIPAddress before launching.
 * GetFileInfoContainChildren draws on GetFilteredFilesByCount, GetFileNameList on GetFileName, and
 * TryGetSharePath on IsUnderShareRoot.
 */
using NLog;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using BriveVel.Commons;

namespace Commons.Utils
{
    /// <summary>
    /// Only static members and constants; nothing here needs an instance.
    /// </summary>
    public class CommonUtil
    {
        #region KND

        public const string KNDRequestSchema = "http://";
        public const string RequestColon = ":";
        /// <summary>
        /// Ends with a slash so a program identifier can be appended directly.
        /// </summary>
        public const string KNDRequestCombineMethod_GetFiles = "/api/v1.3/progs/";
        public const string KNDRequestCombineMethod_StatusInfo = "/api/v1.3";
        public const string KNDInfoRequestCombineMethod = "/api/v1.3";
        public const string KNDRequestGetRunStatusMethodSuffix = "/status";
        public const string KNDRequestGetCuttingTimeMethodSuffix = "/workcounts/total";
        public const string KNDRequestCurFileMethodSuffix = "/cur-prog";
        public const string KNDRequestCoorsMethodSuffix = "/coors";
        public const string KNDRequestTimingMethodSuffix = "/timing";
        public const string KNDRequestLoadMethodSuffix = "/spindle/load";
        public const string KNDRequestSpeedMethodSuffix = "/spindle/speed";
        public const string KNDRequestAxisLoadMethodSuffix = "/axis/load";
        public const string KNDRequestFeedOVMethodSuffix = "/overrides/feed";
        public const string KNDRequestRapidFeedOVMethodSuffix = "/overrides/rapid";
        public const string KNDRequestSpindleOVMethodSuffix = "/overrides/spindle";
        /// <summary>
        /// 尚未收到KND响应时记录的内容
        /// </summary>
        public const string KNDErrorCode = "-1";
        /// <summary>
        /// KND错误响应（{"error":..,"error-message":..}）的标记
        /// </summary>
        public const string KNDResponseError = "error-message";
        public const string KNDResponseErrorCodeDesc = "，错误代码：";
        public const string EmptyString = "";
        /// <summary>
        /// Same pattern that GetDateTimeStr writes inline; changing one does not change the other.
        /// </summary>
        public const string NCFileTimeFormatString = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Opening part of a note around a file's former name; RenameAfterFileNameHintSuffix closes
        /// it.
        /// </summary>
        public const string RenameAfterFileNameHint = "(原 ";
        public const string RenameAfterFileNameHintSuffix = ")";
        public const string DNC_Content_File_Saved = "文件已保存至：";

        #endregion KND

        #region DateTime

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, so the value does not depend on the machine's
        /// time zone.
        /// </summary>
        public static string GetTimestamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }

        /// <summary>
        /// 获取日期与时间字符串
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeStr()
        {
            // Uses local time, unlike GetTimestamp, which uses UTC.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        #endregion

        #region File

        /// <summary>
        /// 本地TempPath用于中间操作临时文件处理
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetLocalTempPath(string fileName)
        {
            // The folder sits under the application base directory and is created on first use;
            // the file itself is never created here.
            string tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            // Path.Combine returns fileName alone when it is a rooted path, so a full path passed
            // in escapes the Temp folder.
            return Path.Combine(tempPath, fileName);
        }

        /// <summary>
        /// 判断路径是否是文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsDirectoryPath(string path)
        {
            // Tests only the text shape and never touches the disk. It accepts a drive letter, a
            // colon and a backslash, then segments free of \ / : * ? " < > | and line breaks. The
            // last segment may be empty or a file name, so "C:\" and "C:\Data\a.nc" both match,
            // while UNC or forward-slash paths do not.
            string pattern = @"^[a-zA-Z]:\\(?:[^\\\/:*?""<>|\r\n]+\\)*[^\\\/:*?""<>|\r\n]*$";
            return Regex.IsMatch(path, pattern);
        }

        /// <summary>
        /// 西门子特殊加工程序复制的时候只能冲512文件系统里读取文件,文件名必须是XXX.XXX复制进去；不同的数控会不同
        /// </summary>
        public static string SiemensRemoveFileExtension(string originalFilePath)
        {
            // GetExtension gives "" when there is no extension and otherwise includes the dot, so
            // the check is true exactly when an extension exists. Example: "D:\nc\PART_1.MPF"
            // becomes "D:\nc\TG_PART_1_N_MPF".
            string extension = Path.GetExtension(originalFilePath);
            if (extension.StartsWith("."))
            {
                string filenameWithoutExtension = Path.GetFileNameWithoutExtension(originalFilePath);
                string filename = "TG_" + filenameWithoutExtension + "_N_" + extension.TrimStart('.');
                string newfilePath = Path.Combine(Path.GetDirectoryName(originalFilePath)!, filename);
                // Clears the target name so the caller can write or copy to it; the original file
                // is neither moved nor deleted.
                if(File.Exists(newfilePath))
                    File.Delete(newfilePath);
                return newfilePath;
            }
            // A file without an extension keeps its path, and nothing is deleted.
            return originalFilePath;
        }

        /// <summary>
        /// 西门子特殊加工程序上传的时候变回原来名字；不同的数控会不同
        /// </summary>
        public static string SiemensAddFileExtension(string originalFilePath)
        {
             
            // A name that still has a dot extension is taken as already restored and is returned
            // unchanged.
            string filename= Path.GetFileName(originalFilePath);
            string extension= Path.GetExtension(originalFilePath);
            string originalDirectory = Path.GetDirectoryName(originalFilePath)!;
            if (extension.StartsWith("."))
            {
              return  originalFilePath;
            }

            if (filename.StartsWith("TG_"))
            {
                filename = filename.Substring(3); // Remove the "TG_" prefix
            }
            // Only the last underscore is turned back into a dot, so underscores in the stem
            // survive, and the "_N" marker before it is dropped. Example: "TG_PART_1_N_MPF" gives
            // "PART_1.MPF", the reverse of SiemensRemoveFileExtension.
            int lastIndex = filename.LastIndexOf('_');
            if (lastIndex >= 0)
            {
                string part1 = filename.Substring(0, lastIndex);
                // "_N" is dropped only when present, so "TG_ABC_MPF" also gives "ABC.MPF".
                if (part1.EndsWith("_N")) part1 = part1.Substring(0, part1.Length - 2);
                string part2 = filename.Substring(lastIndex + 1);
                string newfilename = part1 + "." + part2;
                string newfilePath = Path.Combine(originalDirectory!, newfilename);
                // An existing file at the restored name is deleted so the caller can write there.
                if (File.Exists(newfilePath))
                    File.Delete(newfilePath);
                return  newfilePath;
            }
            // No underscore left means nothing to restore. "TG_ABC" has no underscore after its
            // prefix is removed, so it comes back unchanged, prefix included.
            return originalFilePath;
        }



        /// <summary>
        /// 格式化文件大小
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string FormatFileSize(long bytes)
        {
            // The thresholds are binary (1048576 = 1024 × 1024) and one decimal is shown, so 1536
            // gives "1.5KB" and 1048576 gives "1.0MB". There is no space before the unit, and the
            // decimal separator follows the current culture.
            if (bytes >= 1048576)
            {
                return (bytes / 1024.0 / 1024.0).ToString("0.0") + "MB";
            }
            else if (bytes >= 1024)
            {
                return (bytes / 1024.0).ToString("0.0") + "KB";
            }
            else
            {
                return bytes.ToString() + "Bytes";
            }
        }

        /// <summary>
        /// Keeps, in input order, each file whose lowercased extension ends any entry of fileSuffix
        /// split on suffixSplitChar. Each distinct extension's outcome is cached in matchSuffixes
        /// or unMatchSuffixes, so the entry list is scanned once per extension. Entries are not
        /// lowercased, so they must be written in lowercase with the dot, as in "*.nc;*.txt".
        /// </summary>
        public static List<FileInfo> GetFilteredFiles(FileInfo[] fis, string fileSuffix, char suffixSplitChar = ';')
        {
            var filteredFis = new List<FileInfo>();
            // A null or empty array gives an empty list, never null; fileSuffix itself must not be
            // null.
            if (fis == null || fis.Length == 0) return filteredFis;

            string[] suffixArray = fileSuffix.Split(suffixSplitChar);
            string fileExtension;
            List<string> matchSuffixes = new List<string>();
            List<string> unMatchSuffixes = new List<string>();
            foreach (var fi in fis)
            {
                fileExtension = fi.Extension.ToLower();
                // Needed because every string ends with "", so without this skip every file
                // lacking an extension would match the first entry.
                if (fileExtension == String.Empty)
                {
                    continue;
                }
                if (matchSuffixes.Contains(fileExtension))
                {
                    filteredFis.Add(fi);
                    continue;
                }
                if (unMatchSuffixes.Contains(fileExtension))
                {
                    continue;
                }
                bool matched = false;
                foreach (var suffix in suffixArray)
                {
                    // The leading dot of the extension acts as a boundary: ".nc" matches "*.nc"
                    // but not "*.anc".
                    if (suffix.EndsWith(fileExtension))
                    {
                        filteredFis.Add(fi);
                        matched = true;
                        matchSuffixes.Add(fileExtension);
                        break;
                    }
                }
                if (!matched)
                {
                    unMatchSuffixes.Add(fileExtension);
                }
            }
            return filteredFis;
        }

        /// <summary>
        /// 获取对应后缀名的文件 20条
        /// </summary>
        /// <param name="fis"></param>
        /// <param name="fileSuffix"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static List<FileInfo> GetFilteredFilesByCount(FileInfo[] fis, string fileSuffix, int count = 20, char suffixSplitChar = ';')
        {
            var filteredFis = new List<FileInfo>();
            if (fis == null || fis.Length == 0) return filteredFis;

            string[] suffixArray = fileSuffix.Split(suffixSplitChar);
            string fileExtension;
            List<string> matchSuffixes = new List<string>();
            List<string> unMatchSuffixes = new List<string>();
            foreach (var fi in fis)
            {
                fileExtension = fi.Extension.ToLower();
                if (fileExtension == String.Empty)
                {
                    continue;
                }
                if (matchSuffixes.Contains(fileExtension))
                {
                    filteredFis.Add(fi);
                    // With count 20, the method returns right after the 20th file is added,
                    // without looking at the rest.
                    if (filteredFis.Count >= count)
                    {
                        return filteredFis;
                    }
                    continue;
                }
                if (unMatchSuffixes.Contains(fileExtension))
                {
                    continue;
                }
                bool matched = false;
                foreach (var suffix in suffixArray)
                {
                    if (suffix.EndsWith(fileExtension))
                    {
                        filteredFis.Add(fi);
                        if (filteredFis.Count >= count)
                        {
                            return filteredFis;
                        }
                        matched = true;
                        matchSuffixes.Add(fileExtension);
                        break;
                    }
                }
                if (!matched)
                {
                    unMatchSuffixes.Add(fileExtension);
                }
            }
            return filteredFis;
        }



        /// <summary>
        /// 先当前文件夹存在对应后缀文件，没有再向下找
        /// </summary>
        /// <param name="dirs"></param>
        /// <param name="nCFileSuffix"></param>
        /// <param name="count"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static List<FileInfo> GetFileInfoContainChildren(DirectoryInfo[] dirs, string nCFileSuffix, int count = 20, string fileName = "", bool isFolderAllFile = false)
        {
            var resultFileInfos = new List<FileInfo>();
            bool isDirAllFile;
            foreach (var dir in dirs)
            {
                // Reset for each folder, so one folder whose name matches does not widen the
                // search in its siblings.
                isDirAllFile = isFolderAllFile;
                //当前目录所有文件都算进去
                if (!isDirAllFile && !string.IsNullOrEmpty(fileName))
                {
                    // Uses a case-sensitive IndexOf. Example with fileName "A01": in folder
                    // "Job_A01", all files of that folder and of every folder below it are
                    // considered. In folder "Other", only files whose names contain "A01" are
                    // considered. Both are still filtered by extension.
                    isDirAllFile = dir.Name.IndexOf(fileName) >= 0;
                }
                FileInfo[] fis;
                if (!isDirAllFile && !string.IsNullOrEmpty(fileName))
                {
                    fis = dir.GetFiles("*" + fileName + "*");
                }
                else
                {
                    fis = dir.GetFiles();
                }
                var fileNcList = GetFilteredFilesByCount(fis, nCFileSuffix, count);
                resultFileInfos.AddRange(fileNcList);
                // count holds the remaining room and is passed down to the recursion. With 20 at
                // the start and 15 matches in the first folder, its subfolders are searched with
                // 5, so the total never exceeds the starting count.
                count -= fileNcList.Count;
                if (count <= 0)
                {
                    break;
                }
                DirectoryInfo[] childrenDirs = dir.GetDirectories();
                if (childrenDirs.Length != 0)
                {
                    List<FileInfo> subResult = GetFileInfoContainChildren(childrenDirs, nCFileSuffix, count, fileName, isDirAllFile);
                    // The recursive call already respects the reduced count, so adding all of
                    // subResult keeps the limit.
                    if (subResult.Count > 0)
                    {
                        resultFileInfos.AddRange(subResult);
                        count -= subResult.Count;
                        if (count <= 0)
                        {
                            break;
                        }
                    }
                }
            }
            return resultFileInfos;
        }

        /// <summary>
        /// 同名程序 key为个数
        /// </summary>
        /// <param name="ncFileNameList"></param>
        /// <returns></returns>
        public static Dictionary<string, List<string>> GetFileNameList(List<string> ncFileNameList)
        {
            Dictionary<string, List<string>> NCFileNameList = new Dictionary<string, List<string>>();
            foreach (var ncFile in ncFileNameList)
            {
                string ncFileName = GetFileName(ncFile);
                if (NCFileNameList.ContainsKey(ncFileName))
                {
                    NCFileNameList[ncFileName].Add(ncFile);
                }
                else
                {
                    // Creates the list for a name's first occurrence; later duplicates are
                    // appended above.
                    NCFileNameList[ncFileName] = [ncFile];
                }
            }
            return NCFileNameList;
        }

        /// <summary>
        /// 同名程序
        /// </summary>
        /// <param name="ncFileName"></param>
        /// <returns></returns>
        public static string GetFileName(string ncFileName)
        {
            string ncFile;
            // index > 0 keeps a name that starts with its only dot, such as ".nc", whole.
            int index = ncFileName.LastIndexOf('.');
            if (index > 0)
            {
                ncFile = ncFileName.Substring(0, index);
            }
            else
            {
                ncFile = ncFileName;
            }
            int programNumber;
            // Only an uppercase "O" followed by something int.TryParse accepts is normalized,
            // which drops leading zeros ("O0012" gives "12"). "O" alone, "o12" and numbers beyond
            // int range stay unchanged.
            if (ncFile.StartsWith("O") && int.TryParse(ncFile.Substring(1), out programNumber))
            {
                ncFile = programNumber.ToString();
            }
            return ncFile;
        }

        /// <summary>
        /// 获取KND格式内容
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string GetKNDFormatContent(string content)
        {
            string fileContents = content;
            // Blank or empty content throws ArgumentOutOfRangeException here, since there is no
            // first character to read.
            if (content.TrimStart().Substring(0, 1) == "%")
            {
                fileContents = fileContents.TrimStart().TrimStart('%').TrimStart();
                // Takes exactly five characters, so fewer than five after the "%" throws. A header
                // like "O12" followed by a line break fails the number parse and is left in place.
                string fileNameShort = fileContents.Substring(0, 5);
                int programNumber;
                if (fileNameShort.StartsWith("O") && int.TryParse(fileNameShort.Substring(1), out programNumber))
                {
                    fileContents = fileContents.Substring(5).TrimStart();
                }
            }
            string trimEndContent = fileContents.TrimEnd();
            // Only a "%" that is the last non-whitespace character is removed, together with any
            // trailing whitespace before it.
            if (trimEndContent.Substring(trimEndContent.Length - 1, 1) == "%")
            {
                fileContents = fileContents.TrimEnd().TrimEnd('%');
            }
            return fileContents;
        }



        #endregion File

        #region Process

        /// <summary>
        /// 启动一个可执行应用程序（exe）(网口方式传入Exe的参数)
        /// </summary>
        /// <param name="processPath"></param>
        /// <param name="processName"></param>
        /// <param name="createNoWindow">不显示黑色窗口需要最后调用方自己关闭,默认True</param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static void StartExeProcess(string processPath, string processName, string ip = "", short? port = null, short? httpsPort = null, bool createNoWindow = true, bool isIPOrPortChanged = false)
        {
            #region kill 进程

            bool isExeRunning = false;
            string exceptionMsg = string.Empty;
            try
            {
                isExeRunning = KillExeProcess(processName);
            }
            catch (Exception ex)
            {
                // A failed kill does not stop the method; its text only shows up as a prefix of
                // the port-in-use error. isExeRunning stays false, so the port check still runs.
                exceptionMsg = "关闭" + processName + "原有旧进程失败，请关闭并重试操作，错误消息如下:" + ex.Message + ";";
            }

            #endregion kill进程

            // Ports are short, so only values up to 32767 can be passed; the defaults are 80 and
            // 443.
            short localPort = port ?? 80;
            short localHttpsPort = httpsPort ?? 443;

            if (localPort == localHttpsPort)
            {
                throw new Exception("端口号和Https端口不能一样");
            }

            #region 判断端口是否冲突

            // When an instance was running and neither IP nor port changed, the port check is
            // skipped.
            if (!isExeRunning || isIPOrPortChanged)
            {
                int tempInUsePort = 0;
                // tempInUsePort receives whichever of the two ports IsPortInUse found busy first,
                // for the message.
                if (IsPortInUse(ip, localPort, localHttpsPort, ref tempInUsePort))
                {
                    throw new Exception($"{exceptionMsg}端口{tempInUsePort}已在使用，请台账修改对应端口号并重试");
                }
            }

            #endregion 判断端口是否冲突

            #region 判断IP是否本机IP

            // An empty ip is not checked; the exe is then started without arguments.
            if (!string.IsNullOrEmpty(ip) && !IsLocalIPAddress(ip))
            {
                throw new Exception($"本机IP:{ip}与台账配置的机器IP不匹配，请修改台账");
            }

            #endregion 判断IP是否本机IP

            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                FileName = Path.Combine(processPath, processName + ".exe"),
                UseShellExecute = false,
                CreateNoWindow = createNoWindow,
            };
            //HLSocket需要传递参数
            if (!string.IsNullOrEmpty(ip))
            {
                // Arguments are the ip, the port and the https port, separated by spaces. Without
                // an ip, no arguments are passed, so neither port reaches the exe.
                processStartInfo.Arguments = $"{ip} {localPort} {localHttpsPort}";
            }
            // Only the local Process handle is disposed; the started exe keeps running and nothing
            // waits for it. Start may return null, which the ?. covers.
            Process.Start(processStartInfo)?.Dispose();
        }

        /// <summary>
        /// 杀进程
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public static bool KillExeProcess(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            if (processes.Length > 0)
            {
                List<Task> tasks = new List<Task>();
                foreach (var process in processes)
                {
                    process.Kill();
                    tasks.Add(process.WaitForExitAsync());
                }
                Task.WaitAll(tasks.ToArray());
                foreach (var process in processes) process.Dispose();
                return true;
            }
            return false;
        }

        #endregion Process

        #region Net

        /// <summary>
        /// 获取本机网卡真实IP
        /// </summary>
        /// <returns></returns>
        public static IPAddress GetLocalIPAddress()
        {
            string hostName = Dns.GetHostName();
            IPHostEntry hostEntry = Dns.GetHostEntry(hostName);
            foreach (IPAddress ip in hostEntry.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip;
                }
            }
            // null when the host has no IPv4 address; the ! only silences the nullable warning.
            return null!;
        }

        /// <summary>
        /// Compares the exact text of each local IPv4 address, so an IPv6 address, leading zeros or
        /// surrounding spaces never match.
        /// </summary>
        public static bool IsLocalIPAddress(string _ip)
        {
            string hostName = Dns.GetHostName();
            IPHostEntry hostEntry = Dns.GetHostEntry(hostName);
            foreach (IPAddress ip in hostEntry.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    if (ip.ToString() == _ip)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 判断端口是否被占用
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="httpsPort"></param>
        /// <returns></returns>
        public static bool IsPortInUse(string ip, int port, int httpsPort, ref int inUsePort)
        {
            bool inUse = false;
            IPEndPoint[] ipEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            IPAddress? tempIp = null;
            if (!string.IsNullOrEmpty(ip))
            {
                try
                {
                    // An unparsable ip leaves tempIp null, which widens the check to listeners on
                    // every address.
                    tempIp = IPAddress.Parse(ip);
                }
                catch
                {
                    tempIp = null;
                }
            }
            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (tempIp == null || endPoint.Address.Equals(IPAddress.Any) || tempIp.Equals(endPoint.Address))
                {
                    if (endPoint.Port == port)
                    {
                        inUsePort = port;
                        inUse = true;
                        break;
                    }
                    if (endPoint.Port == httpsPort)
                    {
                        inUsePort = httpsPort;
                        inUse = true;
                        break;
                    }
                }
            }
            return inUse;
        }

        /// <summary>
        /// 判断IP是否能Ping通
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool Ping(string ip)
        {
            bool isOnline = false;
            using (Ping pingSender = new Ping())
            {
                PingReply reply = pingSender.Send(ip);
                if (reply.Status == IPStatus.Success)
                {
                    isOnline = true;
                }
                else
                {
                    isOnline = false;
                }
            }
            return isOnline;
        }

        /// <summary>
        /// 根据IP获取对应共享的文件路径
        /// </summary>
        /// <param name="remotePath">对应共享的文件路径，可能存在只有零散路径没IP的情况</param>
        /// <param name="fullPath">完整共享文件路径</param>
        /// <returns></returns>
        public static bool TryGetSharePath(string ip, string remotePath, ref string fullPath)
        {
            fullPath = string.Empty;
            try
            {
                // Plain prefix test: with ip "HOST", "HOST2\x" also matches here and is then
                // rejected by IsUnderShareRoot.
                if (remotePath.StartsWith(ip))
                {
                    fullPath = @"\\" + remotePath;
                }
                else if (remotePath.StartsWith(@"\\" + ip))
                {
                    fullPath = remotePath;
                }
                else
                {
                    // Path.Combine would treat a rooted second part as absolute and drop the \\ip
                    // root, so the leading separator is trimmed first.
                    if (remotePath.StartsWith(Path.DirectorySeparatorChar))
                    {
                        remotePath = remotePath.TrimStart(Path.DirectorySeparatorChar);
                    }
                    fullPath = Path.Combine(@"\\" + ip, remotePath);
                }
                // The resolved path must stay under \\ip; otherwise fullPath is cleared and false
                // is returned.
                if (!IsUnderShareRoot(ip, fullPath))
                {
                    fullPath = string.Empty;
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// GetFullPath resolves "." and ".." segments before the comparison, which ignores case.
        /// The trailing separator is trimmed, so "\\HOST\" equals the root. The root must be
        /// followed by a separator, so "\\HOST2\x" is not under "\\HOST".
        /// </summary>
        private static bool IsUnderShareRoot(string ip, string path)
        {
            string root = @"\\" + ip;
            string normalizedPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            return normalizedPath.Equals(root, StringComparison.OrdinalIgnoreCase)
                || normalizedPath.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        #endregion Net
    }
}
