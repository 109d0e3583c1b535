/*
 * Talks to KND CNC controllers over HTTP to list, read, upload, download and delete NC program
 * files, and to poll machine status and real-time readings. The request methods build a URL from
 * CommonUtil's scheme, the controller IP, a colon, the port and a CommonUtil path constant, then
 * send it through ApiUtil.KNDApi using the injected IHttpClientFactory. A response body is treated
 * as a failure when it contains CommonUtil.KNDResponseError, and it is then parsed as
 * KNDErrorResponse. Other bodies are deserialized with System.Text.Json into the KND data types
 * and mapped into FileNodeData, DNCResponseData or DeviceStatus_RealTime. The handler keeps no
 * state between calls besides the factory and the logger.
 */
using Commons.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Commons.KND
{
    /// <summary>
    /// Implements IDNCHandler for KND controllers in two styles. The ip/port methods return plain
    /// lists, strings or tuples. The DNCRequestData overloads fill a DNCResponseData tagged with
    /// the request's DeviceCode, adding one detail per requested file and copying each RecordId
    /// back. The file list, read, upload, download and delete calls all share the path constant
    /// KNDRequestCombineMethod_GetFiles, with a file name appended when one file is targeted.
    /// </summary>
    public class KNDHandler : IDNCHandler
    {
        /// <summary>
        /// Source of the HttpClient instances that ApiUtil.KNDApi uses on every request. It is
        /// public and settable, so replacing it after construction changes the client source for
        /// all later calls.
        /// </summary>
        public IHttpClientFactory _httpClientFactory { get; set; }
        /// <summary>
        /// Logger named after this class. Successful list bodies go to Info; failures go to Error,
        /// with the inner exception when there is one.
        /// </summary>
        private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        private const string INFO_API = "/api/v1.3";
        private const string APIAdress = "/api/v1.3/progs/";

        /// <summary>
        /// Stores the factory only. No request and no validation happen until one of the methods is
        /// called.
        /// </summary>
        public KNDHandler(IHttpClientFactory httpClientFactory)
        {
            this._httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// 获取NC目录下的文件列表
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public async Task<List<BriveVel.Commons.FileNodeData>> GetFileListAsync(string ip, string port, BriveVel.Commons.FileNodeData parent, string controllerType = "")
        {
            #region KND模式
            // Lists the controller's program directory with a GET to the file-list path. The
            // parent argument plays no part in the URL; it is only passed as the parent of every
            // node returned.
            string baseAddress = $"{CommonUtil.KNDRequestSchema}{ip}{CommonUtil.RequestColon}{port}{CommonUtil.KNDRequestCombineMethod_GetFiles}";
            List<BriveVel.Commons.FileNodeData> result = new List<BriveVel.Commons.FileNodeData>();
            // Pre-set to the error code so the catch block logs this value when KNDApi throws
            // before any body arrives.
            string responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                string apiAddress = baseAddress;
                List<BriveVel.DNC.KNDFileData>? responseData = null;

                // Task.Run starts the request on a thread-pool thread. The awaited value is still
                // the raw response body string.
                responseMsg = await Task.Run(async () => {
                    return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);
                });

                //返回错误说明出现异常
                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    // This method decides success only by the absence of the KNDResponseError
                    // marker anywhere in the body. The body is parsed as a list of KNDFileData
                    // only in that case.
                    _logger.Info($"KND机床地址：{ip}，获取文件列表调用成功：{responseMsg}");
                    responseData = JsonSerializer.Deserialize<List<BriveVel.DNC.KNDFileData>>(responseMsg);
                }
                else
                {
                    _logger.Info($"KND机床地址：{ip}，获取文件列表调用失败：{responseMsg}");
                    // Error bodies are parsed into KNDErrorResponse and turned into an exception
                    // with the message and code. The catch below logs it again and rethrows it.
                    var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                    _logger.Info($"错误信息:" + error.ErrorMessage + ",错误代码：" + error.Error);
                    throw new Exception($"错误信息:" + error.ErrorMessage + ",错误代码：" + error.Error);
                }

                // A null or empty list gives an empty result rather than an error.
                if (responseData != null && responseData.Count > 0)
                {
                    // Each entry becomes a FileNodeData with the file name passed for both of the
                    // first two arguments. A missing Size counts as 0 bytes before FormatFileSize,
                    // and a missing LastModifiedTime gives an empty time string instead of a
                    // formatted one.
                    foreach (var fileData in responseData)
                    {
                        //KND没有设置备注和工序
                        result.Add(new BriveVel.Commons.FileNodeData(fileData.Name, fileData.Name, parent, false, CommonUtil.FormatFileSize(fileData.Size ?? 0), CommonUtil.EmptyString, fileData.LastModifiedTime?.ToString(CommonUtil.NCFileTimeFormatString) ?? ""));
                    }
                }


            }
            catch (Exception ex)
            {
                // Logs the inner exception when there is one, then throws a new plain Exception
                // carrying only the outer message. Callers therefore see neither the original
                // exception type nor its stack; those details exist only in the log.
                var error = ex.InnerException ?? ex;
                _logger.Error(error, responseMsg);
                throw new Exception(ex.Message);
            }

            return result;
            #endregion
        }

        /// <summary>
        /// 获取DNC目录下的文件名称列表
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public async Task<List<string>> GetFileNameListAsync(string ip, string port, string currentPath, string controllerType = "")
        {
            #region KND模式
            // Uses the same GET, success test and error handling as the node listing above, but
            // returns only the file names, in the order the controller sent them.
            string baseAddress = $"{CommonUtil.KNDRequestSchema}{ip}{CommonUtil.RequestColon}{port}{CommonUtil.KNDRequestCombineMethod_GetFiles}";
            List<string> result = new List<string>();
            string responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                string apiAddress = baseAddress;
                List<BriveVel.DNC.KNDFileData>? responseData = null;

                responseMsg = await Task.Run(async () => {
                    return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);
                });

                //返回错误说明出现异常
                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    _logger.Info($"KND机床地址：{ip}，获取文件列表调用成功：{responseMsg}");
                    responseData = JsonSerializer.Deserialize<List<BriveVel.DNC.KNDFileData>>(responseMsg);
                }
                else
                {
                    _logger.Info($"KND机床地址：{ip}，获取文件列表调用失败：{responseMsg}");
                    var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                    _logger.Info($"错误信息:" + error.ErrorMessage + ",错误代码：" + error.Error);
                    throw new Exception($"错误信息:" + error.ErrorMessage + ",错误代码：" + error.Error);
                }

                // A null or empty list gives an empty name list, not an exception.
                if (responseData != null && responseData.Count > 0)
                {
                    foreach (var fileData in responseData)
                    {
                        result.Add(fileData.Name);
                    }
                }


            }
            catch (Exception ex)
            {
                var error = ex.InnerException ?? ex;
                // This log line includes the IP and port alongside the last response body. If
                // KNDApi itself threw, that body is still the pre-set error code.
                _logger.Error(error, $"KND站点，控制器IP：{ip}，端口：{port},请求失败。信息：{responseMsg}");
                throw new Exception(ex.Message);
            }

            return result;
            #endregion
        }

        /// <summary>
        /// 获取指定NC程序的文件内容
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="cnFullPath"></param>
        /// <returns></returns>
        public async Task<string> ReadFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            #region KND模式
            // cnFullPath is appended directly to the file-list path, so it must already be in the
            // form the controller expects after that prefix. No separator and no URL encoding are
            // added.
            string baseAddress = $"{CommonUtil.KNDRequestSchema}{ip}{CommonUtil.RequestColon}{port}{CommonUtil.KNDRequestCombineMethod_GetFiles}{cnFullPath}";
            string result = CommonUtil.EmptyString;
            var responseMsg = CommonUtil.KNDErrorCode;
            try
            {

                string apiAddress = baseAddress;
                responseMsg = await Task.Run(async () => {
                    return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);
                });

                //返回错误说明出现异常
                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    // The whole body is the program text and is returned unparsed. A program whose
                    // own text contains the error marker would take the error branch instead.
                    result = responseMsg;
                }
                else
                {
                    // The exception message joins the error message, KNDResponseErrorCodeDesc and
                    // the error code. The batch methods store this same shape in each failed
                    // detail's Msg.
                    var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                    throw new Exception(error.ErrorMessage + CommonUtil.KNDResponseErrorCodeDesc + error.Error);
                }
            }
            catch (Exception ex)
            {
                var error = ex.InnerException ?? ex;
                _logger.Error(error, $"KND站点，请求读取文件失败。信息：{responseMsg}");
                throw new Exception(ex.Message);
            }

            return result;
            #endregion
        }

        /// <summary>
        /// 删除机床NC控制器上的NC程序
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="cnFullPath"></param>
        /// <returns></returns>
        public async Task<string> DeleteFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            #region KND模式
            // Deletes one program by sending DELETE to the file-list path plus cnFullPath. Unlike
            // the list and read calls, a failure is reported through the returned string instead
            // of an exception.
            string baseAddress = $"{CommonUtil.KNDRequestSchema}{ip}{CommonUtil.RequestColon}{port}{CommonUtil.KNDRequestCombineMethod_GetFiles}{cnFullPath}";

            var responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                string apiAddress = baseAddress;
                responseMsg = await Task.Run(async () => {
                    return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress, httpMethod: HttpMethod.Delete);
                });

                //返回错误说明出现异常
                if (responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                    throw new Exception(error.ErrorMessage + CommonUtil.KNDResponseErrorCodeDesc + error.Error);
                }
            }
            catch (Exception ex)
            {
                var error = ex.InnerException ?? ex;
                _logger.Error(error, $"KND站点，请求删除文件失败。信息：{responseMsg}");
                // Returns the inner exception's message when there is one, otherwise the
                // exception's own message, so a controller error comes back as its message,
                // KNDResponseErrorCodeDesc and its code.
                return error.Message;
            }

            // An empty string is this method's success signal.
            return string.Empty;
            #endregion
        }

        /// <summary>
        /// 上传NC文件至指定NC控制器下
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="content"></param>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <param name="overwrite"></param>
        /// <param name="overwriteFileName"></param>
        /// <returns></returns>
        public async Task<(bool state, string msg)> UpLoadFileNewAsync(string ip, string port, string content, string filePath, string fileName, bool overwrite, string overwriteFileName = "", string controllerType = "")
        {
            #region KND模式
            bool success = false;
            string messageInfo = string.Empty;

            // Uploads one program with PUT to the file-list path plus fileName. The body is
            // content after CommonUtil.GetKNDFormatContent, the same conversion each upload path
            // in this class applies before sending.
            string baseAddress = $"{CommonUtil.KNDRequestSchema}{ip}{CommonUtil.RequestColon}{port}{CommonUtil.KNDRequestCombineMethod_GetFiles}{fileName}";

            var responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                string apiAddress = baseAddress;
                responseMsg = await Task.Run(async () => {
                    return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress, content: CommonUtil.GetKNDFormatContent(content), httpMethod: HttpMethod.Put);
                });

                //返回错误说明出现异常
                if (responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                    throw new Exception(error.ErrorMessage + CommonUtil.KNDResponseErrorCodeDesc + error.Error);
                }

                // Reached only when the body lacks the error marker. Any failure jumps to the
                // catch with success still false.
                success = true;
            }
            catch (Exception ex)
            {
                var error = ex.InnerException ?? ex;
                _logger.Error(error, $"上传文件失败：{responseMsg}");
                // The failure is returned, not thrown: the tuple carries false and the
                // upload-failed text followed by the exception message.
                messageInfo = $"上传文件失败：{ex.Message}";
            }

            return (Success: success, MessageInfo: messageInfo);
            #endregion
        }

        /// <summary>
        /// 上传多个NC文件
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="filePath"></param>
        /// <param name="fileNameAndContent"></param>
        /// <param name="overwrite"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public async Task<List<(bool state, string fileName, string msg)>> UpLoadFileMoreNewAsync(string ip, string port, string filePath, Dictionary<string, (string extension, string content)> fileNameAndContent, bool overwrite, string controllerType = "")
        {
            #region KND模式
            List<(bool Success, string FileName, string MessageInfo)> result = new List<(bool Success, string FileName, string MessageInfo)>();

            string baseAddress = $"{CommonUtil.KNDRequestSchema}{ip}{CommonUtil.RequestColon}{port}{CommonUtil.KNDRequestCombineMethod_GetFiles}";

            var responseMsg = CommonUtil.KNDErrorCode;
            // Files are uploaded one at a time in dictionary enumeration order. A failure for one
            // file is recorded in the result, and the loop moves on to the next file.
            foreach (var fileItem in fileNameAndContent)
            {
                // Reset for each file so that a failed request's log line never shows the previous
                // file's response.
                responseMsg = CommonUtil.KNDErrorCode;
                // The dictionary key is the remote program name placed in the URL. The value's
                // extension field is used only to label the result.
                string apiAddress = $"{baseAddress}{fileItem.Key}";

                try
                {
                    responseMsg = await Task.Run(async () => {
                        return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress, content: CommonUtil.GetKNDFormatContent(fileItem.Value.content), httpMethod: HttpMethod.Put);
                    });

                    //返回错误说明出现异常
                    if (responseMsg.Contains(CommonUtil.KNDResponseError))
                    {
                        var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                        throw new Exception(error.ErrorMessage + CommonUtil.KNDResponseErrorCodeDesc + error.Error);
                    }

                    // The reported name is the value's extension field. RenameAfterFileNameHint,
                    // the key and RenameAfterFileNameHintSuffix are appended only when the two
                    // differ. For example, key O0001 with extension part.nc reports part.nc
                    // followed by the hint-wrapped O0001, while key and extension both O0001
                    // reports just O0001.
                    result.Add((Success: true, FileName: $"{fileItem.Value.extension}{(fileItem.Value.extension == fileItem.Key ? CommonUtil.EmptyString : $"{CommonUtil.RenameAfterFileNameHint}{fileItem.Key}{CommonUtil.RenameAfterFileNameHintSuffix}")}", MessageInfo: CommonUtil.EmptyString));
                }
                catch (Exception ex)
                {
                    var error = ex.InnerException ?? ex;
                    _logger.Error(error, $"KND站点，控制器IP：{ip}，端口：{port}，请求上传文件‘{fileItem.Value.extension}’失败。信息：{responseMsg}");
                    // The failure entry uses the same naming rule as success, and the inner
                    // exception's message when there is one, so the caller sees one entry per
                    // dictionary item either way.
                    result.Add((Success: false, FileName: $"{fileItem.Value.extension}{(fileItem.Value.extension == fileItem.Key ? CommonUtil.EmptyString : $"{CommonUtil.RenameAfterFileNameHint}{fileItem.Key}{CommonUtil.RenameAfterFileNameHintSuffix}")}", MessageInfo: error.Message));
                }
            }


            return result;
            #endregion
        }


        /// <summary>
        /// 获取文件列表
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public async Task<BriveVel.DNC.DNCResponseData> GetFileListAsync(BriveVel.DNC.DNCRequestData requestData)
        {
            #region KND模式
            // DeviceCode is copied from the request, so the response can be matched to the device
            // it came from.
            BriveVel.DNC.DNCResponseData result = new BriveVel.DNC.DNCResponseData() { DeviceCode = requestData.DeviceCode };

            string baseAddress = $"{CommonUtil.KNDRequestSchema}{requestData.IPAddress}{CommonUtil.RequestColon}{requestData.Port}{CommonUtil.KNDRequestCombineMethod_GetFiles}";
            List<BriveVel.DNC.KNDFileData>? responseData = null;

            var responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                // Calls KNDApi directly instead of through Task.Run. The response handling
                // otherwise matches the ip/port listing, including throwing on an error body.
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, baseAddress);

                //返回错误说明出现异常
                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    _logger.Info($"KND机床地址：{requestData.IPAddress}，获取文件列表调用成功：{responseMsg}");
                    responseData = JsonSerializer.Deserialize<List<BriveVel.DNC.KNDFileData>>(responseMsg);
                }
                else
                {
                    _logger.Info($"KND机床地址：{requestData.IPAddress}，获取文件列表调用失败：{responseMsg}");
                    var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                    _logger.Info($"错误信息:" + error.ErrorMessage + ",错误代码：" + error.Error);
                    throw new Exception($"错误信息:" + error.ErrorMessage + ",错误代码：" + error.Error);
                }

                if (responseData != null && responseData.Count > 0)
                {
                    foreach (var fileData in responseData)
                    {
                        // Each entry is reported with Type "File"; this method never produces
                        // another type. Size and time use the same null fallbacks as the node
                        // listing.
                        result.FileListDetals.Add(new BriveVel.DNC.DeviceFileInfo()
                        {
                            FileName = fileData.Name,
                            FileSize = CommonUtil.FormatFileSize(fileData.Size ?? 0),
                            LastUpdateTime = fileData.LastModifiedTime?.ToString(CommonUtil.NCFileTimeFormatString) ?? CommonUtil.EmptyString,
                            Type = "File"
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                var error = ex.InnerException ?? ex;
                _logger.Error(error, responseMsg);
                throw new Exception(ex.Message);
            }

            return result;
            #endregion
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public async Task<BriveVel.DNC.DNCResponseData> UpLoadFileAsync(BriveVel.DNC.DNCRequestData requestData)
        {
            #region KND模式
            BriveVel.DNC.DNCResponseData result = new BriveVel.DNC.DNCResponseData() { DeviceCode = requestData.DeviceCode };

            string baseAddress = $"{CommonUtil.KNDRequestSchema}{requestData.IPAddress}{CommonUtil.RequestColon}{requestData.Port}{CommonUtil.KNDRequestCombineMethod_GetFiles}";

            var responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                // Processes Details in order. A controller error body adds a failed detail and the
                // loop continues. Any exception, including a failed local file read, stops the
                // loop and the method throws, so the details gathered so far are not returned.
                foreach (var dataDetail in requestData.Details)
                {
                    // Reset for each detail so that logs for this file never show the previous
                    // file's response.
                    responseMsg = CommonUtil.KNDErrorCode;
                    string apiAddress = $"{baseAddress}{dataDetail.NCFileName}";

                    try
                    {
                        responseMsg = await Task.Run(async () => {
                            // The local file is read as UTF-8 inside the Task.Run lambda, so a
                            // missing or unreadable LocalPath surfaces as an exception from the
                            // awaited task and goes to the inner catch.
                            return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress, content: CommonUtil.GetKNDFormatContent(File.ReadAllText(dataDetail.LocalPath, Encoding.UTF8)), httpMethod: HttpMethod.Put);
                        });

                        //返回错误说明出现异常
                        if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                        {
                            // On success, only the file name and the raw body are logged. The
                            // detail records RecordId, Success true and a timestamp but no Msg.
                            _logger.Info($"KND机床上传文件“{dataDetail.NCFileName}”。信息：{responseMsg.ToString()}");
                            result.FileActionDetails.Add(new BriveVel.DNC.DNCResponseDataDetail()
                            {
                                RecordId = dataDetail.RecordId,
                                Success = true,
                                Timestamp = Commons.Utils.CommonUtil.GetTimestamp()
                            });
                        }
                        else
                        {
                            var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);

                            // The failed detail's Msg joins the error message,
                            // KNDResponseErrorCodeDesc and the code, and is stamped with
                            // CommonUtil.GetTimestamp.
                            result.FileActionDetails.Add(new BriveVel.DNC.DNCResponseDataDetail()
                            {
                                RecordId = dataDetail.RecordId,
                                Success = false,
                                Msg = $"{error.ErrorMessage}{CommonUtil.KNDResponseErrorCodeDesc}{error.Error}",
                                Timestamp = CommonUtil.GetTimestamp()
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // The inner catch logs and rethrows. The outer catch then logs the
                        // rethrown exception with the same response text, so one failure produces
                        // two error log entries.
                        var error = ex.InnerException ?? ex;
                        _logger.Error(error, responseMsg);
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                var error = ex.InnerException ?? ex;
                _logger.Error(error, responseMsg);
                throw new Exception(ex.Message);
            }

            return result;
            #endregion
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public async Task<BriveVel.DNC.DNCResponseData> DownLoadFileAsync(BriveVel.DNC.DNCRequestData requestData)
        {
            #region KND模式
            BriveVel.DNC.DNCResponseData result = new BriveVel.DNC.DNCResponseData() { DeviceCode = requestData.DeviceCode };

            string baseAddress = $"{CommonUtil.KNDRequestSchema}{requestData.IPAddress}{CommonUtil.RequestColon}{requestData.Port}{CommonUtil.KNDRequestCombineMethod_GetFiles}";

            var responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                // For each detail, a GET returns the program text, which is written to LocalPath.
                // Controller error bodies add a failed detail and the loop continues; exceptions
                // abort the whole batch.
                foreach (var dataDetail in requestData.Details)
                {
                    string apiAddress = $"{baseAddress}{dataDetail.NCFileName}";

                    try
                    {
                        responseMsg = await Task.Run(async () => {
                            return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);
                        });

                        //返回错误说明出现异常
                        if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                        {
                            var path = dataDetail.LocalPath;

                            //创建待写入文件对应的目录
                            var dirName = Path.GetDirectoryName(path) ?? string.Empty;
                            // Creates the whole directory chain when it is missing, so a download
                            // can target a folder that does not exist yet.
                            if (!Directory.Exists(dirName)) Directory.CreateDirectory(dirName);

                            //创建文件，文件存在时重写
                            using (StreamWriter writer = new StreamWriter(path, false))
                            {
                                // The writer was opened with append false, so an existing file is
                                // replaced. The text is written with StreamWriter's default UTF-8
                                // encoding.
                                writer.Write(responseMsg);
                            }

                            // The success Msg is DNC_Content_File_Saved followed by the local path
                            // that was written.
                            result.FileActionDetails.Add(new BriveVel.DNC.DNCResponseDataDetail()
                            {
                                RecordId = dataDetail.RecordId,
                                Success = true,
                                Msg = $"{CommonUtil.DNC_Content_File_Saved}{path}",
                                Timestamp = Commons.Utils.CommonUtil.GetTimestamp()
                            });
                        }
                        else
                        {
                            var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);

                            result.FileActionDetails.Add(new BriveVel.DNC.DNCResponseDataDetail()
                            {
                                RecordId = dataDetail.RecordId,
                                Success = false,
                                Msg = $"{error.ErrorMessage}{CommonUtil.KNDResponseErrorCodeDesc}{error.Error}",
                                Timestamp = CommonUtil.GetTimestamp()
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // As in the upload batch, this logs and rethrows, and the outer catch logs
                        // once more before throwing to the caller.
                        var error = ex.InnerException ?? ex;
                        _logger.Error(error, responseMsg);
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                var error = ex.InnerException ?? ex;
                _logger.Error(error, responseMsg);
                throw new Exception(ex.Message);
            }

            return result;
            #endregion
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public async Task<BriveVel.DNC.DNCResponseData> DeleteFileAsync(BriveVel.DNC.DNCRequestData requestData)
        {
            #region KND模式
            BriveVel.DNC.DNCResponseData result = new BriveVel.DNC.DNCResponseData() { DeviceCode = requestData.DeviceCode };

            string baseAddress = $"{CommonUtil.KNDRequestSchema}{requestData.IPAddress}{CommonUtil.RequestColon}{requestData.Port}{CommonUtil.KNDRequestCombineMethod_GetFiles}";

            var responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                // Sends one DELETE per detail. Error bodies yield failed details and the loop
                // continues, while exceptions abort the batch as in the upload and download
                // methods.
                foreach (var dataDetail in requestData.Details)
                {
                    responseMsg = CommonUtil.KNDErrorCode;
                    string apiAddress = $"{baseAddress}{dataDetail.NCFileName}";

                    try
                    {
                        responseMsg = await Task.Run(async () => {
                            return await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress, httpMethod: HttpMethod.Delete);
                        });

                        //返回错误说明出现异常
                        if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                        {
                            // A successful delete records no Msg, only RecordId, Success and a
                            // timestamp.
                            result.FileActionDetails.Add(new BriveVel.DNC.DNCResponseDataDetail()
                            {
                                RecordId = dataDetail.RecordId,
                                Success = true,
                                Timestamp = Commons.Utils.CommonUtil.GetTimestamp()
                            });
                        }
                        else
                        {
                            var error = JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);

                            result.FileActionDetails.Add(new BriveVel.DNC.DNCResponseDataDetail()
                            {
                                RecordId = dataDetail.RecordId,
                                Success = false,
                                Msg = $"{error.ErrorMessage}{CommonUtil.KNDResponseErrorCodeDesc}{error.Error}",
                                Timestamp = CommonUtil.GetTimestamp()
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        var error = ex.InnerException ?? ex;
                        _logger.Error(error, responseMsg);
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                var error = ex.InnerException ?? ex;
                _logger.Error(error, responseMsg);
                throw new Exception(ex.Message);
            }

            return result;
            #endregion
        }

        /// <summary>
        /// 获取设备状态
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public async Task<BriveVel.Entities.DeviceStatus_RealTime> GetAcquisitionDataAsync(int deviceId, string ip, string port, string controllerType = "")
        {
            #region KND模式
            // Polls three endpoints in sequence under KNDRequestCombineMethod_StatusInfo: run
            // status, then the count, then the current file. An error body or null data in the
            // first two steps ends in a null result. The third step is optional.
            BriveVel.Entities.DeviceStatus_RealTime result = null;
            string baseAddress = $"{CommonUtil.KNDRequestSchema}{ip}{CommonUtil.RequestColon}{port}{CommonUtil.KNDRequestCombineMethod_StatusInfo}";
            var responseMsg = CommonUtil.KNDErrorCode;
            // Stays null until the run-status step sets it. Every path that would leave it null
            // throws first, so status.Value below always has a value.
            BriveVel.Commons.DeviceStatusEnum? status = null;
            // -1 marks an unknown count. On the success path it is always overwritten, so callers
            // see -1 only in the offline record.
            int workCountsTotal = -1;
            string curNCFileName = string.Empty;
            try
            {
                string apiAddress = $"{baseAddress}{CommonUtil.KNDRequestGetRunStatusMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var statusInfo = System.Text.Json.JsonSerializer.Deserialize<BriveVel.DNC.KNDStatusData>(responseMsg);

                    if (statusInfo != null)
                    {
                        // Only COMPLETED_NO_ALARM maps to Pause; every other run status counts as
                        // Producting. Alarms then refine this below.
                        if (statusInfo.RunStatus == (short)BriveVel.DNC.KNDRunStatus.COMPLETED_NO_ALARM)
                        {
                            status = BriveVel.Commons.DeviceStatusEnum.Pause;
                        }
                        else
                        {
                            status = BriveVel.Commons.DeviceStatusEnum.Producting;
                        }

                        //报警信息数量大于0
                        if (statusInfo.Alarms.Count > 0)
                        {
                            //说明本来是空闲，但是有报警信息
                            if (status == BriveVel.Commons.DeviceStatusEnum.Pause)
                            {
                                status = BriveVel.Commons.DeviceStatusEnum.Fault;
                            }
                            else
                            {
                                // With at least one alarm, any non-Pause state becomes
                                // ProductingFault. For example, a running program with one alarm
                                // reports ProductingFault, and a completed one with one alarm
                                // reports Fault.
                                status = BriveVel.Commons.DeviceStatusEnum.ProductingFault;
                            }
                        }
                    }
                    else throw new Exception($"无法获取到KND机床状态接口返回数据：{responseMsg}。");
                }
                else
                {
                    var error = System.Text.Json.JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                    throw new Exception($"KND机床状态读取失败：{error.ErrorMessage + "，"}错误代码：{error.Error}");
                }

                // The count comes from the endpoint under KNDRequestGetCuttingTimeMethodSuffix,
                // deserialized as KNDWorkCountsTotal, and fills ProductCount.
                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestGetCuttingTimeMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var response = System.Text.Json.JsonSerializer.Deserialize<BriveVel.DNC.KNDWorkCountsTotal>(responseMsg);

                    if (response != null)
                    {
                        workCountsTotal = response.Count;
                    }
                    else throw new Exception($"无法获取到KND机床加工时间接口返回数据：{responseMsg}。");
                }
                else
                {
                    var error = System.Text.Json.JsonSerializer.Deserialize<BriveVel.DNC.KNDErrorResponse>(responseMsg);
                    throw new Exception($"KND机床加工时间读取失败：{error.ErrorMessage + "，"}错误代码：{error.Error}");
                }

                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestCurFileMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                // Unlike the first two steps, an error body or null data here is ignored.
                // CurrentNCFile is then left empty, and a null Name also gives an empty string.
                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var response = System.Text.Json.JsonSerializer.Deserialize<BriveVel.DNC.KNDCurFile>(responseMsg);

                    if (response != null)
                    {
                        curNCFileName = response.Name ?? CommonUtil.EmptyString;
                    }
                }

                // Ac_Time is the local time when the record was built, not a time reported by the
                // controller.
                result = new BriveVel.Entities.DeviceStatus_RealTime()
                {
                    DeviceId = deviceId,
                    Status = (short)status.Value,
                    ProductCount = workCountsTotal,
                    CurrentNCFile = curNCFileName,
                    Ac_Time = DateTime.Now
                };
            }
            catch (TaskCanceledException exception)
            {
                // A TaskCanceledException from any of the three requests still returns a record:
                // it is marked Offline, with ProductCount -1 and no current file. This catch must
                // stay before the general one, because TaskCanceledException is also an Exception.
                _logger.Error(exception, $"KND站点，获取设备实时状态，控制器IP：{ip}，请求超时。");
                result = new BriveVel.Entities.DeviceStatus_RealTime()
                {
                    DeviceId = deviceId,
                    Status = (short)BriveVel.Commons.DeviceStatusEnum.Offline,
                    Ac_Time = DateTime.Now,
                    ProductCount = -1
                };
            }
            catch (Exception ex)
            {
                // Any other failure, including an error body from the first two steps, returns
                // null. Callers must therefore handle null separately from an Offline record.
                _logger.Error(ex, $"KND站点，获取设备实时状态，控制器IP：{ip}，请求失败，原因：{ex.Message}");
                result = null;
            }

            return result;
            #endregion
        }

        /// <summary>
        /// 获取机床NC控制器实时数据
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public async Task<BriveVel.Entities.DeviceStatus_RealTime> GetRealTimeDetailInfo(string ip, string port, string controllerType = "")
        {
            #region KND模式
            BriveVel.Entities.DeviceStatus_RealTime result = null;
            // Builds a snapshot from eight sequential GETs under KNDInfoRequestCombineMethod: the
            // coordinates, timing, load, speed and axis-load endpoints, then three override
            // endpoints. An error body from any of them just leaves that group at 0; only thrown
            // exceptions change the outcome.
            string baseAddress = $"{CommonUtil.KNDRequestSchema}{ip}{CommonUtil.RequestColon}{port}{CommonUtil.KNDInfoRequestCombineMethod}";

            var responseMsg = CommonUtil.KNDErrorCode;
            try
            {
                (double AbsoluteCoordinate_X, double AbsoluteCoordinate_Y, double AbsoluteCoordinate_Z) currentAbsoluteCoordinate = (0, 0, 0);
                (double RelativeCoordinate_X, double RelativeCoordinate_Y, double RelativeCoordinate_Z) currentRelativeCoordinate = (0, 0, 0);
                (double MachineCoordinate_X, double MachineCoordinate_Y, double MachineCoordinate_Z) currentMachineCoordinate = (0, 0, 0);

                string apiAddress = $"{baseAddress}{CommonUtil.KNDRequestCoorsMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var coorsInfo = JsonSerializer.Deserialize<BriveVel.DNC.KNDCoors>(responseMsg);

                    if (coorsInfo != null)
                    {
                        // Each coordinate group is copied only when present. A missing group stays
                        // at (0, 0, 0), which cannot be told apart from a real zero position.
                        if (coorsInfo.Absolute != null)
                        {
                            currentAbsoluteCoordinate.AbsoluteCoordinate_X = coorsInfo.Absolute.X;
                            currentAbsoluteCoordinate.AbsoluteCoordinate_Y = coorsInfo.Absolute.Y;
                            currentAbsoluteCoordinate.AbsoluteCoordinate_Z = coorsInfo.Absolute.Z;
                        }

                        if (coorsInfo.Relative != null)
                        {
                            currentRelativeCoordinate.RelativeCoordinate_X = coorsInfo.Relative.X;
                            currentRelativeCoordinate.RelativeCoordinate_Y = coorsInfo.Relative.Y;
                            currentRelativeCoordinate.RelativeCoordinate_Z = coorsInfo.Relative.Z;
                        }

                        if (coorsInfo.Machine != null)
                        {
                            currentMachineCoordinate.MachineCoordinate_X = coorsInfo.Machine.X;
                            currentMachineCoordinate.MachineCoordinate_Y = coorsInfo.Machine.Y;
                            currentMachineCoordinate.MachineCoordinate_Z = coorsInfo.Machine.Z;
                        }
                    }
                }

                TimeSpan powerOnDuration = new TimeSpan();
                TimeSpan runDuration = new TimeSpan();
                TimeSpan cuttingDuration = new TimeSpan();
                TimeSpan cycleDuration = new TimeSpan();

                //累计运动时间
                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestTimingMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var timeInfo = JsonSerializer.Deserialize<BriveVel.DNC.KNDTiming>(responseMsg);

                    if (timeInfo != null)
                    {
                        if (timeInfo.Absolute != null)
                        {
                            // Timing values are whole seconds turned into TimeSpan. The Absolute
                            // group gives the online, run and cut totals; the Cycle group gives
                            // only its Run time.
                            powerOnDuration = new TimeSpan(0, 0, timeInfo.Absolute.Online);
                            runDuration = new TimeSpan(0, 0, timeInfo.Absolute.Run);
                            cuttingDuration = new TimeSpan(0, 0, timeInfo.Absolute.Cut);
                        }
                        //这次上电单次运行时间
                        if (timeInfo.Cycle != null)
                        {
                            cycleDuration = new TimeSpan(0, 0, timeInfo.Cycle.Run);
                        }
                    }
                }

                //主轴负载
                double load_S1 = 0;
                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestLoadMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var loadInfo = JsonSerializer.Deserialize<BriveVel.DNC.KNDSPLoad>(responseMsg);
                    if (loadInfo != null)
                    {
                        // The load value is scaled by 100 before storing, for example 0.35 becomes
                        // 35.
                        load_S1 = loadInfo.Load * 100;
                    }
                }

                //进给速度
                double speed = 0;
                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestSpeedMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var speedInfo = JsonSerializer.Deserialize<BriveVel.DNC.KNDSPSpeed>(responseMsg);
                    if (speedInfo != null)
                    {
                        // The speed value is stored unscaled as SpindleSpeed.
                        speed = speedInfo.Speed;
                    }
                }

                //轴负载
                double load_X = 0, load_Y = 0, load_Z = 0;
                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestAxisLoadMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var loadInfo = JsonSerializer.Deserialize<BriveVel.DNC.CoorsLoad>(responseMsg);
                    if (loadInfo != null)
                    {
                        // Axis loads get the same times-100 scaling as the load value: X 0.2
                        // becomes Load_X 20.
                        load_X = loadInfo.X * 100;
                        load_Y = loadInfo.Y * 100;
                        load_Z = loadInfo.Z * 100;
                    }
                }

                //倍率
                double feed = 0;
                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestFeedOVMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var ovInfo = JsonSerializer.Deserialize<BriveVel.DNC.KNDOverrides>(responseMsg);
                    if (ovInfo != null)
                    {
                        // All three override endpoints deserialize into KNDOverrides and use the
                        // same scaling; for example, OV 1.2 gives 120.
                        feed = ovInfo.OV * 100;
                    }
                }

                double rapidFeed = 0;
                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestRapidFeedOVMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var ovInfo = JsonSerializer.Deserialize<BriveVel.DNC.KNDOverrides>(responseMsg);
                    if (ovInfo != null)
                    {
                        rapidFeed = ovInfo.OV * 100;
                    }
                }

                double spindleOV = 0;
                apiAddress = $"{baseAddress}{CommonUtil.KNDRequestSpindleOVMethodSuffix}";
                responseMsg = await Commons.Utils.ApiUtil.KNDApi(_httpClientFactory, apiAddress);

                if (!responseMsg.Contains(CommonUtil.KNDResponseError))
                {
                    var ovInfo = JsonSerializer.Deserialize<BriveVel.DNC.KNDOverrides>(responseMsg);
                    if (ovInfo != null)
                    {
                        spindleOV = ovInfo.OV * 100;
                    }
                }

                // Each duration's hour field is Days*24+Hours, so totals past one day do not wrap.
                // For example, 90061 s is 1 day, 1 h, 1 min and 1 s, which gives Hour 25, Minite 1
                // and Second 1. DeviceId and Status are not set on this result.
                result = new BriveVel.Entities.DeviceStatus_RealTime()
                {
                    AbsoluteCoordinate_X = currentAbsoluteCoordinate.AbsoluteCoordinate_X,
                    AbsoluteCoordinate_Y = currentAbsoluteCoordinate.AbsoluteCoordinate_Y,
                    AbsoluteCoordinate_Z = currentAbsoluteCoordinate.AbsoluteCoordinate_Z,
                    RelativeCoordinate_X = currentRelativeCoordinate.RelativeCoordinate_X,
                    RelativeCoordinate_Y = currentRelativeCoordinate.RelativeCoordinate_Y,
                    RelativeCoordinate_Z = currentRelativeCoordinate.RelativeCoordinate_Z,
                    MachineCoordinate_X = currentMachineCoordinate.MachineCoordinate_X,
                    MachineCoordinate_Y = currentMachineCoordinate.MachineCoordinate_Y,
                    MachineCoordinate_Z = currentMachineCoordinate.MachineCoordinate_Z,
                    PowerOnDuration_Hour = powerOnDuration.Days * 24 + powerOnDuration.Hours,
                    PowerOnDuration_Minite = (short)powerOnDuration.Minutes,
                    PowerOnDuration_Second = (short)powerOnDuration.Seconds,
                    CuttingDuration_Hour = cuttingDuration.Days * 24 + cuttingDuration.Hours,
                    CuttingDuration_Minite = (short)cuttingDuration.Minutes,
                    CuttingDuration_Second = (short)cuttingDuration.Seconds,
                    RunDuration_Hour = runDuration.Days * 24 + runDuration.Hours,
                    RunDuration_Minite = (short)runDuration.Minutes,
                    RunDuration_Second = (short)runDuration.Seconds,
                    CycleDuration_Hour = cycleDuration.Days * 24 + cycleDuration.Hours,
                    CycleDuration_Minite = (short)cycleDuration.Minutes,
                    CycleDuration_Second = (short)cycleDuration.Seconds,
                    Load_S1 = load_S1,
                    Load_X = load_X,
                    Load_Y = load_Y,
                    Load_Z = load_Z,
                    SpindleSpeed = speed,
                    SpindleOverride = spindleOV,
                    Feed = feed,
                    RapidFeed = rapidFeed
                };
            }
            catch (TaskCanceledException exception)
            {
                _logger.Error(exception, $"KND站点，获取机床实时数据，控制器IP：{ip}，请求超时。");
                // On timeout, only Status is set to Offline; every other field keeps its default
                // value.
                result = new BriveVel.Entities.DeviceStatus_RealTime()
                {
                    Status = (short)BriveVel.Commons.DeviceStatusEnum.Offline
                };
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"KND站点，获取机床实时数据，控制器IP：{ip}，请求失败，原因：{ex.Message}");
                // Other exceptions give null, as in GetAcquisitionDataAsync.
                result = null;
            }

            return result;
            #endregion
        }

        /// <summary>
        /// Always throws NotSupportedException; this handler returns no drive list.
        /// </summary>
        public List<string> ReadDrive(string ip, string port)
        {
            throw new NotSupportedException();
        }
    }
}
