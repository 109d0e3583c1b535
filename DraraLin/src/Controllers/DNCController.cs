/*
 * Serves the web pages that move NC programs between a local folder and networked machine tools,
 * and lists those programs. Device records come from the device service and the local folder
 * settings come from the settings service. Each machine is reached through an IDNCHandler that
 * HandlerUtil.GetHandler picks by transport protocol and controller brand, and every action that
 * obtains one disconnects it in a finally block when it implements IDisconnect. Paging through
 * local files is cursor based: GetLocalNCFile returns the folder and name of the last item, and
 * the client passes them back to GetLocalNCFileList for the next page. Local paths read, streamed
 * or written by the view, upload and download actions are first checked against the configured
 * folder by CheckInLocalNCPath.
 */
using EVVEZO_Interface.NC;
using BriveVel.Device;
using DraraLin.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using EVVEZO_Interface.Device;
using BriveVel.Commons;
using BriveVel.Entities;
using Dm.util;
using Commons;
using Commons.Utils;
using System.Web;

namespace DraraLin.Controllers
{
    /// <summary>
    /// The MVC controller keeps no state between requests apart from the injected services, so each
    /// action reads device and settings data again.
    /// </summary>
    public class DNCController : Controller
    {
        /// <summary>
        /// Supplies DeviceInfo records, either the full list or a batch looked up by id; the batch
        /// call can yield null entries, which UpLoadPage removes.
        /// </summary>
        private readonly IDeviceService _deviceService;
        /// <summary>
        /// Supplies the local NC folder, the semicolon-separated NC suffix list, the drawing suffix
        /// list and the ESOP switch that decides whether drawings are attached.
        /// </summary>
        private readonly INCSettingService _ncSettingService;

        private readonly ILogger<DNCController> _logger;
        /// <summary>
        /// Only WebRootPath is used, to find the file-type icon images that GetLocalNCFile turns
        /// into drawing icon types.
        /// </summary>
        private readonly IWebHostEnvironment _env;
        public DNCController(IDeviceService deviceService,
            INCSettingService ncSettingService,
            ILogger<DNCController> logger,
            IWebHostEnvironment env)
        {
            _deviceService = deviceService;
            _ncSettingService = ncSettingService;
            _logger = logger;
            _env = env;
        }

        public async Task<IActionResult> DeviceSelect(string type)
        {
            ViewBag.Type = type;

            //获取机器列表(数控机床,非机加设备)
            var deviceInfoList = await _deviceService.GetDeviceInfoListAsync();
            // Only devices whose IsOpenNC equals true reach the device selection view.
            var deviceListNC = deviceInfoList.Where(a => a.IsOpenNC == true).ToList();

            return View(deviceListNC);
        }

        public async Task<IActionResult> DrawingShow()
        {
            return View();
        }

        #region 上传


        /// <param name="devIds">竖线隔开的数据</param>
        public async Task<IActionResult> UpLoadPage(string devIds)
        {
            // devIds is a '|'-separated list of integer ids, e.g. "3|7" becomes [3, 7]; a segment
            // that is not a number makes Convert.ToInt32 throw before any device is looked up.
            var devIdList = devIds.Split('|').Select(a => Convert.ToInt32(a)).ToList();

            //获取机器列表
            var deviceInfoList = await _deviceService.GetDeviceInfoListByIdAsync(devIdList);
            // The lookup may return null for ids it cannot resolve, and the view and the loop
            // below expect real records, so nulls are dropped here.
            deviceInfoList.RemoveAll(a => a == null);

            #region 连接号取值
            // Picks the connect device: the first device in list order that is either a FOCAS
            // controller of type Func4 or any OPENNCPLAYER, SNTCNC or HEIDENHAIN controller.
            // ControllerBrand holds the enum's integer value as a string, which is why each brand
            // is compared as ((int)enum).ToString(). If no device qualifies, the id stays 0 and
            // the brand stays empty. The same brand and Func4 tests decide, in UpLoadFiles, which
            // devices take the chosen upload path.
            int connectId = 0;
            string controllerBrand = string.Empty;
            foreach (var deviceInfo in deviceInfoList)
            {
                if (deviceInfo.ControllerBrand == ((int)ControlInterfaceType.FOCAS).ToString() &&
                    FocasEnum.GetFuncType(deviceInfo.ControllerType) == FuncType.Func4)
                {
                    connectId = deviceInfo.Id;
                    controllerBrand = deviceInfo.ControllerBrand;
                    break;
                }

                if (deviceInfo.ControllerBrand == ((int)ControlInterfaceType.OPENNCPLAYER).ToString() ||
                    deviceInfo.ControllerBrand == ((int)ControlInterfaceType.SNTCNC).ToString() ||
                    deviceInfo.ControllerBrand == ((int)ControlInterfaceType.HEIDENHAIN).ToString())
                {
                    connectId = deviceInfo.Id;
                    controllerBrand = deviceInfo.ControllerBrand;
                    break;
                }
            }
            // The view receives 0 and an empty string when no device qualified.
            ViewBag.ConnectDevId = connectId;
            ViewBag.ControllerBrand = controllerBrand;

            #endregion

            return View(deviceInfoList);
        }


        public async Task<IActionResult> DownLoadPage(string devId)
        {
            // devId arrives as a string. First() throws when the service returns no record for it.
            int id = Convert.ToInt32(devId);

            //获取机器列表
            var deviceInfoList = await _deviceService.GetDeviceInfoListByIdAsync(new List<int> { id });

            return View(deviceInfoList.First());
        }

        #endregion

        #region 本地文件管理

        /// <summary>
        /// 只返回有符合条件的文件，不包含文件夹
        /// </summary>
        /// <param name="isFolderAllFile">只有当dir.Name匹配成功了该参数使用</param>
        private List<FileInfo> GetChildrenFileByLastFilePathAndName(DirectoryInfo dir,
                                                                    string lastFilePath,
                                                                    string lastFileName,
                                                                    string nCFileSuffix,
                                                                    int count,
                                                                    ref bool isSkip,
                                                                    string fileName = "",
                                                                    bool isFolderAllFile = false)
        {
            // Resumes a recursive walk after the cursor (lastFilePath, lastFileName) and collects
            // up to count more files. While isSkip is true, only directories whose full name is a
            // prefix of lastFilePath are entered, and any other directory yields an empty list.
            // When the walk reaches the directory equal to lastFilePath it sets isSkip to false
            // through the ref parameter. It then takes the files after lastFileName and fills up
            // from that directory's subfolders. Sibling directories visited later by the parent
            // loop therefore run in collecting mode, which continues the page in tree order.
            List<FileInfo> fis = new List<FileInfo>();

            // Collecting mode: with a name filter and isFolderAllFile false, only files whose
            // names contain fileName are read, e.g. fileName "123" uses the pattern "*123*";
            // otherwise every file in the folder is a candidate before suffix filtering.
            if (!isSkip)
            {
                //对当前文件夹的文件进行操作
                var files = isFolderAllFile == false && !string.IsNullOrEmpty(fileName) ?
                            dir.GetFiles("*" + fileName + "*") : dir.GetFiles();

                var fileList = CommonUtil.GetFilteredFilesByCount(files, nCFileSuffix, count);

                // Whatever the folder's own files leave of count is filled from its subfolders, so
                // files of a folder always come before files of its descendants.
                var countNew = count - fileList.Count;
                if (countNew > 0)
                {
                    var childDirs = dir.GetDirectories();
                    if (childDirs.Length > 0)
                    {
                        fileList.AddRange(CommonUtil.GetFileInfoContainChildren(childDirs, nCFileSuffix, countNew, fileName, isFolderAllFile));
                    }
                }

                fis.AddRange(fileList);
            }
            else if (lastFilePath.startsWith(dir.FullName))
            {
                var dirName = dir.FullName;

                // lastFilePath was normalised by GetLocalNCFileList to end with the separator, so
                // the directory name needs one too for the equality test below, e.g. "D:\NC\A"
                // becomes "D:\NC\A\".
                if (!dirName.EndsWith(Path.DirectorySeparatorChar))
                {
                    dirName += Path.DirectorySeparatorChar;
                }

                if (lastFilePath == dirName)
                {
                    isSkip = false;

                    //对当前文件夹的文件进行操作
                    var files = isFolderAllFile == false && !string.IsNullOrEmpty(fileName) ?
                                dir.GetFiles("*" + fileName + "*") : dir.GetFiles();

                    // Files up to and including the cursor file are skipped, e.g. names [O1, O2,
                    // O3] with cursor O2 leave [O3]. If the cursor file is no longer there,
                    // IndexOf gives -1 and the whole folder is read again.
                    var index = files.Select(a => a.Name).ToList().IndexOf(lastFileName);
                    if (index >= 0)
                    {
                        files = files.ToList().Skip(index + 1).ToArray();
                    }

                    var fileList = CommonUtil.GetFilteredFilesByCount(files, nCFileSuffix, count);

                    var countNew = count - fileList.Count;
                    if (countNew > 0)
                    {
                        var childDirs = dir.GetDirectories();
                        if (childDirs.Length > 0)
                        {
                            fileList.AddRange(CommonUtil.GetFileInfoContainChildren(childDirs, nCFileSuffix, countNew, fileName, isFolderAllFile));
                        }
                    }

                    // The result of the cursor directory replaces fis. This branch is reached only
                    // once per walk, because isSkip is now false.
                    fis = fileList.ToList();
                }
                else
                {
                    // The cursor is deeper, so each child is searched recursively with the same
                    // ref flag. After the child that held the cursor returns, the remaining
                    // children are collected normally.
                    var childDirs = dir.GetDirectories();
                    foreach (var childDir in childDirs)
                    {
                        var isChildFolderAllFile = isFolderAllFile;
                        // During a name search, a child folder whose own name contains fileName
                        // switches on isFolderAllFile for its subtree, so every NC file under a
                        // folder named "ABC_parts" matches the search "ABC". A flag already set by
                        // a parent stays set.
                        if (!isChildFolderAllFile && !string.IsNullOrEmpty(fileName))
                        {
                            isChildFolderAllFile = childDir.Name.IndexOf(fileName) >= 0;
                        }

                        var tmpFiles = GetChildrenFileByLastFilePathAndName(childDir,
                                                                            lastFilePath,
                                                                            lastFileName,
                                                                            nCFileSuffix,
                                                                            count, ref isSkip,
                                                                            fileName,
                                                                            isChildFolderAllFile);
                        if (tmpFiles.Count > 0)
                        {
                            fis.AddRange(tmpFiles);
                            // The page quota shrinks by what each child returned, so later
                            // siblings only fill the rest. The loop stops once the page is full.
                            count -= tmpFiles.Count;
                            if (count <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return fis;
        }

        /// <summary>
        /// Returns one page of local NC files (the LocalNCFile record) for the search text. An
        /// empty text browses the configured folder tree. Text ending in a separator lists that one
        /// folder without subfolders. Text containing ":" plus a separator is treated as an
        /// absolute file path or file-name prefix. Text with no separator searches names under the
        /// configured folder. Any other text, such as a relative path with separators, gives an
        /// empty page. Each mode honours the paging cursor in its own way.
        /// </summary>
        public async Task<LocalNCFile> GetLocalNCFileList(string searchtxt,
                                                               string lastFilePath = "",
                                                               string lastFileName = "",
                                                              int pageSize = 20)
        {
            var ncSetting = await _ncSettingService.GetLocalNCFilePathAndSuffix();

            // With ESOP switched off, the drawing suffix is cleared so that GetLocalNCFile
            // attaches no drawing files.
            if (ncSetting.IsOpenESOP == false)
            {
                ncSetting.NCDrawingFileSuffix = string.Empty;
            }

            var ncLocalPath = ncSetting.NCLocalPath;
            var ncFileSuffix = ncSetting.NCFileSuffix;
            var nCDrawingFileSuffix = ncSetting.NCDrawingFileSuffix;

            // Cursors produced by GetLocalNCFile already end with the separator; this also
            // normalises a cursor given without it, so the exact string comparisons below and in
            // the recursive walk can match.
            if (!string.IsNullOrEmpty(lastFilePath) && !lastFilePath.EndsWith(Path.DirectorySeparatorChar))
            {
                lastFilePath += Path.DirectorySeparatorChar;
            }

            // A null search text is treated the same as empty, and surrounding spaces are ignored.
            searchtxt = searchtxt?.Trim() ?? string.Empty;
            if (string.IsNullOrEmpty(searchtxt))
            {
                if (!Directory.Exists(ncLocalPath))
                {
                    // Empty page: no items, hasMore false and an empty cursor, so the client stops
                    // paging.
                    return new LocalNCFile(new List<LocalFileMode>(), false, string.Empty, string.Empty);
                }

                // isSkip starts true so that the recursive walk collects nothing until it reaches
                // the cursor directory.
                bool isSkip = true;
                var dir = new DirectoryInfo(ncLocalPath);
                List<FileInfo> fileList = new List<FileInfo>();
                if (!string.IsNullOrEmpty(lastFilePath))
                {
                    fileList = GetChildrenFileByLastFilePathAndName(dir,
                                                             lastFilePath,
                                                             lastFileName,
                                                             ncFileSuffix,
                                                             pageSize,
                                                             ref isSkip);
                }
                else
                {
                    // First page with no cursor: files in the root folder come first, then
                    // subfolders supply the remaining pageSize - found items.
                    fileList = CommonUtil.GetFilteredFilesByCount(dir.GetFiles(), ncFileSuffix, pageSize);

                    var countNew = pageSize - fileList.Count;
                    if (countNew > 0)
                    {
                        var childDirs = dir.GetDirectories();
                        if (childDirs.Length > 0)
                        {
                            fileList.AddRange(CommonUtil.GetFileInfoContainChildren(childDirs, ncFileSuffix, countNew));
                        }
                    }
                }


                return GetLocalNCFile(fileList, pageSize, nCDrawingFileSuffix);
            }

            // Folder mode lists only the files directly inside the folder. Because both values end
            // with the separator, the cursor applies only when lastFilePath is exactly this
            // folder, e.g. search "D:\NC\A\" with cursor "D:\NC\A\" and "O5.NC" continues after
            // O5.NC.
            if (searchtxt.EndsWith(Path.DirectorySeparatorChar))
            {
                //查询文件夹
                var tmpPath = searchtxt;
                if (!Directory.Exists(tmpPath))
                {
                    return new LocalNCFile(new List<LocalFileMode>(), false, string.Empty, string.Empty);
                }

                var files = new DirectoryInfo(tmpPath).GetFiles();

                if (!string.IsNullOrEmpty(lastFilePath) && lastFilePath == tmpPath)
                {
                    var index = files.Select(a => a.Name).ToList().IndexOf(lastFileName);
                    if (index >= 0)
                    {
                        files = files.ToList().Skip(index + 1).ToArray();
                    }
                }

                var fileList = CommonUtil.GetFilteredFilesByCount(files, ncFileSuffix, pageSize);

                return GetLocalNCFile(fileList, pageSize, nCDrawingFileSuffix);
            }

            // Absolute path mode, e.g. "D:\NC\O123". With no extension, the last segment is used
            // as a file-name prefix inside its folder; with an extension, exactly that file is
            // returned.
            if (searchtxt.Contains(":" + Path.DirectorySeparatorChar))
            {
                //查询该文件
                var tmpPath = searchtxt;
                var fileExtension = Path.GetExtension(tmpPath);
                if (string.IsNullOrEmpty(fileExtension))
                {
                    var fname = Path.GetFileName(tmpPath);
                    // fdir keeps its trailing separator, e.g. "D:\NC\O12" gives fname "O12" and
                    // fdir "D:\NC\", so it can be compared directly with a normalised cursor.
                    var fdir = tmpPath.Substring(0, tmpPath.LastIndexOf(fname));
                    if (!Directory.Exists(fdir))
                    {
                        return new LocalNCFile(new List<LocalFileMode>(), false, string.Empty, string.Empty);
                    }
                    //如果没有后缀需要查询该文件夹下所有开头匹配的文件
                    var fs = new DirectoryInfo(fdir).GetFiles(fname + "*");

                    if (!string.IsNullOrEmpty(lastFilePath) && lastFilePath == fdir)
                    {
                        var index = fs.Select(a => a.Name).ToList().IndexOf(lastFileName);
                        if (index >= 0)
                        {
                            fs = fs.ToList().Skip(index + 1).ToArray();
                        }
                    }

                    var fileList = CommonUtil.GetFilteredFilesByCount(fs, ncFileSuffix, pageSize);


                    return GetLocalNCFile(fileList, pageSize, nCDrawingFileSuffix);
                }
                else
                {
                    // NC suffixes are stored as entries such as "*.NC;*.TXT". The extension is
                    // prefixed with "*" and both sides are upper-cased, so "D:\NC\O1.nc" matches
                    // "*.NC". A file whose extension is not listed gives an empty page.
                    if (!ncFileSuffix.ToUpper().Split(";").Contains("*" + fileExtension.ToUpper()))
                    {
                        return new LocalNCFile(new List<LocalFileMode>(), false, string.Empty, string.Empty);
                    }

                    if (!System.IO.File.Exists(tmpPath))
                    {
                        return new LocalNCFile(new List<LocalFileMode>(), false, string.Empty, string.Empty);
                    }

                    var fis = new List<FileInfo>();
                    fis.Add(new FileInfo(tmpPath));
                    // Passing a page size of fis.Count + 1 (here 2) makes the single result count
                    // as a short page, so hasMore is false and no cursor is returned.
                    return GetLocalNCFile(fis, fis.Count + 1, nCDrawingFileSuffix);
                }
            }

            // Name search mode: the text is matched against file names under the configured folder
            // and, through the recursive helpers, against subfolder names.
            if (!searchtxt.Contains(Path.DirectorySeparatorChar))
            {
                //查询文件夹下的所有包含指定参数的文件
                var fileName = searchtxt;
                if (!Directory.Exists(ncLocalPath))
                {
                    return new LocalNCFile(new List<LocalFileMode>(), false, string.Empty, string.Empty);
                }

                bool isSkip = true;
                var dir = new DirectoryInfo(ncLocalPath);
                List<FileInfo> fileList = new List<FileInfo>();
                if (!string.IsNullOrEmpty(lastFilePath))
                {
                    fileList = GetChildrenFileByLastFilePathAndName(dir,
                                                             lastFilePath,
                                                             lastFileName,
                                                             ncFileSuffix,
                                                             pageSize,
                                                             ref isSkip,
                                                             fileName);
                }
                else
                {
                    // First page of a name search: root files whose names contain the text, then
                    // matches from subfolders up to the page size.
                    var files = dir.GetFiles("*" + fileName + "*");
                    fileList = CommonUtil.GetFilteredFilesByCount(files, ncFileSuffix, pageSize);

                    var countNew = pageSize - fileList.Count;
                    if (countNew > 0)
                    {
                        var childDirs = dir.GetDirectories();
                        if (childDirs.Length > 0)
                        {
                            fileList.AddRange(CommonUtil.GetFileInfoContainChildren(childDirs, ncFileSuffix, countNew, fileName));
                        }
                    }
                }


                return GetLocalNCFile(fileList, pageSize, nCDrawingFileSuffix);
            }

            // Reached for text that contains a separator but neither ends with one nor contains
            // ":" plus a separator, e.g. "NC\O1".
            return new LocalNCFile(new List<LocalFileMode>(), false, string.Empty, string.Empty);
        }


        /// <summary>
        /// 按文件夹分组返回文件
        /// </summary>
        private LocalNCFile GetLocalNCFile(List<FileInfo> fis, int pageSize, string nCDrawingFileSuffix)
        {
            // Maps each NC file's full path to the drawings found beside it, as (drawing full
            // path, icon type) pairs. A drawing is a file in the same folder with the same base
            // name and a drawing suffix, e.g. O100.NC gets O100.pdf when ".pdf" is configured.
            // Files that are themselves on the page are never taken as drawings.
            Dictionary<string, List<(string fullPath, string fileType)>> dirNameAndDrawings = new Dictionary<string, List<(string, string)>>();

            if (!string.IsNullOrEmpty(nCDrawingFileSuffix))
            {
                // Configured entries such as "*.pdf" become ".pdf"; entries without "*." are kept
                // as they are. The file's extension is lower-cased before comparison while these
                // entries are not, so only entries written in lower case match.
                var drawingSuffix = nCDrawingFileSuffix.Split(';').Select(a => (a.StartsWith("*.") ? a.Substring(1) : a)).ToArray();

                List<string> iconTypeList = new List<string>();
                // The icon types are the base names of the png files in wwwroot/image/fileType,
                // e.g. "pdf.png" gives "pdf". "temp" is the fallback name and is removed from the
                // list, so any drawing extension without its own png is shown with the temp icon.
                // When the folder is missing, every drawing gets "temp".
                string iconTypeDir = Path.Combine(_env.WebRootPath, "image", "fileType");
                string iconTypeTemp = "temp";
                var iconTypeDirInfo = new DirectoryInfo(iconTypeDir);
                if (iconTypeDirInfo.Exists)
                {
                    string iconTypeFileSuffix = ".png";
                    var iconTypeLength = iconTypeFileSuffix.Length;
                    iconTypeList = iconTypeDirInfo.GetFiles("*" + iconTypeFileSuffix).Select(a => a.Name.Substring(0, a.Name.Length - iconTypeLength)).ToList();
                    iconTypeList.Remove(iconTypeTemp);
                }


                // Groups the page's files by folder, so each folder is listed from disk once and
                // the page's own file names can be excluded from the drawing candidates.
                var dirNames = fis.GroupBy(a => a.DirectoryName ?? "").Select(a => (a.Key, a.Select(b => b.Name).ToList())).ToList();
                string lastPath = string.Empty;

                foreach (var dirName in dirNames)
                {
                    // Files with no directory name are grouped under "" and get no drawings.
                    if (dirName.Key != "")
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(dirName.Key);
                        var drawingList = dirInfo.GetFiles()
                                                 .Where(a => !dirName.Item2.Contains(a.Name))
                                                 .Select(a => (Path.GetFileNameWithoutExtension(a.Name), Path.GetExtension(a.Name)))
                                                 .ToList();

                        foreach (var fileName in dirName.Item2)
                        {
                            var tmpFileName = Path.GetFileNameWithoutExtension(fileName);

                            // The key is the NC file's full path and must equal fi.FullName in the
                            // loop below; lastPath only carries that key and does not affect the
                            // paging cursor.
                            lastPath = Path.Combine(dirName.Key, fileName);
                            foreach (var drawing in drawingList)
                            {
                                // Both the base name and the lower-cased extension must match,
                                // e.g. "O100" with ".PDF" becomes ".pdf" and is then looked up in
                                // the suffix list.
                                if (tmpFileName == drawing.Item1 && drawingSuffix.Contains(drawing.Item2.ToLower()))
                                {
                                    // The icon type is the extension without its dot, e.g. ".dwg"
                                    // gives "dwg", unless no icon exists for it.
                                    var drawingExtension = drawing.Item2.Substring(1).ToLower();
                                    if (!iconTypeList.Contains(drawingExtension))
                                    {
                                        drawingExtension = iconTypeTemp;
                                    }

                                    // One NC file can have several drawings, e.g. O100.pdf and
                                    // O100.dwg, so entries are appended to the existing list.
                                    if (dirNameAndDrawings.ContainsKey(lastPath))
                                    {
                                        dirNameAndDrawings[lastPath].Add((Path.Combine(dirName.Key, drawing.Item1 + drawing.Item2), drawingExtension));
                                    }
                                    else
                                    {
                                        dirNameAndDrawings.Add(lastPath, new List<(string fullPath, string fileType)>
                                        {
                                            (Path.Combine(dirName.Key, drawing.Item1 + drawing.Item2), drawingExtension)
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }



            List<LocalFileMode> resultList = new List<LocalFileMode>();
            // Items keep the order of fis, so the last item is the last file the walk collected
            // and is therefore a valid cursor.
            foreach (var fi in fis)
            {
                List<DrawingFile> drawingFiles = new List<DrawingFile>();
                if (dirNameAndDrawings.Keys.Contains(fi.FullName))
                {
                    drawingFiles = dirNameAndDrawings[fi.FullName].Select(a => new DrawingFile
                    {
                        FileFullPath = a.fullPath,
                        FileType = a.fileType
                    }).ToList();
                }

                resultList.Add(new LocalFileMode
                {
                    FileFullPath = fi.DirectoryName + Path.DirectorySeparatorChar, //结果页需要保证必须是以/结尾
                    FileName = fi.Name,
                    LastModifyTime = fi.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    DrawingFileList = drawingFiles
                });
            }

            var lastFilePath = string.Empty;
            var lastFileName = string.Empty;

            // A full page always reports hasMore. E.g. with pageSize 20, 20 results give hasMore
            // true and the last item as cursor, even when those were the final files; the next
            // call then returns an empty page with hasMore false. Nineteen results give hasMore
            // false and an empty cursor.
            var hasMore = true;
            if (resultList.Count < pageSize)
            {
                hasMore = false;
            }

            if (resultList.Count > 0)
            {
                if (hasMore)
                {
                    var last = resultList.Last();
                    lastFilePath = last.FileFullPath;
                    lastFileName = last.FileName;
                }
            }

            return new LocalNCFile(resultList, hasMore, lastFilePath, lastFileName);
        }

        /// <summary>
        /// Response shape for one page: the items, whether to ask again, and the cursor to send
        /// back as the lastFilePath and lastFileName arguments. The cursor folder ends with the
        /// separator.
        /// </summary>
        public record LocalNCFile(
            List<LocalFileMode> dataList,
            bool hasMore,
            string lastFilePath,
            string lastFileName);
        #endregion

        #region 机床

        #region 查看NC程序

        /// <summary>
        /// Loads a program's text into a partial view, either from the local folder (deviceId 0) or
        /// from a machine through its handler. filePath arrives URL-encoded and is decoded once
        /// here. On a machine, the device label shown is MachineNumber-DeviceName.
        /// </summary>
        public async Task<IActionResult> ShowNCPage(string filePath,int deviceId = 0)
        {
            //翻译机器里的NC程序
            string deviceInfo = string.Empty;
            string fileText = string.Empty;

            string decodedPath = HttpUtility.UrlDecode(filePath);

            if (deviceId == 0)
            {
                //从本地翻译(只读本机NC程序路径下的文件)
                CheckInLocalNCPath(decodedPath, await _ncSettingService.GetLocalNCFilePath());
                fileText = System.IO.File.ReadAllText(decodedPath);
            }
            else
            {
                //从机器翻译
                var deviceInfoModel = await _deviceService.GetDeviceInfoByIdAsync(deviceId);
                //翻译机器里面的某个文件
                deviceInfo = deviceInfoModel.MachineNumber + "-" + deviceInfoModel.DeviceName;

               // Starts as null so that, if GetHandler itself throws, the finally block finds
               // nothing to disconnect.
               IDNCHandler handler = null;
                try
                {
                    handler = HandlerUtil.GetHandler(deviceInfoModel.TransProtocal, deviceInfoModel.ControllerBrand);

                    // The handler needs the device's IP, port and controller type along with the
                    // decoded remote path.
                    fileText = await handler.ReadFileAsync(deviceInfoModel.IP, deviceInfoModel.Port, decodedPath, deviceInfoModel.ControllerType);
                }
                finally
                {
                    if (handler is IDisconnect)
                    {
                        ((IDisconnect)handler).Disconnect();
                    }
                }
            }

            ViewBag.FilePath = decodedPath;
            ViewBag.Device = deviceInfo;
            ViewBag.Text = fileText;

            return PartialView("_ShowNCPagePatial");
        }

        /// <summary>
        /// Streams a local file inline to the browser, e.g. a drawing opened from the file list,
        /// after the same path check as ShowNCPage.
        /// </summary>
        public async Task<IActionResult> ShowFileStream(string filePath)
        {
            string decodedPath = HttpUtility.UrlDecode(filePath);
            CheckInLocalNCPath(decodedPath, await _ncSettingService.GetLocalNCFilePath());

            // The content type comes from the file extension, e.g. ".pdf" gives application/pdf;
            // unknown extensions fall back to application/octet-stream.
            var provider = new Microsoft.AspNetCore.StaticFiles.FileExtensionContentTypeProvider();
            if (!provider.TryGetContentType(decodedPath, out string contentType))
            {
                contentType = "application/octet-stream"; // 默认内容类型
            }

            // The name is sent in the percent-encoded UTF-8 filename* form so that non-ASCII file
            // names survive in the header.
            Response.Headers["Content-Disposition"] = "inline; filename*=UTF-8''" + Uri.EscapeDataString(Path.GetFileName(decodedPath));
            // FileShare.ReadWrite lets the file be read while another process still holds it open
            // for writing. FileStreamResult disposes the stream after the response is written.
            return new FileStreamResult(new FileStream(decodedPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), contentType);

        }
        #endregion

        #region 上传和下载

        /// <summary>
        /// Uploads local files to every listed device in three phases. First it validates the files
        /// and builds one name-to-text map. Then, unless overwriting, it checks that no target
        /// already holds those names. Finally it uploads to each device and collects one result
        /// entry per reported outcome. Validation or conflict errors abort before anything is
        /// written, and their messages are joined with "&lt;br&gt;". Once uploading starts, a
        /// failing device only adds a failed entry.
        /// </summary>
        public async Task<OperateDataResult<List<OperateDataResult<string>>>> UpLoadFiles(List<int> devIdList,
                                                                                           List<string> filePathList,
                                                                                           bool isOverWrite, string upLoadPath,string controllerBrandForUpLoadPath)
        {
            OperateDataResult<List<OperateDataResult<string>>> op = new OperateDataResult<List<OperateDataResult<string>>>();

            IDNCHandler? handler = null;
            try
            {
                //根据devId获取数据库中的设备信息
                var devList = await _deviceService.GetDeviceInfoListByIdAsync(devIdList);
                if (devList == null || devList.Count == 0)
                {
                    op.Message = "没有找到要上传的机床设备!";
                    return op;
                }

                //1.确保上传的文件名不重复,2.NC文件和备份文件的文件名模式
                var fileNameAndText = new Dictionary<string, (string orginFileName, string text)>();
                List<string> errorMsgList = new List<string>();
                var ncLocalPath = await _ncSettingService.GetLocalNCFilePath();
                foreach (var filePath in filePathList)
                {
                    if (System.IO.File.Exists(filePath) == false)
                    {
                        errorMsgList.Add($"待上传的文件路径{filePath}不存在!");
                        continue;
                    }
                    // A file outside the local NC folder throws here; the outer catch turns that
                    // into a failed result for the whole request.
                    CheckInLocalNCPath(filePath, ncLocalPath);

                    var text = System.IO.File.ReadAllText(filePath);
                    var fileName = Path.GetFileName(filePath);//新的文件名

                    //根据程序取出文件名不检查文件名
                    string key = string.Empty;
                    // The program number is read from the start of the text after whitespace and
                    // '%' marks. The first five characters must be 'O' followed by digits only.
                    // E.g. "%\nO0123 (PART)" gives "O0123", parsed as 123 and keyed "O123.NC",
                    // with the leading zero dropped. "O12 X" fails to parse, so the file keeps its
                    // own name as key.
                    var programText = text.TrimStart().TrimStart('%').TrimStart();
                    var programName = programText.Substring(0, Math.Min(5, programText.Length));
                    if (programName.StartsWith('O') && int.TryParse(programName.Substring(1), out int programNumber))
                    {
                        key = "O" + programNumber + ".NC";
                    }

                    // Two files with the same program number collide even when their file names
                    // differ, e.g. O0123 in A.NC and O123 in B.NC both give "O123.NC".
                    if (fileNameAndText.ContainsKey(key))
                    {
                        errorMsgList.Add($"{fileNameAndText[key].orginFileName}和{fileName}的文件号重复,只能上传一个!");
                        continue;
                    }

                    // Catches a file name that was already used as a key, either by another file
                    // without a program number or as a derived key such as "O123.NC".
                    if (fileNameAndText.ContainsKey(fileName))
                    {
                        errorMsgList.Add($"{fileName}重复,只能上传一个!");
                        continue;
                    }

                    fileNameAndText.Add(key == string.Empty ? fileName : key, (fileName, text));
                }
                // Validation is all or nothing: any missing, duplicate or clashing file stops the
                // upload before any device is contacted.
                if (errorMsgList.Count > 0)
                {
                    op.Message = string.Join("<br>", errorMsgList);
                    return op;
                }


                #region 只去机床上读取要上传的文件名,不涉及到文件的读取

                // Without overwrite, every device's target folder is listed first, so a name clash
                // on any machine aborts the upload for all of them.
                if (isOverWrite == false)
                {
                    foreach (var dev in devList)
                    {
                        try
                        {
                            var currentFilePath = dev.FilePath;
                            // upLoadPath replaces the device's default FilePath only for devices
                            // whose brand equals controllerBrandForUpLoadPath; for FOCAS this
                            // applies only to the Func4 type. This mirrors the connect-device rule
                            // in UpLoadPage.
                            if (!string.IsNullOrEmpty(controllerBrandForUpLoadPath) && dev.ControllerBrand == controllerBrandForUpLoadPath)
                            {
                                if (controllerBrandForUpLoadPath == ((int)ControlInterfaceType.FOCAS).ToString())
                                {
                                    //fanus的代表驱动器
                                    if (FocasEnum.GetFuncType(dev.ControllerType) == FuncType.Func4)
                                    {
                                        currentFilePath = upLoadPath;
                                    }
                                }
                                else
                                {
                                    currentFilePath = upLoadPath;
                                }
                            }

                            handler = HandlerUtil.GetHandler(dev.TransProtocal, dev.ControllerBrand);

                            var fileNameList = await handler.GetFileNameListAsync(dev.IP, dev.Port, currentFilePath, dev.ControllerType);

                            // FOCAS listings and keys are both passed through CommonUtil's name
                            // helpers before comparison, so a clash there is reported as an
                            // existing program number. Other brands compare the exact key against
                            // the names returned.
                            if (dev.ControllerBrand == ((int)ControlInterfaceType.FOCAS).ToString())
                            {
                                var fileNameAndPath = CommonUtil.GetFileNameList(fileNameList);

                                foreach (var fileName in fileNameAndText.Keys)
                                {
                                    var tmpName = CommonUtil.GetFileName(fileName);
                                    if (fileNameAndPath.ContainsKey(tmpName))
                                    {
                                        errorMsgList.Add($"文件({fileNameAndText[fileName].orginFileName})的文件号在设备({dev.MachineNumber}-{dev.DeviceName})上已经存在!");
                                    }
                                }
                            }
                            else
                            {
                                foreach (var fileName in fileNameAndText.Keys)
                                {
                                    if (fileNameList.Contains(fileName))
                                    {
                                        errorMsgList.Add($"文件({fileNameAndText[fileName].orginFileName})在设备({dev.MachineNumber}-{dev.DeviceName})上已经存在!");
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A device that cannot be listed records an error and the loop
                            // continues, so every device is checked before the single abort below.
                            errorMsgList.Add($"读取设备({dev.MachineNumber}-{dev.DeviceName})文件出错:{e.Message}!");
                        }
                        finally
                        {
                            if (handler is IDisconnect)
                            {
                                ((IDisconnect)handler).Disconnect();
                            }
                        }
                        // Cleared after the finally has run, so that if GetHandler throws for the
                        // next device, that iteration's finally does not disconnect the previous
                        // handler a second time.
                        handler = null;
                    }
                }

                if (errorMsgList.Count > 0)
                {
                    op.Message = string.Join("<br>", errorMsgList);
                    return op;
                }

                #endregion

                var odr = new List<OperateDataResult<string>>();
                foreach (var dev in devList)
                {
                    try
                    {
                        var currentFilePath = dev.FilePath;
                        if (!string.IsNullOrEmpty(controllerBrandForUpLoadPath) && dev.ControllerBrand == controllerBrandForUpLoadPath)
                        {
                            if (controllerBrandForUpLoadPath == ((int)ControlInterfaceType.FOCAS).ToString())
                            {
                                //fanus的代表驱动器
                                if (FocasEnum.GetFuncType(dev.ControllerType) == FuncType.Func4)
                                {
                                    currentFilePath = upLoadPath;
                                }
                            }
                            else
                            {
                                currentFilePath = upLoadPath;
                            }
                        }

                        handler = HandlerUtil.GetHandler(dev.TransProtocal, dev.ControllerBrand);

                        // The handler receives the whole map at once and reports one result per
                        // outcome, each with state, message and an optional file name.
                        var uploadResultList = await handler.UpLoadFileMoreNewAsync(dev.IP, dev.Port, currentFilePath, fileNameAndText, isOverWrite, dev.ControllerType);

                        foreach (var uploadResult in uploadResultList)
                        {
                            // Labels read MachineNumber-DeviceName, followed by "-" and the file
                            // name when the handler reports one, e.g. "M01-Lathe-O123.NC".
                            var funcTypeTip = uploadResult.fileName == "" ? "" : "-" + uploadResult.fileName;
                            odr.Add(new OperateDataResult<string>(uploadResult.state, uploadResult.msg, dev.MachineNumber + "-" + dev.DeviceName + funcTypeTip));
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "上传出错:" + e.Message + "!");
                        odr.Add(new OperateDataResult<string>(false, "上传出错:" + e.Message + "!", dev.MachineNumber + "-" + dev.DeviceName));
                    }
                    finally
                    {
                        if (handler is IDisconnect)
                        {
                            ((IDisconnect)handler).Disconnect();
                        }
                    }
                    handler = null;
                }

                // IsSuccess means the upload phase ran; each entry in Data carries its own success
                // flag.
                op.IsSuccess = true;
                op.Data = odr;
                return op;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "上传出错:" + e.Message + "!");
                op.Message = "上传出错:" + e.Message + "!";
                return op;
            }
        }

        /// <summary>
        /// Builds a folder-only tree of a machine for choosing a target path, expanded along the
        /// device's default FilePath when one is set. FOCAS builds roots only for the Func4 type,
        /// from the drives the handler reads. OPENNCPLAYER and SNTCNC use the default path as root
        /// with one level of folders. HEIDENHAIN uses a fixed TNC root. Every other brand, and
        /// FOCAS of other types, returns an empty tree marked successful.
        /// </summary>
        public async Task<OperateDataResult<List<ZTreeNode>>> GetNCPathList(DeviceInfo device)
        {
            OperateDataResult<List<ZTreeNode>> result = new OperateDataResult<List<ZTreeNode>>();

            IDNCHandler handler = null;

            FileNodeData currentNodeData;
            try
            {
                List<FileNodeData> rootNodeDataList = new List<FileNodeData>();

                // FilePath is stored URL-encoded and is decoded before use; an unset path becomes
                // "" and no expansion takes place.
                string currentFilePath = !string.IsNullOrEmpty(device.FilePath) ? System.Web.HttpUtility.UrlDecode(device.FilePath) : "";

                handler = HandlerUtil.GetHandler(device.TransProtocal, device.ControllerBrand);
                //choose drive

                if (device.ControllerBrand == ((int)ControlInterfaceType.FOCAS).ToString())
                {

                    //fanus的代表驱动器
                    if (FocasEnum.GetFuncType(device.ControllerType) == FuncType.Func4)
                    {
                        // Drive roots are written as "//" + drive + "/", e.g. a drive D0 gives
                        // "//D0/", the prefix form that GetPathAsync compares against. With no
                        // drives the action fails with a message instead of returning an empty
                        // tree.
                        var driveArr = await Task.Run(() => handler.ReadDrive(device.IP, device.Port));
                        if (driveArr.Count == 0)
                        {
                            //"list root drive failed"
                            result.Message = "没有读到Drive";
                            return result;
                        }
                        else if (driveArr.Count == 1)
                        {
                            rootNodeDataList.Add(
                                new FileNodeData(String.Concat("//", driveArr[0], "/"), driveArr[0], null, true));
                        }
                        else
                        {
                            rootNodeDataList = driveArr.Select(root => new FileNodeData(String.Concat("//", root, "/"), root, null, true)).ToList();
                        }

                        if (!string.IsNullOrEmpty(currentFilePath))
                        {
                            await GetPathAsync(rootNodeDataList, currentFilePath, handler, device.IP, device.Port);
                        }
                    }
                }
                else if (device.ControllerBrand == ((int)ControlInterfaceType.OPENNCPLAYER).ToString() ||
                         device.ControllerBrand == ((int)ControlInterfaceType.SNTCNC).ToString())
                {
                    //Drive与文件在同一层次

                    rootNodeDataList.Add(new FileNodeData(currentFilePath,
                        currentFilePath, null, true));
                    currentNodeData = rootNodeDataList[0];
                    // Task.Run on an async lambda unwraps to the handler's own list. Only folders
                    // are kept, since this tree is for choosing a path.
                    currentNodeData.Children = (await Task.Run(() =>
                        handler.GetFileListAsync(device.IP, 
                        device.Port, rootNodeDataList[0]))).Where(a => a.IsDirectory == true).ToList();
                }
                else if (device.ControllerBrand == ((int)ControlInterfaceType.HEIDENHAIN).ToString())
                {
                    //海德汉TNC 写死 os版本变更后这里也需要同步调整
                    var root = "TNC";
                    // The root path is "TNC:\" with the display name "TNC".
                    rootNodeDataList.Add(new FileNodeData(root + ":\\", root, null, true));

                    if (!string.IsNullOrEmpty(currentFilePath))
                    {
                        await GetPathAsync(rootNodeDataList, currentFilePath, handler, device.IP, device.Port);
                    }
                }

                // The roots are flattened into nodes with an empty parent path, each child
                // pointing to its parent's path.
                result.Data = GetZTreeNodeList(rootNodeDataList, "");
                result.IsSuccess = true;
            }
            catch (Exception e)
            {
                result.Message = "读取文件目录失败!" + e.Message;
            }
            finally
            {
                if (handler is IDisconnect)
                {
                    ((IDisconnect)handler).Disconnect();
                }
            }

            return result;
        }

        /// <summary>
        /// Expands every node whose FilePath is a prefix of the target path with its subfolders,
        /// then recurses into those. E.g. target "//D0/A/B/" expands "//D0/", then "//D0/A/", then
        /// "//D0/A/B/". The ?. skips nodes whose Children is null. One handler connection serves
        /// the whole recursion.
        /// </summary>
        private async Task GetPathAsync(List<FileNodeData> currentNodeDataList, string currentFilePath, IDNCHandler handler, string ip, string port)
        {
            List<FileNodeData> fileNodeDataList;
            foreach (var currentNodeData in currentNodeDataList)
            {
                if (currentFilePath.StartsWith(currentNodeData.FilePath))
                {
                    //有可能是要寻找的根目录，也有可能在该根目录下
                    fileNodeDataList = (await handler.GetFileListAsync(ip, port, currentNodeData)).Where(a => a.IsDirectory == true).ToList();
                    currentNodeData.Children?.AddRange(fileNodeDataList);
                    await GetPathAsync(fileNodeDataList, currentFilePath, handler, ip, port);
                }

            }
        }

        /// <summary>
        /// Lazily loads one level of subfolders under parentFilePath. The parent is passed to the
        /// handler as a directory node without a display name, and the new nodes point back to it
        /// by path.
        /// </summary>
        public async Task<OperateDataResult<List<ZTreeNode>>> GetNCPathListByParent(DeviceInfo device, string parentFilePath)
        {
            OperateDataResult<List<ZTreeNode>> result = new OperateDataResult<List<ZTreeNode>>();

            IDNCHandler handler = null;
            try
            {
                List<FileNodeData> fileNodeDataList;
                handler = HandlerUtil.GetHandler(device.TransProtocal, device.ControllerBrand);

                FileNodeData currentNodeData = new FileNodeData(parentFilePath, "", null, true);
                var nodeDataList = await handler.GetFileListAsync(device.IP, device.Port, currentNodeData, device.ControllerType);
                fileNodeDataList = nodeDataList.Where(a => a.IsDirectory == true).ToList();

                result.Data = GetZTreeNodeList(fileNodeDataList, parentFilePath);
                result.IsSuccess = true;
            }
            catch (Exception e)
            {
                result.Message = "读取文件目录失败!" + e.Message;
            }
            finally
            {
                if (handler is IDisconnect)
                {
                    ((IDisconnect)handler).Disconnect();
                }
            }

            return result;
        }

        /// <summary>
        /// Works like GetPathAsync but keeps files as well as folders in each expanded level. Only
        /// folders of the next level are considered for further expansion.
        /// </summary>
        private async Task GetFileAsync(List<FileNodeData> currentNodeDataList, string currentFilePath, IDNCHandler handler, string ip, string port)
        {
            var filteredNodeDataList = currentNodeDataList.Where(a => a.IsDirectory == true).ToList();

            foreach (var currentNodeData in filteredNodeDataList)
            {
                if (currentFilePath.StartsWith(currentNodeData.FilePath))
                {
                    //有可能是要寻找的根目录，也有可能在该根目录下
                    List<FileNodeData> fileNodeDataList;
                    fileNodeDataList = await handler.GetFileListAsync(ip, port, currentNodeData);
                    currentNodeData.Children?.AddRange(fileNodeDataList);
                    await GetFileAsync(fileNodeDataList, currentFilePath, handler, ip, port);
                }

            }
        }

        /// <summary>
        /// Flattens the node tree depth first: each node is followed by its descendants. Files get
        /// their last-modified value appended to the display name, e.g. "O100.NC (…)", while
        /// folders show only their name. Nodes with children are marked open so the expanded path
        /// is visible.
        /// </summary>
        private List<ZTreeNode> GetZTreeNodeList(List<FileNodeData> fileNodeDataList, string parentPath)
        {
            List<ZTreeNode> zTreeNodes = new List<ZTreeNode>();

            foreach (var fileNodeData in fileNodeDataList)
            {
                ZTreeNode zTreeNode = new ZTreeNode(fileNodeData.FileName + (fileNodeData.IsDirectory ? "" : " (" + fileNodeData.LastModified + ")"), fileNodeData.FilePath, parentPath, fileNodeData.IsDirectory, false);

                zTreeNodes.add(zTreeNode);

                if (fileNodeData.Children != null && fileNodeData.Children.Count() > 0)
                {
                    zTreeNode.open = true;
                    zTreeNodes.AddRange(GetZTreeNodeList(fileNodeData.Children, fileNodeData.FilePath));
                }
            }

            return zTreeNodes;
        }

        /// <summary>
        /// Builds a file tree of a machine, folders and files, for the download page. FOCAS Func3
        /// expands from the default path; other FOCAS types start from the drives. MITSUBISHI needs
        /// a default path and lists one level. OPCUA lists one level under an unnamed root.
        /// OPENNCPLAYER and SNTCNC list one level under the default path, and HEIDENHAIN expands
        /// from the fixed TNC root. Any other brand returns an empty tree marked successful.
        /// </summary>
        public async Task<OperateDataResult<List<ZTreeNode>>> GetNCFileList(DeviceInfo device)
        {
            OperateDataResult<List<ZTreeNode>> result = new OperateDataResult<List<ZTreeNode>>();

            IDNCHandler handler = null;
            try
            {
                List<FileNodeData> rootNodeDataList = new List<FileNodeData>();

                //当前文件目录可以为""
                string currentFilePath = !string.IsNullOrEmpty(device.FilePath) ? System.Web.HttpUtility.UrlDecode(device.FilePath) : "";

                handler = HandlerUtil.GetHandler(device.TransProtocal, device.ControllerBrand);
                //choose drive

                if (device.ControllerBrand == ((int)ControlInterfaceType.FOCAS).ToString())
                {
                    //fanus的代表驱动器
                    if (FocasEnum.GetFuncType(device.ControllerType) == FuncType.Func3)
                    {
                        // For Func3 the default path itself is the root. With an empty path, "" is
                        // a prefix of "", so GetFileAsync still lists the root.
                        rootNodeDataList.Add(new FileNodeData(currentFilePath, currentFilePath, null, true));
                        await Task.Run(() => GetFileAsync(rootNodeDataList, currentFilePath, handler, device.IP, device.Port));
                    }
                    else
                    {
                        var driveArr = await Task.Run(() => handler.ReadDrive(device.IP, device.Port));
                        if (driveArr.Count == 0)
                        {
                            //"list root drive failed"
                            result.Message = "没有读到Drive";
                            return result;
                        }
                        else if (driveArr.Count == 1)
                        {
                            rootNodeDataList.Add(new FileNodeData(@"//" + driveArr[0] + "/", driveArr[0], null,
                                true));
                        }
                        else
                        {
                            rootNodeDataList = driveArr.Select(root => new FileNodeData(@"//" + root + "/", root, null, true)).ToList();
                        }

                        if (!string.IsNullOrEmpty(currentFilePath))
                        {
                            await GetFileAsync(rootNodeDataList, currentFilePath, handler, device.IP, device.Port);
                        }
                    }
                }
                else if (device.ControllerBrand == ((int)ControlInterfaceType.MITSUBISHI).ToString())
                {
                    // Fails with a message rather than listing from an empty root.
                    if (string.IsNullOrEmpty(device.FilePath))
                    {
                        result.Message = "请设置三菱的控制器的默认文件路径!";
                        return result;
                    }

                    rootNodeDataList.Add(new FileNodeData(currentFilePath, currentFilePath, null, true));

                    var fileRootCurrentNode = rootNodeDataList[0];

                    var nodeDataList = await Task.Run(() =>
                        handler.GetFileListAsync(device.IP, device.Port, rootNodeDataList[0], device.ControllerType));

                    fileRootCurrentNode.Children = nodeDataList;
                }
                else if (device.ControllerBrand == ((int)ControlInterfaceType.OPCUA).ToString())
                {
                    // OPCUA has no path: the root has an empty path, the display name "文件", and an
                    // empty controller type.
                    rootNodeDataList.Add(new FileNodeData("", "文件", null, true));

                    var fileRootCurrentNode = rootNodeDataList[0];

                    var nodeDataList = await Task.Run(() =>
                        handler.GetFileListAsync(device.IP, device.Port, rootNodeDataList[0], ""));

                    fileRootCurrentNode.Children = nodeDataList;
                }
                else if (device.ControllerBrand == ((int)ControlInterfaceType.OPENNCPLAYER).ToString() ||
                         device.ControllerBrand == ((int)ControlInterfaceType.SNTCNC).ToString())
                {
                    rootNodeDataList.Add(new FileNodeData(currentFilePath, currentFilePath, null, true));

                    var fileRootCurrentNode = rootNodeDataList[0];

                    var nodeDataList = await Task.Run(() =>
                        handler.GetFileListAsync(device.IP, device.Port, rootNodeDataList[0]));

                    fileRootCurrentNode.Children = nodeDataList;
                }
                else if (device.ControllerBrand == ((int)ControlInterfaceType.HEIDENHAIN).ToString())
                {
                    //海德汉TNC 写死 os版本变更后这里也需要同步调整
                    var root = "TNC";
                    // Same fixed TNC root as in GetNCPathList; files are included here.
                    rootNodeDataList.Add(new FileNodeData(root + ":\\", root, null, true));

                    if (!string.IsNullOrEmpty(currentFilePath))
                    {
                        await GetFileAsync(rootNodeDataList, currentFilePath, handler, device.IP, device.Port);
                    }
                }
                result.Data = GetZTreeNodeList(rootNodeDataList, "");
                result.IsSuccess = true;
            }
            catch (Exception e)
            {
                result.Message = "读取文件目录失败!" + e.Message;
            }
            finally
            {
                if (handler is IDisconnect)
                {
                    ((IDisconnect)handler).Disconnect();
                }
            }

            return result;
        }

        /// <summary>
        /// Lazily loads one level of files and folders under parentFilePath, with each node
        /// pointing back to the parent by path.
        /// </summary>
        public async Task<OperateDataResult<List<ZTreeNode>>> GetNCFileListByParent(DeviceInfo device, string parentFilePath)
        {
            OperateDataResult<List<ZTreeNode>> result = new OperateDataResult<List<ZTreeNode>>();

            IDNCHandler handler = null;
            try
            {
                handler = HandlerUtil.GetHandler(device.TransProtocal, device.ControllerBrand);

                FileNodeData currentNodeData = new FileNodeData(parentFilePath, "", null, true);
                var nodeDataList = await handler.GetFileListAsync(device.IP, device.Port, currentNodeData, device.ControllerType);

                result.Data = GetZTreeNodeList(nodeDataList, parentFilePath);
                result.IsSuccess = true;
            }
            catch (Exception e)
            {
                result.Message = "读取文件目录失败!" + e.Message;
            }
            finally
            {
                if (handler is IDisconnect)
                {
                    ((IDisconnect)handler).Disconnect();
                }
            }

            return result;
        }

        /// <summary>
        /// Copies machine files into the local NC folder, one result per requested path. The folder
        /// must be configured and exist before the device is looked up. A single handler connection
        /// is reused for every file and disconnected at the end. A failing file only marks its own
        /// result, and IsSuccess then means the batch ran.
        /// </summary>
        public async Task<OperateDataResult<List<OperateResult>>> DownLoadFiles(int devId, List<string> filePathList, bool isOverWrite)
        {
            OperateDataResult<List<OperateResult>> op = new OperateDataResult<List<OperateResult>>();

            IDNCHandler? handler = null;
            try
            {
                //读取应用程序设置的NC程序存放路径
                var ncLocalPath = await _ncSettingService.GetLocalNCFilePath();
                if (string.IsNullOrEmpty(ncLocalPath))
                {
                    op.Message = "请设置本机NC程序路径!";
                    return op;
                }
                // The folder is given a trailing separator because local file paths are built by
                // plain string concatenation below.
                if (!ncLocalPath.EndsWith(Path.DirectorySeparatorChar))
                {
                    ncLocalPath += Path.DirectorySeparatorChar;
                }
                if (!Directory.Exists(ncLocalPath))
                {
                    op.Message = "本机NC程序路径(" + ncLocalPath + ")不存在!";
                    return op;
                }

                //根据devId获取数据库中的设备信息
                var devList = await _deviceService.GetDeviceInfoListByIdAsync(new List<int> { devId });
                if (devList == null || devList.Count == 0)
                {
                    op.Message = "没有找到要下载的机床设备!";
                    return op;
                }

                var device = devList.First();

                handler = HandlerUtil.GetHandler(device.TransProtocal, device.ControllerBrand);

                //获取要下载的文件名
                List<OperateResult> orList = new List<OperateResult>();
                List<string> downLoadFileNameList = new List<string>();
                foreach (var filePath in filePathList)
                {
                    OperateResult or = new OperateResult();
                    try
                    {
                        // The local name is the last segment of the remote path, chosen by brand,
                        // e.g. "//D0/PRG/O100" gives "O100". An empty result means the path has no
                        // recognised separator.
                        var fileName = GetFileNameByFilePath(filePath, device.ControllerBrand);
                        if (string.IsNullOrEmpty(fileName))
                        {
                            throw new Exception("无法识别文件名.");
                        }
                        // A name already used in this batch is replaced by the whole remote path
                        // with both separator kinds turned into '_', e.g. a second "//D0/B/O1"
                        // becomes "__D0_B_O1".
                        if (downLoadFileNameList.Contains(fileName))
                        {
                            fileName = filePath.replace("/", "_").replace("\\", "_");
                        }

                        // Names without an extension get ".NC", e.g. "O100" becomes "O100.NC".
                        if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
                        {
                            fileName += ".NC";
                        }
                        var fileFullPath = ncLocalPath + fileName;
                        // Without overwrite, an existing local file is kept and the new copy gets
                        // a second-resolution timestamp, e.g. "O100-yyMMddHHmmss.NC".
                        if (System.IO.File.Exists(fileFullPath) && isOverWrite == false)
                        {
                            fileName = Path.GetFileNameWithoutExtension(fileName) + "-" + DateTime.Now.ToString("yyMMddHHmmss") + Path.GetExtension(fileName);
                            fileFullPath = ncLocalPath + fileName;
                        }
                        // The name comes from the remote path, so this check throws for any name
                        // that resolves outside the local folder, and that file's result is marked
                        // as failed.
                        CheckInLocalNCPath(fileFullPath, ncLocalPath);
                        downLoadFileNameList.Add(fileName);

                        // The remote read happens after the name is reserved, so a failed read
                        // still leaves the name in the batch list.
                        string text = await handler.ReadFileAsync(device.IP, device.Port, filePath, device.ControllerType);
                        // StreamWriter creates or truncates the file and writes UTF-8, which is
                        // what makes overwrite mode replace the old content.
                        using (StreamWriter sw = new StreamWriter(fileFullPath))
                        {
                            sw.Write(text);
                        }
                        or.Message = "文件(" + filePath + ")下载成功.";
                        or.IsSuccess = true;
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "文件(" + filePath + ")下载失败:" + e.Message);
                        or.Message = "文件(" + filePath + ")下载失败:<br>" + e.Message;
                    }
                    // Every requested path gets an entry, successful or not, in request order.
                    orList.Add(or);
                }


                op.Data = orList;
                op.IsSuccess = true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "文件下载失败:" + e.Message);
                op.Message = "文件下载失败:" + e.Message;
            }
            finally
            {
                if (handler is IDisconnect)
                {
                    ((IDisconnect)handler).Disconnect();
                }
            }


            return op;
        }

        /// <summary>
        /// 本机文件只能在本机NC程序路径下
        /// </summary>
        private static void CheckInLocalNCPath(string filePath, string ncLocalPath)
        {
            // Both paths are resolved with Path.GetFullPath, and the root is given exactly one
            // trailing separator. That way "D:\NC" does not admit "D:\NC2\x", and "D:\NC\..\x",
            // which resolves to "D:\x", is rejected. Comparison ignores case on Windows only. An
            // empty configured folder rejects every path. The thrown exception carries the
            // offending path and is handled by each caller's catch.
            var root = string.IsNullOrEmpty(ncLocalPath) ? null : Path.GetFullPath(ncLocalPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (root == null || !Path.GetFullPath(filePath).StartsWith(root, OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
            {
                throw new Exception("文件(" + filePath + ")不在本机NC程序路径下!");
            }
        }

        /// <summary>
        /// Extracts the last path segment using the separator each controller family uses: '/' for
        /// FOCAS, '\' for MITSUBISHI, and either for the rest, with '/' tried first. OPCUA paths
        /// are used whole. A path with no matching separator returns "", e.g. "O100" for FOCAS, and
        /// DownLoadFiles treats that as unrecognised.
        /// </summary>
        private string GetFileNameByFilePath(string filePath, string controllerBrand)
        {
            string rfileName = string.Empty;
            int pos = 0;
            if (controllerBrand == ((int)ControlInterfaceType.FOCAS).ToString())
            {
                //带后缀
                pos = filePath.LastIndexOf("/");
                if (pos >= 0)
                {
                    rfileName = filePath.Substring(pos + 1);
                }

            }
            else if (controllerBrand == ((int)ControlInterfaceType.MITSUBISHI).ToString())
            {
                pos = filePath.LastIndexOf(@"\");
                if (pos >= 0)
                {
                    rfileName = filePath.Substring(pos + 1);
                }
            }
            else if (controllerBrand == ((int)ControlInterfaceType.OPCUA).ToString())
            {
                rfileName = filePath;
            }
            else
            {
                pos = filePath.LastIndexOf("/");
                if (pos >= 0)
                {
                    rfileName = filePath.Substring(pos + 1);
                }
                else
                {
                    pos = filePath.LastIndexOf(@"\");
                    if (pos >= 0)
                    {
                        rfileName = filePath.Substring(pos + 1);
                    }
                }
            }
            return rfileName;
        }



        #endregion

        #endregion
    }
}
