/*
 * Runs a file-transfer session with a controller over one shared AsyncSocketClient. Each
 * implemented file operation takes the semaphore, reuses or rebuilds the socket, and logs in with
 * the FILE command. It then sends SendCommand telegrams and checks each reply's Control code.
 * Listing and reading repeat a send-OK/receive step until an ending code arrives. Uploading turns
 * line ends into NULs and sends the text in segments of about 2048 characters, then sends T_FD.
 * Disconnect disposes the client, so the next call builds a new one.
 */
using Commons.Utils;
using NLog;
using System.Net.Sockets;
using System.Text;
using BriveVel.Commons;
using BriveVel.DNC;
using BriveVel.Entities;

#nullable disable

namespace Commons.HEIDENHAIN
{
    public class HEIDENHAINHandler : IDNCHandler, BriveVel.Commons.IDisconnect
    {
        readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The single socket that all operations share. It is null before the first connect and
        /// again after Disconnect, and ConnectAsync replaces it when the target address changes.
        /// </summary>
        private AsyncSocketClient client = null;
        /// <summary>
        /// The initial count of one lets only one operation hold the shared client at a time. This
        /// keeps each operation's send/receive pairs from interleaving with another's on the same
        /// socket.
        /// </summary>
        private SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);

        /// <summary>
        /// Reuses the current client when it is connected to the same server and port. Otherwise it
        /// disposes the old client and starts a connect on a new one.
        /// </summary>
        private Task ConnectAsync(string ip, string port)
        {
            try
            {
                // A non-numeric port throws here and is rethrown below with the failure-to-connect
                // resource text in front of the original message.
                var _port = Convert.ToInt32(port);

                if (client != null)
                {
                    if (client.Connected && client.Server == ip && client.Port == _port)
                    {
                        return Task.CompletedTask;
                    }

                    // A client that has dropped, or that points at another address, is disposed
                    // before it is replaced.
                    Disconnect();
                }

                client = new AsyncSocketClient(ip, _port);
                // The connect task is returned without being awaited, so only exceptions thrown
                // synchronously reach the catch below. A failure inside the task reaches the
                // awaiting caller without the resource prefix.
                return client.ConnectAsync();
            }
            catch (Exception e)
            {
                throw new Exception(Resources.Strings.HEIDENHAINHandler_ConnectAsync_FailureToConnect + e.Message);
            }
        }

        /// <summary>
        /// Logs in on every call, even when the connection was reused. A false login result becomes
        /// an exception whose text contains the login command's numeric value.
        /// </summary>
        private async Task ConnectAsync(string ip, string port, LoginCommandEnum loginCommand)
        {
            await ConnectAsync(ip, port);

            if (!await client.Login(loginCommand))
            {
                throw new Exception(string.Concat(Resources.Strings.HEIDENHAINHandler_ConnectAsync_LoginStatus, (int)loginCommand, Resources.Strings.HEIDENHAINHandler_ConnectAsync_LoginResult));
            }
        }

        /// <summary>
        /// Returns true only when the delete reply's Control is "000". Any other code gives false,
        /// and connect or login failures throw.
        /// </summary>
        private async Task<bool> TryDeleteFileAsync(string ip, string port, string cnFullPath)
        {
            await ConnectAsync(ip, port, LoginCommandEnum.FILE);

            await client.BeginSend(SendCommand.FileDelete(cnFullPath));

            Telegrams result = await client.BeginReceive();

            return result.Control == "000";
        }

        /// <summary>
        /// Returns an empty string on success and the exception message on any failure, so callers
        /// test the result for emptiness instead of catching.
        /// </summary>
        public async Task<string> DeleteFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            // The wait comes before try, so the Release in finally only runs once the semaphore is
            // actually held.
            await _semaphoreSlim.WaitAsync();

            try
            {
                if (!await TryDeleteFileAsync(ip, port, cnFullPath))
                {
                    throw new Exception(Resources.Strings.HEIDENHAINHandler_DeleteFileAsync_Exception);
                }

                return string.Empty;
            }
            catch (Exception e)
            {
                logger.Error(e, $"客户端({ip}:{port} 删除文件异常！路径：{cnFullPath}");
                return e.Message;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// This overload and the other members that throw NotImplementedException fail on every
        /// call.
        /// </summary>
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

        /// <summary>
        /// Treats the string as whole seconds counted from the Unix epoch, which is first converted
        /// to the local time zone.
        /// </summary>
        private DateTime NcTimeToDateTime(string ticks)
        {
            DateTime start = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1), TimeZoneInfo.Local);
            // Appending seven zeros multiplies by 10^7 to get 100-nanosecond ticks. For example,
            // "120" becomes 1200000000 ticks, which is 2 minutes past the start.
            long lTime = long.Parse(ticks + "0000000");
            TimeSpan toNow = new(lTime);
            return start.Add(toNow);
        }


        /// <summary>
        /// Lists one directory: it selects the path, requests the listing, then pulls one entry per
        /// SendOK until an ending code. Each entry is parsed into name, size and time.
        /// </summary>
        public async Task<List<FileNodeData>> GetFileListAsync(string ip, string port, FileNodeData parent, string controllerType = "")
        {
            await _semaphoreSlim.WaitAsync();

            try
            {
                List<FileNodeData> list = new();
                List<FileNodeData> files = new();
                List<FileNodeData> dirs = new();

                await ConnectAsync(ip, port, LoginCommandEnum.FILE);

                // The directory is selected first. Only a "000" reply lets the listing start; any
                // other code throws with the reply's text.
                await client.BeginSend(SendCommand.FilePath(parent.FilePath));

                var result = await client.BeginReceive();

                if (result.Control == "000")
                {
                    await client.BeginSend(SendCommand.GetFileList);

                    result = await client.BeginReceive();

                    // If the listing request answers with anything but "010" or "000", no entries
                    // are read and an empty list is returned.
                    if (result.Control == "010" || result.Control == "000")
                    {
                        var pre = "‰";
                        var dirPrefix = "\u0002";

                        var can = true;
                        // can is never cleared, so the loop ends only through the break on "003"
                        // or "002" or through an exception. Codes other than these and "010" add
                        // nothing, and another SendOK follows.
                        while (can)
                        {
                            await client.BeginSend(SendCommand.SendOK);

                            result = await client.BeginReceive();

                            if (result.Control == "003" || result.Control == "002")
                            {
                                break;
                            }

                            if (result.Control == "010")
                            {
                                // Bytes from offset 8 onward hold the name. It is decoded as UTF-8
                                // and stripped of NUL padding.
                                var fileName = Encoding.GetEncoding("utf-8").GetString(result.Message.Skip(8).Take(result.Message.Length - 8).ToArray()).Replace("\0", "");
                                // An entry equal to the pre marker is skipped and produces no
                                // node.
                                if (fileName != pre)
                                {
                                    string filepath;
                                    bool isdir;

                                    if (fileName.StartsWith(dirPrefix))
                                    {
                                        isdir = true;
                                        fileName = fileName.Substring(1);
                                        // parent.FilePath is joined without adding a separator, so
                                        // it is expected to end with one already.
                                        filepath = parent.FilePath + fileName + '\\';
                                    }
                                    else
                                    {
                                        isdir = false;
                                        fileName = fileName.TrimStart('\u0002');
                                        filepath = parent.FilePath + fileName;
                                    }

                                    // Bytes 0–3 hold the size. They are reversed before
                                    // BitConverter, so on a little-endian host they are read as a
                                    // big-endian UInt32.
                                    var size = BitConverter.ToUInt32(result.Message.Skip(0).Take(4).Reverse().ToArray(), 0);

                                    // Bytes 4–7 hold the modification time, read the same way and
                                    // passed as a seconds count to NcTimeToDateTime.
                                    var dt = NcTimeToDateTime(BitConverter.ToUInt32(result.Message.Skip(4).Take(4).Reverse().ToArray(), 0).ToString());

                                    var s = CommonUtil.FormatFileSize(size);

                                    var d = dt.ToString("yyyy-MM-dd HH:mm:ss");

                                    if (isdir)
                                    {
                                        dirs.Add(new FileNodeData(filepath, fileName, parent, isdir, s, string.Empty, d));
                                    }
                                    else
                                    {
                                        files.Add(new FileNodeData(filepath, fileName, parent, isdir, s, string.Empty, d));
                                    }
                                }
                            }
                        }
                    }

                    // Directories are placed ahead of files, each group in the order the
                    // controller sent them.
                    list.AddRange(dirs);
                    list.AddRange(files);

                    return list;
                }
                else
                {
                    // The reply text is decoded with Encoding.Default, and the unexpected Control
                    // code is appended.
                    throw new Exception(Encoding.Default.GetString(result.Message).Replace("\0", string.Empty) + "，status error:" + result.Control);
                }

            }
            catch (Exception e)
            {
                // Callers receive only a fixed message; the address, path and original exception
                // go to the log.
                logger.Error(e, $"客户端({ip}:{port} 获取文件列表异常！路径：{parent.FilePath}");
                throw new Exception("获取文件列表异常");
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        public Task<DNCResponseData> GetFileListAsync(DNCRequestData requestData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Follows the same select/list/SendOK protocol as GetFileListAsync but keeps only bare
        /// names. Directories and the pre marker entry are left out, and no size or time is parsed.
        /// </summary>
        public async Task<List<string>> GetFileNameListAsync(string ip, string port, string currentPath, string controllerType = "")
        {
            await _semaphoreSlim.WaitAsync();

            try
            {
                List<string> list = new();

                await ConnectAsync(ip, port, LoginCommandEnum.FILE);

                await client.BeginSend(SendCommand.FilePath(currentPath));

                var result = await client.BeginReceive();

                if (result.Control == "000")
                {
                    await client.BeginSend(SendCommand.GetFileList);

                    result = await client.BeginReceive();

                    if (result.Control == "010" || result.Control == "000")
                    {
                        var pre = "‰";
                        var dirPrefix = "\u0002";

                        var can = true;
                        while (can)
                        {
                            await client.BeginSend(SendCommand.SendOK);

                            result = await client.BeginReceive();

                            if (result.Control == "003" || result.Control == "002")
                            {
                                break;
                            }

                            if (result.Control == "010")
                            {
                                var fileName = Encoding.GetEncoding("utf-8").GetString(result.Message.Skip(8).Take(result.Message.Length - 8).ToArray()).Replace("\0", "");
                                // Names that start with the directory marker are dropped, so the
                                // result contains file names only.
                                if (fileName != pre && !fileName.StartsWith(dirPrefix))
                                {
                                    list.Add(fileName);
                                }
                            }
                        }
                    }

                    return list;
                }
                else
                {
                    throw new Exception(Encoding.Default.GetString(result.Message).Replace("\0", string.Empty) + "，status error:" + result.Control);
                }

            }
            catch (Exception e)
            {
                logger.Error(e, $"客户端({ip}:{port} 获取文件列表异常！路径：{currentPath}");
                throw new Exception("获取文件名列表异常");
            }
            finally
            {
                _semaphoreSlim.Release();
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

        /// <summary>
        /// Downloads a file as text. The first reply already carries data, and each SendOK after it
        /// fetches another "001" block until some other code ends the transfer.
        /// </summary>
        public async Task<string> ReadFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            await _semaphoreSlim.WaitAsync();

            try
            {
                await ConnectAsync(ip, port, LoginCommandEnum.FILE);

                await client.BeginSend(SendCommand.FileDownload(cnFullPath));

                string result = string.Empty;

                var can = true;

                Telegrams tel = await client.BeginReceive();

                // A first reply of "003" or "000" means no data is coming, so the download is
                // treated as failed.
                if (tel.Control == "003" || tel.Control == "000")
                {
                    throw new Exception("Download file failed, status error:" + tel.Control);
                }

                // NULs in the data mark line ends and are turned into \n. This is the reverse of
                // the upload's conversion of line ends to NUL.
                result += Encoding.GetEncoding("utf-8").GetString(tel.Message).Replace("\0", "\n");

                while (can)
                {
                    await client.BeginSend(SendCommand.SendOK);

                    tel = await client.BeginReceive();

                    // Any code other than "003" or "001" ends the download normally. "003" passes
                    // this check and is rejected just below.
                    if (tel.Control != "003" && tel.Control != "001")
                    {
                        break;
                    }

                    if (tel.Control == "003")
                    {
                        throw new Exception("Read file error, status error:" + tel.Control);
                    }

                    result += Encoding.GetEncoding("utf-8").GetString(tel.Message).Replace("\0", "\n");
                }

                return result;
            }
            catch (Exception e)
            {
                logger.Error(e, string.Format("客户端({0}:{1} 读取文件异常！路径：{2}", ip, port, cnFullPath));
                // Rethrown with the same message but without the original exception as its inner
                // exception.
                throw new Exception(e.Message);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        public Task<DNCResponseData> UpLoadFileAsync(DNCRequestData requestData)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Uploads several files over one login. Each dictionary entry is handled in its own try,
        /// so one failed file adds a false entry and the rest still go.
        /// </summary>
        public async Task<List<(bool state, string fileName, string msg)>> UpLoadFileMoreNewAsync(string ip, string port, string filePath, Dictionary<string, (string extension, string content)> fileNameAndContent, bool overwrite, string controllerType = "")
        {
            await _semaphoreSlim.WaitAsync();

            var result = new List<(bool, string, string)>();

            try
            {
                // A connect or login failure is caught by the outer catch. That adds a single
                // entry with an empty name, and no file is sent.
                await ConnectAsync(ip, port, LoginCommandEnum.FILE);

                const int ByteSegment = 2048;

                foreach (var item in fileNameAndContent)
                {
                    try
                    {
                        // filePath is concatenated with the key directly, so it must already end
                        // with a separator.
                        var name = filePath + item.Key;

                        var content = item.Value.content;

                        // IndexOf <= 0 also counts a line break at index 0 as none. Text with no
                        // later line break and longer than 2048 characters cannot be split, so it
                        // is rejected.
                        if (content.IndexOf('\n') <= 0 && content.IndexOf('\r') <= 0)
                        {
                            if (content.Length > ByteSegment)
                            {
                                throw new Exception(Resources.Strings.HEIDENHAINHandler_UpLoadFileMoreNewAsync_Exception);
                            }
                        }
                        // Line ends travel as NUL characters; a CRLF pair, a lone LF and a lone CR
                        // each become one NUL.
                        var realContent = content.Replace("\r\n", "\0").Replace('\n', '\0').Replace('\r', '\0');

                        // The delete reply is read but not checked, so a file that does not yet
                        // exist does not stop the upload.
                        if (overwrite)
                        {
                            await client.BeginSend(SendCommand.FileDelete(name));

                            await client.BeginReceive();
                        }

                        await client.BeginSend(SendCommand.FileUpload(name));

                        var response = await client.BeginReceive();

                        // The upload request must be answered with "020" or "000"; any other code
                        // becomes the exception message.
                        if (response.Control != "020" && response.Control != "000")
                        {
                            throw new Exception(response.Control);
                        }

                        string strTemp;
                        int iRealData = 0;

                        // Segments split only at a NUL, and that NUL is sent in neither segment.
                        // For example, with length 5000 and NULs at 2100 and 4200: the first
                        // segment is 0–2099, the next starts at 2101 and ends before 4200, and the
                        // remaining 799 characters from 4201 go last.
                        do
                        {
                            if (iRealData + ByteSegment >= realContent.Length)
                            {
                                strTemp = realContent.Substring(iRealData);
                                iRealData = realContent.Length;
                            }
                            else
                            {
                                // The search starts 2048 characters ahead, so a segment can exceed
                                // 2048 characters up to the next NUL.
                                var i = realContent.IndexOf('\0', iRealData + ByteSegment);

                                if (i < 0)
                                {
                                    strTemp = realContent.Substring(iRealData);
                                    iRealData = realContent.Length;
                                }
                                else
                                {
                                    strTemp = realContent.Substring(iRealData, i - iRealData);
                                    iRealData = i + 1;
                                }
                            }

                            await client.BeginSend(SendCommand.FileByte(strTemp));

                            var rs = await client.BeginReceive();

                            // Only "000" is accepted for each segment here, whereas
                            // UpLoadFileNewAsync also accepts "030".
                            if (rs.Control != "000")
                            {
                                throw new Exception(rs.Control);
                            }
                        }
                        while (iRealData < realContent.Length);

                        // Ends the transfer of this file; no reply is read for it here.
                        await client.BeginSend(SendCommand.T_FD);

                        // The reported name is the extension value. When it differs from the key,
                        // a new line with the key and the ignore-reason resource text is appended.
                        result.Add(new(true, item.Value.extension + (item.Value.extension == item.Key ? string.Empty : "\r\n\t" + item.Key + Resources.Strings.HEIDENHAINHandler_UpLoadFileMoreNewAsync_Fileignorereason), string.Empty));
                    }
                    catch (Exception e)
                    {
                        // A failure here affects only this file. It is logged and recorded with
                        // its message, and the loop moves on to the next entry.
                        logger.Error(e, $"Client({ip}:{port}) upload file failure, path: {filePath + item.Value.extension}, message: {e.Message}");
                        result.Add(new(false, item.Value.extension + (item.Value.extension == item.Key ? string.Empty : "\r\n\t" + item.Key + Resources.Strings.HEIDENHAINHandler_UpLoadFileMoreNewAsync_Fileignorereason), e.Message));
                    }
                }
            }
            catch (Exception E)
            {
                logger.Error(E, string.Concat("Client(", ip, ":", port));
                result.Add(new(false, string.Empty, E.Message));
            }
            finally
            {
                _semaphoreSlim.Release();
            }

            return result;
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="content">上传内容</param>
        /// <param name="filePath">路径</param>
        /// <param name="fileName">文件名</param>
        /// <param name="overwrite">允许重写</param>
        public async Task<(bool, string)> UpLoadFileNewAsync(string ip, string port, string content,
            string filePath, string fileName, bool overwrite, string overwriteFileName = "", string controllerType = "")
        {
            // Runs the same steps as one pass of UpLoadFileMoreNewAsync for a single file. It
            // returns (true, empty) on success, or (false, resource prefix plus the exception
            // message) instead of throwing.
            await _semaphoreSlim.WaitAsync();

            try
            {
                bool result = false;
                string message = string.Empty;

                await ConnectAsync(ip, port, LoginCommandEnum.FILE);

                const int ByteSegment = 2048;

                // As in the multi-file upload, text over 2048 characters with no line break after
                // index 0 is refused before anything is sent.
                if (content.IndexOf('\n') <= 0 && content.IndexOf('\r') <= 0)
                {
                    if (content.Length > ByteSegment)
                    {
                        throw new Exception(Resources.Strings.HEIDENHAINHandler_UpLoadFileMoreNewAsync_Exception);
                    }
                }

                var realContent = content.Replace("\r\n", "\0").Replace('\n', '\0').Replace('\r', '\0');

                // The delete result is ignored, so overwriting a missing file still goes on to
                // upload.
                if (overwrite)
                {
                    await client.BeginSend(SendCommand.FileDelete(filePath + fileName));

                    await client.BeginReceive();
                }

                await client.BeginSend(SendCommand.FileUpload(filePath + fileName));

                var response = await client.BeginReceive();

                if (response.Control != "020" && response.Control != "000")
                {
                    throw new Exception(response.Control);
                }

                string strTemp;
                int iRealData = 0;

                // Chunking example: with length 3000 and a NUL at 2500, the first segment is
                // 0–2499. The next starts at 2501, and since 2501 + 2048 is at least 3000, the
                // remaining 499 characters go in one piece.
                do
                {
                    if (iRealData + ByteSegment >= realContent.Length)
                    {
                        strTemp = realContent.Substring(iRealData);
                        iRealData = realContent.Length;
                    }
                    else
                    {
                        int i = realContent.IndexOf('\0', iRealData + ByteSegment);

                        if (i < 0)
                        {
                            strTemp = realContent.Substring(iRealData);
                            iRealData = realContent.Length;
                        }
                        else
                        {
                            strTemp = realContent.Substring(iRealData, i - iRealData);
                            iRealData = i + 1;
                        }
                    }

                    await client.BeginSend(SendCommand.FileByte(strTemp));

                    var rs = await client.BeginReceive();

                    // A segment reply of "000" or "030" is accepted; any other code aborts the
                    // upload with that code as the message.
                    if (rs.Control != "000" && rs.Control != "030")
                    {
                        throw new Exception(rs.Control);
                    }
                }
                while (iRealData < realContent.Length);

                // Closes the transfer without waiting for a reply, so success is reported once the
                // last segment was accepted.
                await client.BeginSend(SendCommand.T_FD);


                result = true;

                return (result, message);


            }
            catch (Exception e)
            {
                // The log line combines resource texts with the address, path and file name; the
                // caller gets only the returned tuple.
                logger.Error(e, string.Concat(Resources.Strings.HEIDENHAINHandler_UpLoadFileNewAsync_TransferTheClient, ip, Resources.Strings.HEIDENHAINHandler_UpLoadFileMoreNewAsync_TransferTheFileDownInformation, port, ", path: ", filePath) + fileName);

                return (false, Resources.Strings.HEIDENHAINHandler_UpLoadFileNewAsync_OperateFileFailure + e.Message);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Disposes and clears the shared client, so the next ConnectAsync creates a new
        /// connection. It does nothing when no client exists.
        /// </summary>
        public void Disconnect()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }
    }
}
