/*
 * Declares the operations a caller uses to reach a controller at an ip and port: realtime status,
 * drive and file listing, and reading, deleting and uploading files. Most members take separate
 * arguments plus an optional controllerType that defaults to an empty string. The last four
 * instead take a single DNCRequestData and return a DNCResponseData.
 */
using BriveVel.Commons;
using BriveVel.DNC;
using BriveVel.Entities;

namespace Commons
{
    public interface IDNCHandler
    {
        /// <summary>
        /// Unlike GetRealTimeDetailInfo, this also takes a deviceId alongside the ip and port.
        /// </summary>
        public Task<DeviceStatus_RealTime> GetAcquisitionDataAsync(int deviceId,string ip, string port,string controllerType="");

        public Task<DeviceStatus_RealTime> GetRealTimeDetailInfo(string ip, string port,string controllerType="");

        /// <summary>
        /// This is the only synchronous member; every other member returns a Task.
        /// </summary>
        public List<string> ReadDrive(string ip, string port);
        /// <summary>
        /// 獲取檔案列表
        /// </summary>
        /// <param name="ip">ip</param>
        /// <param name="port">port</param>
        /// <param name="parent">父結點</param>
        /// <param name="controllerType">控制器類型</param>
        /// <returns></returns>
        public Task<List<FileNodeData>> GetFileListAsync(string ip, string port, FileNodeData parent, string controllerType = "");
        /// <summary>
        /// 獲取NC檔案絕對路徑列表
        /// </summary>
        /// <param name="ip">ip</param>
        /// <param name="port">port</param>
        /// <param name="currentPath">當前路徑</param>
        /// <param name="controllerType">控制器類型</param>
        /// <returns></returns>
        public Task<List<string>> GetFileNameListAsync(string ip, string port, string currentPath, string controllerType = "");

        /// <summary>
        /// 讀取文件內容
        /// </summary>
        /// <param name="cnFullPath"></param>
        /// <returns></returns>
        public Task<string> ReadFileAsync(string ip, string port, string cnFullPath, string controllerType = "");

        /// <summary>
        /// 刪除文件
        /// </summary>
        /// <param name="cnFullPath"></param>
        /// <returns></returns>
        public Task<string> DeleteFileAsync(string ip, string port, string cnFullPath, string controllerType = "");

        /// <summary>
        /// 文件傳輸上傳
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public Task<(bool state, string msg)> UpLoadFileNewAsync(string ip, string port, string content, string filePath, string fileName, bool overwrite,string overwriteFileName="", string controllerType = "");
        /// <summary>
        /// Uploads several files into one filePath in a single call. Each dictionary key is a file
        /// name paired with its extension and content, and the result is a list of state, file name
        /// and message tuples.
        /// </summary>
        public Task<List<(bool state, string fileName, string msg)>> UpLoadFileMoreNewAsync(string ip, string port, string filePath, Dictionary<string, (string extension, string content)> fileNameAndContent, bool overwrite, string controllerType = "");

        /// <summary>
        /// This overloads the earlier GetFileListAsync, and the same holds for DeleteFileAsync
        /// below; the compiler picks one by argument type.
        /// </summary>
        public Task<DNCResponseData> GetFileListAsync(DNCRequestData requestData);
        public Task<DNCResponseData> UpLoadFileAsync(DNCRequestData requestData);
        public Task<DNCResponseData> DownLoadFileAsync(DNCRequestData requestData);
        public Task<DNCResponseData> DeleteFileAsync(DNCRequestData requestData);
    }
}
