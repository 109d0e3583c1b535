/*
 * Runs one window that lists NC program files on a machine controller beside the local disk, lets
 * the user edit a program, and copies programs between the two. The constructor picks a handler
 * from the transfer protocol and the controller brand, and every remote call goes through that
 * handler. Device must be set before any remote loader or file button runs, because they all read
 * _device. ReadLocalFileAsyc loads _ncSetting and builds the local tree, and ReadFileAsyc builds
 * the remote tree and sets _isConnected. Local nodes hold path strings in their Tags, and remote
 * nodes hold FileNodeData. _skipExpandCount stops programmatic expands from starting lazy reloads.
 * The selected local file also yields a QR image that can be previewed, saved or printed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using App;
using Commons;
using Commons.Utils;
using Sunny.UI;
using EVVEZO.Common;
using EVVEZO_Interface.NC;
using BriveVel.Commons;
using BriveVel.Entities;

namespace TelraRen.Pages.DeviceList
{
    /// <summary>
    /// Sunny.UI edit form. InitializeComponent hides its inherited bottom panel and its OK and
    /// Cancel buttons, so all work runs through the page's own buttons and tree events.
    /// </summary>
    public class NCFilePage : UIEditForm
    {
        /// <summary>
        /// Read once for each local load through GetFirstAsync. Only the first setting record is
        /// used, and it supplies the local path, suffix filter, duplicate-name rule, QR folder and
        /// printer.
        /// </summary>
        private readonly INCSettingService _ncSettingService;

        /// <summary>
        /// Does every remote operation: drive lookup, listing, reading, deleting and uploading. It
        /// is chosen once in the constructor and never replaced, so a different protocol or brand
        /// needs a new page.
        /// </summary>
        private readonly IDNCHandler _handler;

        private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Copied from _device.FilePath at the start of each remote load. LoadTreeFile uses it as
        /// the prefix that decides which folders to preload, and the uploads pass it as the folder
        /// checked for duplicate names.
        /// </summary>
        private string _remoteRootPath;

        /// <summary>
        /// Drive names reported by the handler when the ControllerBrandEnum.发那科 branch is not
        /// Func3. Each entry becomes one top-level remote node.
        /// </summary>
        private List<string> _driveList;

        /// <summary>
        /// 是否连接服务器
        /// </summary>
        private bool _isConnected;

        /// <summary>
        /// 树节点事件控制参数
        /// </summary>
        private int _skipExpandCount;

        /// <summary>
        /// Top-level remote entries, with any preloaded subtree reachable through Children.
        /// LoadTreeView builds the TreeView from it, and SelectNCPath receives it during an upload.
        /// It is replaced at the start of every remote load.
        /// </summary>
        private List<FileNodeData> _fileNodes;

        /// <summary>
        /// Name of the program in the editor. It is empty until a read succeeds, which blocks the
        /// local save. Uploads may replace it with a name built from the program's O number, and
        /// the local save replaces it with whatever path the save dialog returns.
        /// </summary>
        private string _fileName = string.Empty;

        /// <summary>
        /// NC设置信息
        /// </summary>
        private NCSetting _ncSetting;

        /// <summary>
        /// NC本地路径
        /// </summary>
        private string _ncLocalPath;

        /// <summary>
        /// Platform directory separator as a string. Local folder Tags end with it, and the
        /// EndsWith tests below use it to tell folders from files.
        /// </summary>
        private string _separator = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// A single PrintDocument serves every print. Its PrintPage handler is attached once in the
        /// constructor and draws whatever QR image is showing when printing runs.
        /// </summary>
        private PrintDocument _printDocument = new PrintDocument();

        /// <summary>
        /// Set by LoadTreeView and LoadFileTree to the last folder they expand. It becomes the
        /// selected remote node once the tree is added.
        /// </summary>
        private TreeNode _selectedRemoteNode;

        /// <summary>
        /// After LoadLocalFileTree this is the deepest folder on the way to the NC local path. It
        /// is the root when no drive matches that path.
        /// </summary>
        private TreeNode _selectedLocalNode;

        /// <summary>
        /// Starts false, so the connect button does nothing until the first remote load ends with a
        /// success or an error status.
        /// </summary>
        private bool _canRefresh;

        /// <summary>
        /// transProtocal and controllerBrand only choose the handler. The branches in the rest of
        /// the page read ControllerBrand from Device.
        /// </summary>
        public NCFilePage(INCSettingService nCSettingService, string transProtocal, string controllerBrand)
        {
            // Must run first, because the lines below clear labels that it creates.
            InitializeComponent();
            _ncSettingService = nCSettingService;
            _handler = HandlerUtil.GetHandler(transProtocal, controllerBrand);
            // InitializeComponent sets each of these labels' Text to the same string as its Name,
            // so they are blanked here until a node is selected.
            lb_NCFileNextPath.Text = lb_LPath.Text = string.Empty;
            lb_NCFileNextName.Text = lb_LFileName.Text = string.Empty;
            lb_NCFileNextType.Text = lb_LSize.Text = string.Empty;
            lb_NCFileNextNote.Text = string.Empty;
            lb_NCFileModifyTime.Text = lb_LModifyTime.Text = string.Empty;
            lb_FPath.Text = string.Empty;
            // Attached once here. btn_PrintingResult_Click reuses _printDocument for every print.
            _printDocument.PrintPage += Doc_PrintPage;
        }

        /// <summary>
        /// 设备信息
        /// </summary>
        private DeviceInfo _device;

        /// <summary>
        /// Setting Device also fills the device labels. The setter reads value.IP and the other
        /// fields directly, so a null value throws.
        /// </summary>
        public DeviceInfo Device
        {
            get => _device;

            // When a controller series is not set, brands "3" to "6" show a default series name.
            // Brands "1" and "2" show ControllerType as it is, even when it is empty.
            set
            {
                _device = value;
                lb_IP.Text = value.IP;
                lb_Port.Text = value.Port;
                // The name label joins MachineNumber and DeviceName with a full-width colon. The
                // type label below joins Brand and DeviceMode the same way.
                lb_DeviceName.Text = value.MachineNumber + "：" + value.DeviceName;
                var deviceType = value.Brand + "：" + value.DeviceMode;
                // Brands are compared as strings: the enum member is cast to int and turned into
                // text. ControllerBrand must therefore hold the number, not the enum name.
                if (value.ControllerBrand == ((int)ControllerBrandEnum.发那科).ToString())
                {
                    deviceType += "  控制系列：" + value.ControllerType;
                }
                else if (value.ControllerBrand == ((int)ControllerBrandEnum.三菱).ToString())
                {
                    deviceType += "  控制系列：" + value.ControllerType;
                }
                else if (value.ControllerBrand == ((int)ControllerBrandEnum.凯恩帝).ToString())
                {
                    if (string.IsNullOrEmpty(value.ControllerType))
                    {
                        deviceType += "  控制系列：840D";
                    }
                    else
                    {
                        deviceType += "  控制系列：" + value.ControllerType;
                    }
                }
                else if (value.ControllerBrand == ((int)ControllerBrandEnum.马扎克).ToString())
                {
                    if (string.IsNullOrEmpty(value.ControllerType))
                    {
                        deviceType += "  控制系列：FANUC_KJ";
                    }
                    else
                    {
                        deviceType += "  控制系列：" + value.ControllerType;
                    }
                }
                else if (value.ControllerBrand == ((int)ControllerBrandEnum.大隈).ToString())
                {
                    if (string.IsNullOrEmpty(value.ControllerType))
                    {
                        deviceType += "  控制系列：HAAS";
                    }
                    else
                    {
                        deviceType += "  控制系列：" + value.ControllerType;
                    }
                }
                else if (value.ControllerBrand == ((int)ControllerBrandEnum.海德汉).ToString())
                {
                    if (string.IsNullOrEmpty(value.ControllerType))
                    {
                        deviceType += "  控制系列：UNKNOWN";
                    }
                    else
                    {
                        deviceType += "  控制系列：" + value.ControllerType;
                    }
                }
                // A brand that matches none of the branches shows only Brand and DeviceMode, with
                // no series text.
                lb_WorkType.Text = deviceType;
            }
        }

        /// <summary>
        /// The QR bitmap is disposed on its own, and the handler's connection is closed when it
        /// supports IDisconnect, before the designer components are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var image = pic_NCPrintInfo.Image;
                if (image != null)
                {
                    image.Dispose();
                    pic_NCPrintInfo.Image = null;
                }
                // 断开连接
                if (_handler is IDisconnect disconnect)
                {
                    // Disconnect runs only when disposing is true, so a finalizer pass does not
                    // touch the handler.
                    disconnect.Disconnect();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Runs in both cases, so the base form's own resources are released even when
            // disposing is false.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 读取本地文件
        /// </summary>
        public async void ReadLocalFileAsyc()
        {
            // Callers cannot await this method. LoadLocalFileTree catches its own errors and
            // reports them in lb_LocalFileTip.
            await FormMaskExtensions.ShowMaskAsync(this, LoadLocalFileTree, true, null, 200, StringTable.GetString5());
        }

        /// <summary>
        /// 读取文件树
        /// </summary>
        /// <returns></returns>
        public async Task ReadFileAsyc()
        {
            // The refresh button stays disabled until LoadRemoteFileTree reports success or an error.
            _canRefresh = false;
            // The mask runs LoadRemoteFileTree, which reports its result in lb_NCDisConnect and
            // sets _isConnected.
            FormMaskExtensions.ShowMask(this, LoadRemoteFileTree, true, null, 200, StringTable.GetString5());
        }

        /// <summary>
        /// Rebuilds the local tree from scratch: a root node, one node per drive, and the chain of
        /// folders down to the NC local path, all read from disk. With NCLocalPath "D:\NC\A", the
        /// path becomes "D:\NC\A\". Drive "D:\" is filled, then "D:\NC\", then "D:\NC\A\", and that
        /// last node ends up selected.
        /// </summary>
        private async Task LoadLocalFileTree()
        {
            try
            {
                // Clearing first means a reload never keeps nodes from an earlier settings path.
                tv_LocalFileList.Nodes.Clear();
                // The local tree depends on the NC settings. Later methods use _ncSetting,
                // including the file suffix filter, the save folders and the printer.
                _ncSetting = await _ncSettingService.GetFirstAsync();
                // A trailing separator is added so the StartsWith checks below compare whole
                // folder names.
                _ncLocalPath = _ncSetting.NCLocalPath.Trim();
                if (!_ncLocalPath.EndsWith(_separator))
                {
                    _ncLocalPath += _separator;
                }
                // The root's Tag is empty, so AfterSelect, the double click and BeforeCollapse all
                // pass over it. Index 3 is the root icon slot.
                var rootNode = new TreeNode(StringTable.LoadString719());
                rootNode.Tag = string.Empty;
                rootNode.SelectedImageIndex = rootNode.ImageIndex = 3;
                // The counter is raised before each programmatic Expand(), so BeforeExpand does
                // not rebuild a node this method fills itself.
                _skipExpandCount++;
                rootNode.Expand();
                _selectedLocalNode = rootNode;
                // DriveInfo.GetDrives also lists drives that are not ready. Any drive off the NC
                // path gets only a placeholder and is read when the user opens it.
                foreach (var drive in DriveInfo.GetDrives())
                {
                    var driveNode = new TreeNode(drive.Name);
                    driveNode.Tag = drive.Name;
                    driveNode.ImageIndex = driveNode.SelectedImageIndex = 4;
                    // Only the drive that holds the configured NC path is filled in and expanded.
                    // Every other drive gets a placeholder child and is read when the user opens
                    // it.
                    if (_ncLocalPath.StartsWith(drive.Name))
                    {
                        _skipExpandCount++;
                        driveNode.Expand();
                        _selectedLocalNode = driveNode;
                        LoadLocalDirectory(driveNode);
                    }
                    else
                    {
                        SetNullNode(driveNode);
                    }
                    // Each drive node is added after it is filled, so the whole subtree is
                    // complete before the root joins the TreeView at the end.
                    rootNode.Nodes.Add(driveNode);
                }
                tv_LocalFileList.Nodes.Add(rootNode);
                if (_selectedLocalNode != null)
                {
                    // Setting SelectedNode raises AfterSelect, which fills the local detail labels
                    // for the folder that holds the NC path.
                    tv_LocalFileList.SelectedNode = _selectedLocalNode;
                }
                // The tip shows the configured suffix list, so the user can see which files the
                // tree lets through.
                lb_LocalFileTip.Text = StringTable.GetString20() + _ncSetting.NCFileSuffix;
                lb_LocalFileTip.ForeColor = Color.Green;
                lb_LocalFileTip.Show();
            }
            catch (Exception ex)
            {
                // Any failure, including a missing setting record or an unreadable drive, is
                // logged and shown in red in the same tip label. The root is added to the view
                // only at the end, so a failure before that leaves the local tree empty.
                _logger.Error(ex, StringTable.LoadString720());
                lb_LocalFileTip.Text = ex.Message;
                lb_LocalFileTip.ForeColor = Color.Red;
                lb_LocalFileTip.Show();
            }
        }

        /// <summary>
        /// Fills a node from disk during the initial load. It recurses only along the NC local
        /// path, and every other subfolder gets a placeholder. Nothing is added when the Tag is not
        /// an existing folder, so such a node shows no expand glyph.
        /// </summary>
        private void LoadLocalDirectory(TreeNode node)
        {
            // Prefixing an empty string turns a null Tag into "" rather than throwing. The root
            // node's Tag is empty, so it is never read as a directory.
            var di = new DirectoryInfo(string.Empty + node.Tag?.ToString());
            if (di.Exists)
            {
                foreach (var dir in di.GetDirectories())
                {
                    var childNode = new TreeNode(dir.Name);
                    var filePath = dir.FullName;
                    if (!filePath.EndsWith(_separator))
                    {
                        filePath += _separator;
                    }
                    // Folder Tags end with a separator. The select, double-click and upload code
                    // rely on this to tell folders from files.
                    childNode.Tag = filePath;
                    childNode.ImageIndex = childNode.SelectedImageIndex = 0;
                    // Both paths end with a separator, so the prefix test matches whole folder
                    // names only. "D:\NC\" is a prefix of "D:\NC\A\", but "D:\NC\" is not a prefix
                    // of "D:\NC2\". Each folder on the way to the NC path is filled recursively
                    // and becomes the selected node. The deepest one wins.
                    if (_ncLocalPath.StartsWith(filePath))
                    {
                        _skipExpandCount++;
                        childNode.Expand();
                        _selectedLocalNode = childNode;
                        LoadLocalDirectory(childNode);
                    }
                    else
                    {
                        SetNullNode(childNode);
                    }
                    node.Nodes.Add(childNode);
                }
                // Files matching NCFileSuffix split on ';' are added after the folders, so folders
                // are listed first. A file Tag is the full path with no trailing separator.
                foreach (var file in CommonUtil.GetFilteredFiles(di.GetFiles(), _ncSetting.NCFileSuffix, ';'))
                {
                    var childNode = new TreeNode(file.Name);
                    childNode.Tag = file.FullName;
                    childNode.SelectedImageIndex = childNode.ImageIndex = 2;
                    node.Nodes.Add(childNode);
                }
                // A folder with no subfolders and no matching files still gets a placeholder
                // child. That keeps the expand glyph, so the user can open it again later.
                if (node.Nodes.Count == 0)
                {
                    SetNullNode(node);
                }
            }
        }

        /// <summary>
        /// Collapsing and expanding again makes BeforeExpand clear the node and reload it from
        /// disk. This only happens if no skip count is pending.
        /// </summary>
        private void RefreshLocalNode(TreeNode node)
        {
            node.Collapse();
            node.Expand();
        }

        /// <summary>
        /// Only remote directory nodes are refreshed. Re-expanding raises
        /// tv_NCFileList_BeforeExpand, which lists the folder again from the machine while
        /// _isConnected is true.
        /// </summary>
        private void RefreshRemoteNode(TreeNode node)
        {
            if (node.Tag is FileNodeData fileNode && fileNode.IsDirectory)
            {
                node.Collapse();
                node.Expand();
            }
        }

        private async void btn_DeleteNCFile_Click(object sender, EventArgs e)
        {
            // The delete runs under the plain mask. DeleteNCFileAsync returns early with a tip
            // when no node is selected or a folder is selected.
            await FormMaskExtensions.ShowMaskOnlyAsync(this, DeleteNCFileAsync, null);
        }

        /// <summary>
        /// Deletes the selected remote file after the user confirms. A placeholder node has a null
        /// Tag and fails the type test, so selecting one does nothing.
        /// </summary>
        private async Task DeleteNCFileAsync()
        {
            if (tv_NCFileList.SelectedNode == null)
            {
                FormEx.ShowWarningTip(this, "请选择要删除的节点！");
                return;
            }

            var node = tv_NCFileList.SelectedNode;

            if (node.Tag is FileNodeData fileNode)
            {
                // Folders are refused before the dialog, so the handler only ever receives a file
                // path.
                if (fileNode.IsDirectory)
                {
                    FormEx.ShowWarningTip(this, "暂不支持文件夹删除功能！");
                    return;
                }

                // The delete request is sent only when ShowAskDialog2 returns true.
                if (FormEx.ShowAskDialog2(this, $"确定要删除{fileNode.FileName}嘛？", true, UIMessageDialogButtons.Cancel))
                {
                    // Only files can be deleted. After a successful delete the parent folder is
                    // re-expanded, so the list is read again from the machine. A non-empty return
                    // string is shown as the error.
                    var msg = await _handler.DeleteFileAsync(_device.IP, _device.Port, fileNode.FilePath, _device.ControllerType);

                    // An empty or null message means success. The handler returns no separate
                    // success flag.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        FormEx.ShowErrorTip(this, msg);
                    }
                    else
                    {
                        FormEx.ShowSuccessTip(this, "删除成功！");
                        RefreshRemoteNode(node.Parent);
                    }
                }
            }
        }

        private async void btn_DownloadNCFile_Click(object sender, EventArgs e)
        {
            await FormMaskExtensions.ShowMaskAsync(this, DownloadNCFileAsync, true, null, 200, StringTable.GetString5());
        }

        /// <summary>
        /// Copies the selected remote file to a local path the user picks, then reloads the local
        /// folder node that holds it. The save dialog starts in NCLocalPath and suggests the remote
        /// file name.
        /// </summary>
        private async Task DownloadNCFileAsync()
        {
            if (tv_NCFileList.SelectedNode == null)
            {
                FormEx.ShowWarningTip(this, "请选择要下载的文件！");
                return;
            }

            var tag = tv_NCFileList.SelectedNode.Tag;

            if (tag is FileNodeData fileNode)
            {
                if (fileNode.IsDirectory)
                {
                    FormEx.ShowWarningTip(this, "请选择要下载的文件！");
                    return;
                }
                try
                {
                    // The remote file is read before the save dialog opens. If reading fails, no
                    // dialog is shown and the error comes up instead.
                    var fileData = await _handler.ReadFileAsync(_device.IP, _device.Port, fileNode.FilePath, _device.ControllerType);

                    var fileName = fileNode.FileName;
                    // fileName is passed by ref, so after a confirmed dialog it holds the chosen
                    // path. That path is used both for writing and for the folder lookup below.
                    if (FormMaskExtensions.SaveDialog(ref fileName, StringTable.GetString298(), StringTable.GetString299(), _ncSetting.NCLocalPath))
                    {
                        // StreamWriter with a path replaces any existing file and writes UTF-8 by
                        // default.
                        using (var sw = new StreamWriter(fileName))
                        {
                            sw.Write(fileData);
                        }
                        FormEx.ShowSuccessTip(this, "下载成功！");
                        var lastSeparatorIndex = fileName.LastIndexOf(Path.DirectorySeparatorChar);
                        var folderPath = fileName.Substring(0, lastSeparatorIndex + 1);
                        // After the file is written, the local tree is brought in line with the
                        // disk. The folder part of the chosen path, up to and including the last
                        // separator, is looked up among the local nodes. That node is then
                        // collapsed and expanded again so BeforeExpand rereads it. For example,
                        // "D:\NC\O1234.NC" gives "D:\NC\".
                        if (this.tv_LocalFileList.Nodes != null)
                        {
                            // Nodes[0] is the local root. The search starts there and goes down
                            // through the drives by prefix.
                            var folderFileNode = FindFolderNode(folderPath, this.tv_LocalFileList.Nodes[0]);
                            if (folderFileNode != null)
                            {
                                folderFileNode.Tag = folderPath;
                                RefreshLocalNode(folderFileNode);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the remote read, the dialog or the write all end here as an
                    // error dialog. If the read fails, nothing is written.
                    FormEx.ShowErrorDialog2(this, $"读取文件错误：{ex.Message}", false);
                }
            }
        }

        /// <summary>
        /// Writes the editor text to a local file chosen in the save dialog, then reloads the local
        /// folder node that holds that file.
        /// </summary>
        private void btn_UploadNC_Click(object sender, EventArgs e)
        {
            // _fileName is only set after a file has been loaded into the editor. Saving is
            // refused until then. Whatever name the dialog returns is kept for later saves.
            if (string.IsNullOrEmpty(_fileName))
            {
                FormEx.ShowWarningTip(this, "不允许写入空内容的文件！");
                return;
            }
            // The dialog opens in NCLocalPath, so _ncSetting must already have been loaded by the
            // local tree.
            if (FormMaskExtensions.SaveDialog(ref _fileName, StringTable.GetString298(), StringTable.GetString299(), _ncSetting.NCLocalPath))
            {
                // PlainText writes the text without rich-text formatting, so the smaller font
                // applied by SetNCText is not stored.
                rtb_NCEdit.SaveFile(_fileName, RichTextBoxStreamType.PlainText);
                FormEx.ShowSuccessTip(this, StringTable.GetString300());
                var lastSeparatorIndex = _fileName.LastIndexOf(Path.DirectorySeparatorChar);
                // For a saved path "D:\NC\O100.NC" the folder part is "D:\NC\". It keeps the
                // trailing separator, which is the form local folder Tags use.
                var folderPath = _fileName.Substring(0, lastSeparatorIndex + 1);
                if (this.tv_LocalFileList.Nodes != null)
                {
                    var folderFileNode = FindFolderNode(folderPath, this.tv_LocalFileList.Nodes[0]);
                    if (folderFileNode != null)
                    {
                        folderFileNode.Tag = folderPath;
                        RefreshLocalNode(folderFileNode);
                    }
                }
            }
        }

        /// <summary>
        /// This is a depth-first search of the local tree for the node whose Tag equals folderPath.
        /// It descends only into nodes whose Tag is a prefix of folderPath. The result is null if
        /// that folder was never loaded into the tree.
        /// </summary>
        private TreeNode FindFolderNode(string folderPath, TreeNode node)
        {
            TreeNode childNode = null;

            if (node.Nodes != null)
            {
                foreach (TreeNode n in node.Nodes)
                {
                    // The root and placeholders give an empty path, and every path starts with an
                    // empty string. The search therefore walks through the root, while
                    // placeholders have no children and return null.
                    var nodePath = string.Empty + n.Tag?.ToString();
                    if (nodePath == folderPath)
                    {
                        childNode = n;
                        break;
                    }
                    if (folderPath.StartsWith(nodePath))
                    {
                        childNode = FindFolderNode(folderPath, n);
                        if (childNode != null)
                        {
                            break;
                        }
                    }
                }
            }
            return childNode;
        }

        /// <summary>
        /// The closed-folder icon comes back on collapse. Nodes with an empty Tag, like the root,
        /// and nodes ending in GetString4() plus a separator keep their own icons.
        /// </summary>
        private void tv_LocalFileList_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            var tag = string.Empty + e.Node?.Tag?.ToString();
            if (tag != string.Empty && !tag.EndsWith(StringTable.GetString4() + _separator))
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = 0;
            }
        }

        private void tv_LocalFileList_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Code that calls Expand() on a node it has already filled raises this counter first.
            // That stops the handler from clearing the node and reading the disk again. Each
            // increment must be matched by exactly one Expand() that reaches this handler, or a
            // later user expand will be skipped.
            if (_skipExpandCount > 0)
            {
                _skipExpandCount--;
                return;
            }
            // LoadFilesBeforeExpand clears e.Node and refills it from disk under a text mask.
            FormMaskExtensions.ShowMask(this, () => LoadFilesBeforeExpand(e), true, null, 200, StringTable.GetString5());
        }

        /// <summary>
        /// The local detail labels and the QR image are reset on every selection. The old image is
        /// disposed first so its handle is released. A Tag ending in a separator is treated as a
        /// folder, and any other Tag as a file. A QR code is made only for a file that exists.
        /// </summary>
        private void tv_LocalFileList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            lb_LPath.Text = lb_LFileName.Text = string.Empty;
            lb_LSize.Text = lb_LModifyTime.Text = string.Empty;
            pic_NCPrintInfo.Image?.Dispose();
            pic_NCPrintInfo.Image = null;
            var tag = string.Empty + e.Node?.Tag?.ToString();
            if (tag != string.Empty)
            {
                // Folders and files are told apart only by the trailing separator set when the
                // node was built.
                if (tag.EndsWith(_separator))
                {
                    var di = new DirectoryInfo(tag);
                    if (di.Exists)
                    {
                        lb_LPath.Text = tag;
                        // GetString293 is the date format shared by the folder and file
                        // modify-time labels.
                        lb_LModifyTime.Text = di.LastWriteTime.ToString(StringTable.GetString293());
                    }
                    else
                    {
                        lb_LPath.Text = tag;
                        // A folder missing from disk still shows its path, and the name label
                        // shows a message instead of details.
                        lb_LFileName.Text = StringTable.GetString294();
                    }
                }
                else
                {
                    var fi = new FileInfo(tag);
                    if (fi.Exists)
                    {
                        lb_LPath.Text = tag;
                        lb_LFileName.Text = fi.Name;
                        lb_LSize.Text = CommonUtil.FormatFileSize(fi.Length);
                        lb_LModifyTime.Text = fi.LastWriteTime.ToString(StringTable.GetString293());
                        // The QR image is made from the full local path. The preview, save and
                        // print buttons all read it from pic_NCPrintInfo.
                        pic_NCPrintInfo.Image = EVVEZO.Common.Common.GenQRCode(tag);
                    }
                    else
                    {
                        lb_LPath.Text = tag;
                        lb_LFileName.Text = StringTable.GetString295();
                    }
                }
            }
        }

        private void tv_NCFileList_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Files keep icon 2. Only remote folders switch back to icon 0 on collapse.
            if (e.Node?.Tag is FileNodeData fn)
            {
                if (fn.IsDirectory)
                {
                    e.Node.ImageIndex = e.Node.SelectedImageIndex = 0;
                }
            }
        }

        /// <summary>
        /// Remote folders are only listed while connected. Before that, expanding just shows
        /// whatever nodes are already there.
        /// </summary>
        private async void tv_NCFileList_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (!_isConnected)
            {
                return;
            }
            await FormMaskExtensions.ShowMaskAsync(this, () => LoadChildNodesAsync(e), true, null, 200, StringTable.GetString5());
        }

        /// <summary>
        /// This replaces the node's children with a fresh listing from the machine each time the
        /// node is expanded. A non-empty folder gets icon 1. An empty folder gets icon 5 and a
        /// placeholder child, so it can be expanded again to recheck.
        /// </summary>
        private async Task LoadChildNodesAsync(TreeViewCancelEventArgs e)
        {
            // Nodes whose Tag is not FileNodeData, such as placeholders, are left as they are.
            if (e.Node?.Tag is FileNodeData fileData)
            {
                if (fileData.IsDirectory)
                {
                    var thisNode = e.Node;
                    // The handler receives the FileNodeData itself and finds the folder to list
                    // from that object.
                    var fileList = await _handler.GetFileListAsync(_device.IP, _device.Port, fileData, _device.ControllerType);
                    if (fileList.Count > 0)
                    {
                        // Children is recreated on every expand, so files deleted on the machine
                        // drop out of the data as well.
                        fileData.Children = new List<FileNodeData>();
                        fileData.Children?.AddRange(fileList);
                        thisNode.Nodes.Clear();
                        thisNode.ImageIndex = thisNode.SelectedImageIndex = 1;
                        // LoadFileTree adds the fresh entries. Subfolders without loaded children
                        // each get a placeholder.
                        LoadFileTree(thisNode, fileData.Children);
                    }
                    else
                    {
                        // Children is reset to an empty list so the data matches the now empty
                        // node.
                        fileData.Children = new List<FileNodeData>();
                        thisNode.Nodes.Clear();
                        thisNode.ImageIndex = thisNode.SelectedImageIndex = 5;
                        SetNullNode(thisNode);
                    }
                }
            }
        }

        private void tv_NCFileList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Every remote detail label is reset first, so selecting a placeholder leaves them all
            // blank.
            lb_NCFileNextPath.Text = string.Empty;
            lb_NCFileNextName.Text = string.Empty;
            lb_NCFileNextType.Text = string.Empty;
            lb_NCFileNextNote.Text = string.Empty;
            lb_NCFileModifyTime.Text = string.Empty;
            if (e.Node?.Tag is FileNodeData fileNode)
            {
                if (fileNode.IsDirectory)
                {
                    // A folder shows only its path, and the name label stays blank.
                    lb_NCFileNextPath.Text = fileNode.FilePath;
                }
                else
                {
                    // For a file, the path shown is FilePath cut at the last place the file name
                    // appears. "//CNC_MEM/USER/O100" with name "O100" shows "//CNC_MEM/USER/".
                    var fileNameIndex = fileNode.FilePath.LastIndexOf(fileNode.FileName);
                    lb_NCFileNextPath.Text = fileNode.FilePath.Substring(0, fileNameIndex);
                    lb_NCFileNextName.Text = fileNode.FileName;
                }
                // FileSize goes into lb_NCFileNextType. Size, comment and modify time are shown as
                // the handler supplied them.
                lb_NCFileNextType.Text = fileNode.FileSize;
                lb_NCFileNextNote.Text = fileNode.Comment;
                lb_NCFileModifyTime.Text = fileNode.LastModified;
            }
        }

        /// <summary>
        /// Only local file nodes are opened. Folder Tags end in a separator, and the root and
        /// placeholders have an empty Tag.
        /// </summary>
        private void tv_LocalFileList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // LoadSelectedFile reports read errors itself, so nothing escapes the mask.
            FormMaskExtensions.ShowMask(this, () =>
            {
                var tag = string.Empty + e.Node?.Tag?.ToString();
                if (tag != string.Empty)
                {
                    if (tag.EndsWith(_separator))
                    {
                        return;
                    }

                    LoadSelectedFile(tag);
                }
            }, true, null, 200, StringTable.GetString5());
        }

        /// <summary>
        /// Double-clicking a remote file opens it in the editor. Double-clicking a folder does
        /// nothing, and its expand is handled by BeforeExpand.
        /// </summary>
        private async void tv_NCFileList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A placeholder has no Tag, so the as-cast gives null and the double click does
            // nothing.
            FileNodeData fileNode = e.Node?.Tag as FileNodeData;

            if (fileNode != null)
            {
                if (!fileNode.IsDirectory)
                {
                    await LoadSelectedFile(fileNode);
                }
            }
        }

        /// <summary>
        /// 加载目录树
        /// </summary>
        private async void LoadRemoteFileTree()
        {
            // The connected flag stays false until the whole tree has been built. Expanding remote
            // nodes and uploading are both refused until then.
            _isConnected = false;
            try
            {
                // Orange marks a load in progress. Every way out of this method replaces it with a
                // green or red status through the helpers below.
                ShowTreeViewStatus("获取文件列表中......", Color.Orange);

                _fileNodes = new List<FileNodeData>();

                // FilePath may be empty. The branches that need it check it themselves before
                // listing.
                _remoteRootPath = _device.FilePath;
                // Each controller brand starts from a different root. Brand "1" either lists from
                // the device FilePath (PIC2000) or offers one root per drive the machine reports.
                // Brands "2", "4" and "5" list the configured FilePath. Brand "3" uses a fixed
                // root label. Brand "6" uses a fixed directory.
                if (_device.ControllerBrand == ((int)ControllerBrandEnum.发那科).ToString())
                {
                    // FocasEnum.GetFuncType maps ControllerType to a FuncType. Func3 gets one root
                    // node whose path and name are both the device FilePath.
                    if (FocasEnum.GetFuncType(_device.ControllerType) == FuncType.Func3)
                    {
                        // 添加根目录
                        _fileNodes.Add(new FileNodeData(_remoteRootPath, _remoteRootPath, null, true, StringTable.GetString5(), StringTable.GetString5(), StringTable.GetString5()));
                        // LoadRootTreeFile runs LoadTreeFile on a worker thread and lists the
                        // folders along _remoteRootPath.
                        await Task.Run(LoadRootTreeFile);
                    }
                    else
                    {
                        // ReadDrive calls the handler's synchronous drive query through Task.Run,
                        // so the UI thread is not blocked.
                        _driveList = await Task.Run(ReadDrive);
                        // A machine that reports no drives ends the load with an error. The method
                        // returns before _isConnected is set.
                        if (_driveList.Count == 0)
                        {
                            SetTreeViewLoadError(StringTable.LoadString711());
                            return;
                        }
                        if (_driveList.Count == 1)
                        {
                            // A drive named "A" gets the label "【A盘】" while its path stays "A".
                            // One drive or several gives the same shape: one top-level folder node
                            // per drive, in the order the handler returned them.
                            _fileNodes.Add(new FileNodeData(_driveList[0], $"【{_driveList[0]}盘】", null, true, StringTable.GetString5(), StringTable.GetString5(), StringTable.GetString5()));
                        }
                        else
                        {
                            _fileNodes = _driveList.Select(d => new FileNodeData(d, $"【{d}盘】", null, true, StringTable.GetString5(), StringTable.GetString5(), StringTable.GetString5())).ToList();
                        }
                        // Folders are only preloaded along the configured remote path. With no
                        // path, just the drive roots are shown.
                        if (!string.IsNullOrEmpty(_remoteRootPath))
                        {
                            await LoadTreeFile(_fileNodes);
                        }
                    }
                }
                else if (_device.ControllerBrand == ((int)ControllerBrandEnum.三菱).ToString())
                {
                    // Brand "2" cannot list anything without a configured FilePath, so the load
                    // stops with an error.
                    if (string.IsNullOrEmpty(_device.FilePath))
                    {
                        SetTreeViewLoadError(StringTable.LoadString713());
                        return;
                    }
                    _fileNodes.Add(new FileNodeData(_remoteRootPath, _remoteRootPath, null, true, StringTable.GetString5(), StringTable.GetString5(), StringTable.GetString5()));
                    FileNodeData rootFileData = _fileNodes[0];
                    var ret = await Task.Run(ReadFileList);
                    // The listing becomes the root's Children directly, so LoadTreeView shows it
                    // one level below the root and expanded.
                    rootFileData.Children = ret;
                    // Only the local variable is cleared. _fileNodes still holds the root.
                    rootFileData = null;
                }
                else if (_device.ControllerBrand == ((int)ControllerBrandEnum.凯恩帝).ToString())
                {
                    // This root has an empty path and a label from the string table. The listing
                    // passes a string-table value in place of ControllerType.
                    _fileNodes.Add(new FileNodeData(string.Empty, StringTable.LoadString714(), null, true, StringTable.GetString5(), StringTable.GetString5(), StringTable.GetString5()));
                    FileNodeData rootFileData = _fileNodes[0];
                    var ret = await Task.Run(ReadSiemensFileList);
                    rootFileData.Children = ret;
                    rootFileData = null;
                }
                else if (_device.ControllerBrand == ((int)ControllerBrandEnum.马扎克).ToString() || _device.ControllerBrand == ((int)ControllerBrandEnum.大隈).ToString())
                {
                    _fileNodes.Add(new FileNodeData(_remoteRootPath, _remoteRootPath, null, true, StringTable.GetString5(), StringTable.GetString5(), StringTable.GetString5()));
                    FileNodeData rootFileData = _fileNodes[0];
                    // Both brands in this branch list the single root the same way, through
                    // ReadHAASFileListAsync.
                    var ret = await Task.Run(ReadHAASFileListAsync);
                    rootFileData.Children = ret;
                    rootFileData = null;
                }
                else if (_device.ControllerBrand == ((int)ControllerBrandEnum.海德汉).ToString())
                {
                    var directory = StringTable.LoadString715();
                    // The path joins the fixed directory with another string-table value, and the
                    // label is the directory alone. Preloading below it still depends on
                    // _remoteRootPath.
                    _fileNodes.Add(new FileNodeData(directory + StringTable.LoadString716(), directory, null, true, StringTable.GetString5(), StringTable.GetString5(), StringTable.GetString5()));
                    if (!string.IsNullOrEmpty(_remoteRootPath))
                    {
                        await LoadTreeFile(_fileNodes);
                    }
                }

                // The TreeView is only built once all file data has been fetched. The status label
                // turns green only if no exception happened before this point.
                LoadTreeView();

                SetTreeViewLoadSuccess(StringTable.LoadString717());

                // Set last, after the tree and the status are shown. From here on, expanding a
                // remote folder lists it from the machine.
                this._isConnected = true;
            }
            catch (Exception ex)
            {
                // An exception at any step, including the handler calls, leaves _isConnected false
                // and lets the connect button work again through SetTreeViewLoadError.
                _logger.Error(ex, StringTable.LoadString718());
                SetTreeViewLoadError(StringTable.LoadString718() + ex.Message);
                _isConnected = false;
            }
        }

        /// <summary>
        /// This rebuilds a local node from disk when the user expands it. Subfolders always get a
        /// placeholder instead of being read, so each level loads only when opened. Only files
        /// matching the suffixes in NCFileSuffix are listed, using ';' as the separator.
        /// </summary>
        private void LoadFilesBeforeExpand(TreeViewCancelEventArgs e)
        {
            try
            {
                var nodePath = string.Empty + e.Node?.Tag?.ToString();

                if (nodePath != string.Empty)
                {
                    // The children, including the placeholder, are cleared first, so the node
                    // shows only what is on disk now.
                    e.Node?.Nodes.Clear();

                    DirectoryInfo di = new DirectoryInfo(nodePath);
                    if (di.Exists)
                    {
                        var dirs = di.GetDirectories();

                        foreach (var dir in dirs)
                        {
                            var childNode = new TreeNode(dir.Name);
                            var filePath = dir.FullName;
                            if (!filePath.EndsWith(_separator))
                            {
                                filePath += _separator;
                            }
                            childNode.Tag = filePath;
                            childNode.ImageIndex = childNode.SelectedImageIndex = 0;
                            // Unlike the initial load, no subfolder is read here. Each gets a
                            // placeholder, so one expand costs one directory listing.
                            SetNullNode(childNode);
                            e.Node?.Nodes.Add(childNode);
                        }
                        foreach (var file in CommonUtil.GetFilteredFiles(di.GetFiles(), _ncSetting.NCFileSuffix, ';'))
                        {
                            var childNode = new TreeNode(file.Name);
                            childNode.Tag = file.FullName;
                            childNode.SelectedImageIndex = childNode.ImageIndex = 2;
                            e.Node?.Nodes.Add(childNode);
                        }
                        // An empty folder gets icon 5 and a placeholder. A non-empty folder gets
                        // icon 1, except a node whose path ends in GetString4() plus a separator,
                        // which keeps its own icon.
                        if (e.Node?.Nodes.Count == 0)
                        {
                            SetNullNode(e.Node);
                            e.Node.SelectedImageIndex = e.Node.ImageIndex = 5;
                        }
                        else if (!nodePath.EndsWith(StringTable.GetString4() + _separator))
                        {
                            e.Node.SelectedImageIndex = e.Node.ImageIndex = 1;
                        }
                    }
                    else
                    {
                        FormEx.ShowErrorTip(this, StringTable.LoadString727());
                        // The folder is gone from disk. Its icon index is set past the image list
                        // and its children stay cleared.
                        e.Node.SelectedImageIndex = e.Node.ImageIndex = 1000;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception part way through, such as access denied on a folder, leaves the
                // node with whatever children were added before it.
                FormEx.ShowErrorTip(this, StringTable.LoadString728() + ex.Message);
            }
        }

        /// <summary>
        /// The editor, the path label and _fileName are cleared before reading. A failed read
        /// leaves them empty, so the page never shows one file's text under another file's name.
        /// </summary>
        private void LoadSelectedFile(string filePath)
        {
            lb_FPath.Text = string.Empty;
            rtb_NCEdit.Text = string.Empty;
            _fileName = string.Empty;
            try
            {
                // File.ReadAllText detects the encoding from a byte order mark and otherwise reads
                // UTF-8.
                var data = File.ReadAllText(filePath);

                SetNCText(data);

                // Only the file name is kept, so a later save dialog proposes the name without the
                // folder.
                _fileName = Path.GetFileName(filePath);

                lb_FPath.Text = StringTable.GetString291() + filePath;
            }
            catch (Exception ex)
            {
                FormEx.ShowErrorTip(this, StringTable.GetString292() + ex.Message);
            }
        }

        /// <summary>
        /// 加载当前选中文件
        /// </summary>
        /// <param name="fileData"></param>
        /// <returns></returns>
        private async Task LoadSelectedFile(FileNodeData fileData)
        {
            await FormMaskExtensions.ShowMaskAsync(this, () => ReadRemoteFileAsync(fileData), true, null, 200, StringTable.GetString5());
        }

        /// <summary>
        /// The state is cleared first here too, so a failed remote read leaves the editor empty and
        /// saving stays blocked.
        /// </summary>
        private async Task ReadRemoteFileAsync(FileNodeData fileData)
        {
            lb_FPath.Text = string.Empty;
            rtb_NCEdit.Text = string.Empty;
            _fileName = string.Empty;
            try
            {
                // Reads with the file's FilePath and the device ControllerType. Any failure goes
                // to the catch below.
                var fileText = await _handler.ReadFileAsync(_device.IP, _device.Port, fileData.FilePath, _device.ControllerType);

                SetNCText(fileText);

                // 文件名
                _fileName = fileData.FileName;

                // The path label joins the device IP and the remote path with a string-table
                // separator.
                lb_FPath.Text = _device.IP + StringTable.LoadString928() + fileData.FilePath;
            }
            catch (Exception ex)
            {
                FormEx.ShowErrorDialog2(this, $"{StringTable.GetString292()}{ex.Message}", false);
            }
        }

        /// <summary>
        /// Shows the text in the editor and then shrinks all of it to two thirds of the control's
        /// font size. The 24 pt editor font therefore shows as 16 pt. SelectionLength is reset so
        /// no text stays highlighted.
        /// </summary>
        private void SetNCText(string text)
        {
            rtb_NCEdit.Text = text;
            rtb_NCEdit.SelectAll();
            var font = rtb_NCEdit.Font;
            rtb_NCEdit.SelectionFont = new Font(font.FontFamily, font.Size * 2f / 3f, font.Style, font.Unit, font.GdiCharSet);
            rtb_NCEdit.SelectionLength = 0;
        }

        /// <summary>
        /// Wraps LoadTreeFile over _fileNodes so it can be passed to Task.Run.
        /// </summary>
        private Task LoadRootTreeFile()
        {
            return LoadTreeFile(_fileNodes);
        }

        private List<string> ReadDrive()
        {
            return _handler.ReadDrive(_device.IP, _device.Port);
        }

        /// <summary>
        /// 读取驱动器文件
        /// </summary>
        /// <returns></returns>
        private Task<List<FileNodeData>> ReadFileList()
        {
            // Lists the single root in _fileNodes[0] using the device ControllerType. The two
            // readers below differ only in passing a string-table value instead.
            return _handler.GetFileListAsync(_device.IP, _device.Port, _fileNodes[0], _device.ControllerType);
        }

        private Task<List<FileNodeData>> ReadSiemensFileList()
        {
            return _handler.GetFileListAsync(_device.IP, _device.Port, _fileNodes[0], StringTable.GetString5());
        }

        private Task<List<FileNodeData>> ReadHAASFileListAsync()
        {
            return _handler.GetFileListAsync(_device.IP, _device.Port, _fileNodes[0], StringTable.GetString5());
        }

        /// <summary>
        /// This descends only into directories whose path is a prefix of _remoteRootPath. The
        /// result is a single chain from the root down to the configured folder, with sibling
        /// folders left unloaded. The new entries are appended to Children, and nothing is added
        /// when Children is null.
        /// </summary>
        private async Task LoadTreeFile(List<FileNodeData> fileNodes)
        {
            foreach (var fileNode in fileNodes.Where(f => f.IsDirectory))
            {
                // With _remoteRootPath "//A/B/", a folder "//A/" is listed and its entries
                // searched further, while "//C/" is skipped.
                if (_remoteRootPath.StartsWith(fileNode.FilePath))
                {
                    var childNodes = await _handler.GetFileListAsync(_device.IP, _device.Port, fileNode, StringTable.GetString5());
                    fileNode.Children?.AddRange(childNodes);
                    await LoadTreeFile(childNodes);
                }
            }
        }

        /// <summary>
        /// Builds the remote tree from _fileNodes. Any directory whose children were preloaded is
        /// expanded, and the deepest expanded one is selected. Directories with no loaded children
        /// get a placeholder so they can be opened later.
        /// </summary>
        private void LoadTreeView()
        {
            // Clearing first stops repeated connects from stacking copies of the tree.
            tv_NCFileList.Nodes.Clear();
            var treeNodes = new List<TreeNode>();
            foreach (var fileData in _fileNodes)
            {
                // The top level and the first level below it are built inline here. Deeper levels
                // go through LoadFileTree.
                var node = new TreeNode(fileData.FileName);
                node.Tag = fileData;
                // Top-level nodes always start with the folder icon. Children use 0 for folders
                // and 2 for files.
                node.ImageIndex = node.SelectedImageIndex = 0;
                if (fileData.IsDirectory)
                {
                    if (fileData.Children != null && fileData.Children.Count > 0)
                    {
                        // The node is not in the TreeView yet, and _isConnected is still false
                        // during the load, so the remote BeforeExpand returns at once. No skip
                        // counter is needed on this side.
                        node.Expand();
                        _selectedRemoteNode = node;
                        foreach (var childData in fileData.Children)
                        {
                            var childNode = new TreeNode(childData.FileName);
                            childNode.Tag = childData;
                            childNode.SelectedImageIndex = childNode.ImageIndex = childData.IsDirectory ? 0 : 2;
                            if (childData.IsDirectory)
                            {
                                if (childData.Children != null && childData.Children.Count > 0)
                                {
                                    childNode.Expand();
                                    // A preloaded child replaces its parent as the node to select.
                                    _selectedRemoteNode = childNode;
                                    LoadFileTree(childNode, childData.Children);
                                }
                                else
                                {
                                    SetNullNode(childNode);
                                }
                            }
                            node.Nodes.Add(childNode);
                        }
                    }
                    else
                    {
                        SetNullNode(node);
                    }
                }
                treeNodes.Add(node);
            }
            // All top-level nodes are added at once, after each subtree is complete.
            tv_NCFileList.Nodes.AddRange(treeNodes.ToArray());
            if (_selectedRemoteNode != null)
            {
                // Selecting raises AfterSelect, which fills the remote detail labels for that
                // folder.
                tv_NCFileList.SelectedNode = _selectedRemoteNode;
            }
        }

        /// <summary>
        /// This is a placeholder child with no Tag. It exists only so the TreeView shows an expand
        /// glyph before the real children are loaded. Index 1000 lies past the six images in
        /// imageList1. Every handler that reads Tags skips this node because its Tag is null.
        /// </summary>
        private void SetNullNode(TreeNode node)
        {
            var nullNode = new TreeNode(StringTable.GetString296());
            nullNode.ImageIndex = nullNode.SelectedImageIndex = 1000;
            node.Nodes.Add(nullNode);
        }

        /// <summary>
        /// Adds fileList under parentNode, going into preloaded children recursively. Each expanded
        /// folder overwrites _selectedRemoteNode, so the last one visited is selected.
        /// </summary>
        private void LoadFileTree(TreeNode parentNode, List<FileNodeData> fileList)
        {
            foreach (var fileData in fileList)
            {
                var node = new TreeNode(fileData.FileName);
                node.Tag = fileData;
                node.ImageIndex = node.SelectedImageIndex = fileData.IsDirectory ? 0 : 2;
                if (fileData.IsDirectory)
                {
                    if (fileData.Children != null && fileData.Children.Count > 0)
                    {
                        node.Expand();
                        _selectedRemoteNode = node;
                        LoadFileTree(node, fileData.Children);
                    }
                    else
                    {
                        SetNullNode(node);
                    }
                }
                parentNode.Nodes.Add(node);
            }
        }

        private void SetTreeViewLoadSuccess(string message)
        {
            ShowTreeViewStatus(message, Color.Green);
            _canRefresh = true;
        }

        private void SetTreeViewLoadError(string message)
        {
            ShowTreeViewStatus(message, Color.Red);
            _canRefresh = true;
        }

        private void ShowTreeViewStatus(string message, Color fontColor)
        {
            // The status label is hidden until the first status and stays visible after that.
            this.lb_NCDisConnect.Text = message;
            lb_NCDisConnect.ForeColor = fontColor;
            this.lb_NCDisConnect.Show();
        }

        /// <summary>
        /// Runs an upload under the plain mask. Type 0 uploads the editor text, and type 1 uploads
        /// the selected local file.
        /// </summary>
        private async Task UploadNCFileWithMaskAsync(int type)
        {
            await FormMaskExtensions.ShowMaskOnlyAsync(this, () => UploadNCFileAsync(type), null);
        }

        private async void btn_UploadMemoryNC_Click(object sender, EventArgs e)
        {
            await UploadNCFileWithMaskAsync(0);
        }

        private async void btn_UploadLocalNC_Click(object sender, EventArgs e)
        {
            await UploadNCFileWithMaskAsync(1);
        }

        /// <summary>
        /// type 0 uploads the editor text. type 1 uploads the local file whose path is shown in
        /// lb_LPath, which has to be an existing file and not a folder ending in a separator. The
        /// rest of the flow depends on ControllerBrand.
        /// </summary>
        private async Task UploadNCFileAsync(int type)
        {
            var txtData = string.Empty;
            if (type == 0)
            {
                // The editor text is trimmed, so whitespace around the program is not uploaded and
                // a blank editor counts as empty.
                txtData = rtb_NCEdit.Text.Trim();
            }
            else if (type == 1)
            {
                // lb_LPath is cleared on every local selection and set only when the node has a
                // Tag, so it holds the last selected local path. It can also hold a path that no
                // longer exists, which the FileInfo check below catches.
                var tag = lb_LPath.Text;
                if (tag == string.Empty)
                {
                    FormEx.ShowWarningTip(this, "请选择要加载的文件!");
                    return;
                }
                if (tag.EndsWith(_separator))
                {
                    FormEx.ShowWarningTip(this, "请选择要加载的文件!");
                    return;
                }
                if (!new FileInfo(tag).Exists)
                {
                    FormEx.ShowWarningTip(this, StringTable.LoadString929());
                    return;
                }
                // The local file is read whole and not trimmed. Only a zero-length file is
                // rejected below.
                txtData = File.ReadAllText(tag);
            }

            // Content that is empty after Trim, or an empty local file, is rejected before the
            // connection is checked.
            if (txtData == string.Empty)
            {
                FormEx.ShowWarningTip(this, "请选择要上传的文件或直接编辑文件内容！");
                return;
            }

            // The upload relies on the remote tree having loaded. _fileNodes and _remoteRootPath
            // are only valid once LoadRemoteFileTree has finished.
            if (!_isConnected)
            {
                FormEx.ShowWarningTip(this, "NC文件列表未成功加载！");
                return;
            }

            if (_device.ControllerBrand == ((int)ControllerBrandEnum.发那科).ToString())
            {
                // Stays empty unless an O number is parsed. It then holds the same name that is
                // written to _fileName.
                var oNum = string.Empty;
                // The O number is read from the start of the program. Leading whitespace and '%'
                // are skipped, and at most five characters are kept. For example, "%\r\nO0123
                // (PART)" gives "O0123", which parses to 123 and becomes "O123" plus the suffix.
                // Leading zeros are dropped, and only the first four digits after 'O' are read. If
                // there is no O number, _fileName and oNum stay as they were.
                var oNumCmd = txtData.TrimStart().TrimStart('%').TrimStart();
                oNumCmd = oNumCmd.Substring(0, Math.Min(5, oNumCmd.Length));
                if (oNumCmd.StartsWith("O"))
                {
                    // For "O12A", TryParse fails and the name is left as it was. For "O0007", the
                    // result is "O7" plus the string-table suffix.
                    if (int.TryParse(oNumCmd.Substring(1), out var programNumber))
                    {
                        // _fileName keeps this value after the upload, so the next upload proposes
                        // it again unless a new O number is found.
                        _fileName = oNum = $"O{programNumber}{StringTable.GetString299()}";
                    }
                }

                // PIC2000 controllers upload into the device FilePath, under a name the user can
                // edit in the input dialog.
                if (FocasEnum.GetFuncType(_device.ControllerType) == FuncType.Func3)
                {
                    // The dialog edits a copy, so _fileName is left untouched by whatever the user
                    // types.
                    var fileName = _fileName;
                    // Cancelling the name dialog ends the upload with no message.
                    if (UIInputDialog.ShowInputStringDialog(this, ref fileName, true, StringTable.GetString384(), true, 1000))
                    {
                        var isOverWrite = false;

                        var overWriteFileName = string.Empty;
                        // Duplicate handling only runs when an O number was found. Files on the
                        // machine are grouped by name. When the new name already exists, the
                        // setting decides the outcome. It can overwrite without asking, overwrite
                        // after the user confirms, or cancel the upload. The target is the file
                        // carrying the same O number if there is one, otherwise the first file
                        // under that name.
                        if (!string.IsNullOrEmpty(oNum))
                        {
                            // Names are read from _remoteRootPath and grouped by
                            // CommonUtil.GetFileNameList into a dictionary. It is keyed by the
                            // name that GetFileName derives.
                            var fileNames = await _handler.GetFileNameListAsync(_device.IP, _device.Port, _remoteRootPath, StringTable.GetString5());
                            var allFileName = CommonUtil.GetFileNameList(fileNames);
                            // The key is derived from the name the user confirmed, so an edited
                            // name is what gets checked.
                            var newFileName = CommonUtil.GetFileName(fileName);

                            // When no remote file shares that key, the upload goes ahead with
                            // isOverWrite false and an empty target name.
                            if (allFileName.ContainsKey(newFileName))
                            {
                                if (_ncSetting.NCFileNameDupli == nameof(NCFileNameDupliEnum.COVER))
                                {
                                    isOverWrite = true;
                                    var currentFileNames = allFileName[newFileName];
                                    if (currentFileNames.Contains(oNum))
                                    {
                                        overWriteFileName = oNum;
                                    }
                                    else
                                    {
                                        overWriteFileName = currentFileNames[0];
                                    }
                                }
                                else if (_ncSetting.NCFileNameDupli == nameof(NCFileNameDupliEnum.PROMPT))
                                {
                                    if (FormEx.ShowAskDialog2(this, $"发现 {oNum} 相同编号文件已经存在，是否覆盖？", true, UIMessageDialogButtons.Cancel))
                                    {
                                        isOverWrite = true;
                                        var currentFileNames = allFileName[newFileName];
                                        if (currentFileNames.Contains(oNum))
                                        {
                                            overWriteFileName = oNum;
                                        }
                                        else
                                        {
                                            overWriteFileName = currentFileNames[0];
                                        }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    // Any other duplicate setting cancels the upload without a
                                    // message.
                                    return;
                                }
                            }
                        }
                        // After a successful upload the first root node is re-expanded, so the
                        // remote list shows the new file.
                        var ret = await _handler.UpLoadFileNewAsync(_device.IP, _device.Port, txtData, _device.FilePath, fileName, isOverWrite, overWriteFileName, _device.ControllerType);
                        if (ret.Item1)
                        {
                            FormEx.ShowSuccessTip(this, "上传成功！");
                            // Nodes[0] is the first root built by LoadTreeView. It is re-expanded
                            // only when its Tag is a folder.
                            RefreshRemoteNode(this.tv_NCFileList.Nodes[0]);
                        }
                        else
                        {
                            FormEx.ShowErrorDialog2(this, ret.Item2, false);
                        }
                    }
                }
                else
                {
                    // Non-PIC2000 FOCAS machines choose the target folder, name and overwrite
                    // choice in SelectNCPath. Only a confirmed dialog (IsOK) leads to an upload.
                    using var frm = new SelectNCPath(this._fileNodes, _handler, _device.IP, _device.Port, _fileName, _ncSetting.NCFileNameDupli, oNum, _remoteRootPath, _device.ControllerBrand, _device.ControllerType);
                    frm.Render();
                    // ShowDialog blocks until the user closes the dialog. The using declaration
                    // disposes it when this branch ends.
                    frm.ShowDialog();

                    if (frm.IsOK)
                    {
                        // Here the upload target is the folder chosen in the dialog, not the
                        // device FilePath.
                        var ret = await _handler.UpLoadFileNewAsync(_device.IP, _device.Port, txtData, frm.FilePath, frm.FileName, frm.IsOverWrite, frm.OverWriteFileName, _device.ControllerType);
                        if (ret.Item1)
                        {
                            FormEx.ShowSuccessTip(this, "上传成功！");
                            // The tree node for the folder chosen in the dialog is found and
                            // re-expanded, so the new file shows up. If it is not found, nothing
                            // is refreshed.
                            if (FindTreeNode(frm.SelectedNodeData, this.tv_NCFileList.Nodes[0], out var folderNode))
                            {
                                RefreshRemoteNode(folderNode);
                            }
                        }
                        else
                        {
                            FormEx.ShowErrorDialog2(this, ret.Item2, false);
                        }
                    }
                }
            }
            else if (_device.ControllerBrand == ((int)ControllerBrandEnum.马扎克).ToString()
                || _device.ControllerBrand == ((int)ControllerBrandEnum.大隈).ToString()
                || _device.ControllerBrand == ((int)ControllerBrandEnum.海德汉).ToString()
                )
            {
                // The same O-number parsing as above updates only the proposed name.
                var oNumCmd = txtData.TrimStart().TrimStart('%').TrimStart();
                oNumCmd = oNumCmd.Substring(0, Math.Min(5, oNumCmd.Length));
                if (oNumCmd.StartsWith("O"))
                {
                    if (int.TryParse(oNumCmd.Substring(1), out var programNumber))
                    {
                        _fileName = $"O{programNumber}{StringTable.GetString299()}";
                    }
                }

                // An empty O number is passed to SelectNCPath for these controller brands.
                using var frm = new SelectNCPath(this._fileNodes, _handler, _device.IP, _device.Port, _fileName, _ncSetting.NCFileNameDupli, string.Empty, _remoteRootPath, _device.ControllerBrand, _device.ControllerType);
                frm.Render();
                frm.ShowDialog();
                if (frm.IsOK)
                {
                    var ret = await _handler.UpLoadFileNewAsync(_device.IP, _device.Port, txtData, frm.FilePath, frm.FileName, frm.IsOverWrite, frm.OverWriteFileName, _device.ControllerType);
                    if (ret.Item1)
                    {
                        FormEx.ShowSuccessTip(this, "上传成功！");
                        if (FindTreeNode(frm.SelectedNodeData, this.tv_NCFileList.Nodes[0], out var folderNode))
                        {
                            RefreshRemoteNode(folderNode);
                        }
                    }
                    else
                    {
                        FormEx.ShowErrorDialog2(this, ret.Item2, false);
                    }
                }
            }
            else
            {
                // ControllerBrandEnum.三菱, ControllerBrandEnum.凯恩帝 and any brand not listed above
                // use this branch. It asks for a name, checks it against the names in
                // _remoteRootPath and uploads into the device FilePath.
                var oNumCmd = txtData.TrimStart().TrimStart('%').TrimStart();
                oNumCmd = oNumCmd.Substring(0, Math.Min(5, oNumCmd.Length));
                if (oNumCmd.StartsWith("O"))
                {
                    if (int.TryParse(oNumCmd.Substring(1), out var programNumber))
                    {
                        _fileName = $"O{programNumber}{StringTable.GetString299()}";
                    }
                }
                var fileName = _fileName;
                // Cancelling the name dialog ends the upload. The name list is requested only
                // after a confirmed name.
                if (UIInputDialog.ShowInputStringDialog(this, ref fileName, true, StringTable.GetString384(), true, 1000))
                {
                    // Unlike the first brand branch, this listing passes ControllerType. The check
                    // is whether the returned names contain the confirmed name.
                    var fileNames = await _handler.GetFileNameListAsync(_device.IP, _device.Port, _remoteRootPath, _device.ControllerType);
                    // In this branch the upload always asks for overwrite. It is cancelled when
                    // the name exists and the setting is EXIT, or when the setting is PROMPT and
                    // the user declines. Any other setting, such as COVER, uploads over the
                    // existing file.
                    if (fileNames.Contains(fileName))
                    {
                        if (_ncSetting.NCFileNameDupli == nameof(NCFileNameDupliEnum.PROMPT)
                            && !FormEx.ShowAskDialog2(this, $"发现 {fileName} 相同编号文件已经存在，是否覆盖？", true, UIMessageDialogButtons.Cancel))
                        {
                            return;
                        }
                        if (_ncSetting.NCFileNameDupli == nameof(NCFileNameDupliEnum.EXIT))
                        {
                            return;
                        }
                    }
                    var ret = await _handler.UpLoadFileNewAsync(_device.IP, _device.Port, txtData, _device.FilePath, fileName, true, StringTable.GetString5(), _device.ControllerType);
                    if (ret.Item1)
                    {
                        FormEx.ShowSuccessTip(this, "上传成功！");
                        // This branch refreshes the first root node, because it uploads into the
                        // device FilePath rather than a chosen folder.
                        RefreshRemoteNode(this.tv_NCFileList.Nodes[0]);
                    }
                    else
                    {
                        FormEx.ShowErrorDialog2(this, ret.Item2, false);
                    }
                }
            }
        }

        /// <summary>
        /// This finds the tree node whose Tag is fileNodeData, comparing with ==. It checks the
        /// starting node itself first, then goes down only into nodes whose FilePath is a prefix of
        /// the target's. Any exception is swallowed and the result is false with childNode null.
        /// </summary>
        private bool FindTreeNode(FileNodeData fileNodeData, TreeNode node, out TreeNode childNode)
        {
            var found = false;

            childNode = null;
            try
            {
                // A null target, a null start node or a null child collection returns false at
                // once.
                if (fileNodeData == null || node == null || node.Nodes == null)
                {
                    return false;
                }

                FileNodeData tag = node.Tag as FileNodeData;
                if (tag != null && tag == fileNodeData)
                {
                    childNode = node;
                    return true;
                }

                foreach (TreeNode n in node.Nodes)
                {
                    var tagN = n.Tag as FileNodeData;
                    if (tagN != null)
                    {
                        if (tagN == fileNodeData)
                        {
                            childNode = n;
                            break;
                        }
                        else if (fileNodeData.FilePath.StartsWith(tagN.FilePath))
                        {
                            childNode = FindTreeNode(fileNodeData, n);
                            if (childNode != null)
                            {
                                break;
                            }
                        }
                    }
                }
                if (childNode != null)
                {
                    found = true;
                }
            }
            catch (Exception)
            {

            }
            return found;
        }

        /// <summary>
        /// This is the recursive step of the search above, without the try/catch or the check on
        /// the starting node. It returns null when nothing is found.
        /// </summary>
        private TreeNode FindTreeNode(FileNodeData fileNodeData, TreeNode node)
        {
            TreeNode childNode = null;

            if (node.Nodes != null)
            {
                foreach (TreeNode n in node.Nodes)
                {
                    FileNodeData tagN = n.Tag as FileNodeData;
                    if (tagN != null)
                    {
                        if (tagN == fileNodeData)
                        {
                            childNode = n;
                            break;
                        }
                        else if (fileNodeData.FilePath.StartsWith(tagN.FilePath))
                        {
                            childNode = FindTreeNode(fileNodeData, n);
                            if (childNode != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return childNode;
        }

        private void btn_PrintResult_Click(object sender, EventArgs e)
        {
            // A QR image exists only after a local file that exists has been selected.
            var image = pic_NCPrintInfo.Image;
            if (image != null)
            {
                using (var frm = new ShowPicture(StringTable.GetString5(), image))
                {
                    frm.Render();
                    FormEx.ShowDialogWithMask(frm);
                }
            }
            else
            {
                FormEx.ShowWarningTip(this, StringTable.GetString301());
            }
        }

        private void btn_SavePrintResult_Click(object sender, EventArgs e)
        {
            var image = pic_NCPrintInfo.Image;
            if (image == null)
            {
                FormEx.ShowWarningTip(this, StringTable.GetString301());
                return;
            }
            // The QR file name is built from the local path. Separators are replaced so the path
            // becomes one file name. It is then cut at the last GetString303() marker when that
            // marker is not at the start.
            var fileName = lb_LPath.Text?.Replace(StringTable.GetString4() + _separator, StringTable.GetString302())
                .Replace(_separator, StringTable.GetString131()) ?? StringTable.GetString5();
            if (!string.IsNullOrEmpty(fileName))
            {
                var index = fileName.LastIndexOf(StringTable.GetString303());
                if (index > 0)
                {
                    fileName = fileName.Substring(0, index);
                }
            }
            // The dialog starts in NCQRLocalPath, which is a separate setting from the NC file
            // folder.
            if (FormMaskExtensions.SaveDialog(ref fileName, StringTable.GetString304(), StringTable.GetString305(), _ncSetting.NCQRLocalPath))
            {
                // The extension is upper-cased before the comparison. When it matches
                // GetString306(), the image is written through PDFUtil. Otherwise Image.Save picks
                // the format from the extension.
                var extension = Path.GetExtension(fileName).ToUpper();
                // Path.GetExtension includes the leading dot, and the upper-cased result is
                // compared with GetString306 as it is.
                if (extension == StringTable.GetString306())
                {
                    // On failure PDFUtil gives a message, which is shown and ends the save. On
                    // success no tip is shown.
                    if (!PDFUtil.SaveAsPDF(image, fileName, _logger, out var msg))
                    {
                        FormEx.ShowWarningTip(this, StringTable.GetString307() + msg);
                        return;
                    }
                }
                else
                {
                    image.Save(fileName);
                }
            }
        }

        private void btn_PrintingResult_Click(object sender, EventArgs e)
        {
            var image = pic_NCPrintInfo.Image;
            if (image == null)
            {
                FormEx.ShowWarningTip(this, StringTable.GetString301());
                return;
            }
            var pdg = new System.Windows.Forms.PrintDialog();
            pdg.Document = _printDocument;

            // The configured default printer is preselected, and the user can still change it in
            // the dialog.
            if (_ncSetting != null && !string.IsNullOrEmpty(_ncSetting.DefaultPrinter))
            {
                // Only a non-empty DefaultPrinter is applied. The _ncSetting check covers a click
                // made before the local tree loaded.
                pdg.PrinterSettings.PrinterName = _ncSetting.DefaultPrinter;
            }
            if (pdg.ShowDialog() == DialogResult.OK)
            {
                // Print raises PrintPage, and Doc_PrintPage leaves HasMorePages at its default of
                // false, so one page is printed.
                _printDocument.Print();
            }
        }

        /// <summary>
        /// The QR image is stretched to the page's margin rectangle, starting at 0,0. Its aspect
        /// ratio is not kept.
        /// </summary>
        private void Doc_PrintPage(object sender, PrintPageEventArgs e)
        {
            var image = pic_NCPrintInfo.Image;
            if (image != null)
            {
                e.Graphics.DrawImage(image, 0, 0, e.MarginBounds.Width, e.MarginBounds.Height);
            }
        }

        /// <summary>
        /// _canRefresh blocks a second reconnect while one is still loading. It becomes true again
        /// only in the success and error helpers of the tree load.
        /// </summary>
        private async void btn_ConnectNC_Click(object sender, EventArgs e)
        {
            if (!_canRefresh)
            {
                return;
            }
            _canRefresh = false;
            await FormMaskExtensions.ShowMaskAsync(this, ConnectNC, true, null, 200, StringTable.GetString5());
        }

        /// <summary>
        /// The tree is cleared and any open connection is closed before the load starts again from
        /// scratch.
        /// </summary>
        private async Task ConnectNC()
        {
            this.tv_NCFileList.Nodes.Clear();
            // 断开连接
            if (_handler is IDisconnect disconnect)
            {
                // Only handlers that implement IDisconnect are disconnected. Any other handler
                // goes straight to the new load.
                disconnect.Disconnect();
            }

            // ReadFileAsyc clears _canRefresh again and starts the remote load under a mask.
            await ReadFileAsyc();
        }

        /// <summary>
        /// The same checks as the local upload apply: a path must be selected, and it must not be a
        /// folder ending in a separator.
        /// </summary>
        private void btn_LoadLocalFile_Click(object sender, EventArgs e)
        {
            var tag = lb_LPath.Text;
            if (tag == string.Empty)
            {
                FormEx.ShowWarningTip(this, "请选择要加载的文件!");
                return;
            }
            if (tag.EndsWith(_separator))
            {
                FormEx.ShowWarningTip(this, "请选择要加载的文件!");
                return;
            }
            // Only the path label is used, so the local node selected last decides which file is
            // opened.
            LoadSelectedFile(tag);
        }

        /// <summary>
        /// Holds imageList1 and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private UILabel lb_IPTitle;
        private UILabel lb_PortTitle;
        private UILabel lb_NCDisConnect;
        private UILabel lb_NCPathTitle;
        private UILabel lb_NCFileNextPath;
        private UILabel lb_NCFileNameTitle;
        private UILabel lb_NCFileNextName;
        private UILabel lb_NCFileNextNote;
        private UILabel lb_NCNoteTitle;
        private UILabel lb_NCFileNextType;
        private UILabel lb_NCSizeTitle;
        private UILabel lb_NCFileModifyTime;
        private UILabel lb_NCModifyTimeTitle;
        private UILabel lb_Port;
        private UILabel lb_IP;
        /// <summary>
        /// Remote tree. Its Tags are FileNodeData, and it shares imageList1 with the local tree, so
        /// icon indexes mean the same in both.
        /// </summary>
        private TreeView tv_NCFileList;
        /// <summary>
        /// Filled with six blank 16 by 16 bitmaps keyed from the string table, so every icon index
        /// used on this page draws an empty image.
        /// </summary>
        private ImageList imageList1;
        private UIButton btn_DownloadNCFile;
        private UIButton btn_DeleteNCFile;
        private UILine uiLine_Left;
        private UIButton btn_UploadMemoryNC;
        private UIButton btn_UploadNC;
        /// <summary>
        /// Local tree. Its Tags are path strings: folders end with a separator, files do not, and
        /// the root and placeholders have no path.
        /// </summary>
        private TreeView tv_LocalFileList;
        private UILabel lb_LModifyTime;
        private UILabel lb_LModifyTimeTitle;
        private UILabel lb_LSize;
        private UILabel lb_LSizeTitle;
        private UILabel lb_LFileNameTitle;
        /// <summary>
        /// Also holds page state: the local upload and the load button read the selected local path
        /// from this label's text.
        /// </summary>
        private UILabel lb_LPath;
        private UILabel lb_LPathTitle;
        /// <summary>
        /// Holds the program being edited. The type 0 upload and the local save both read its text.
        /// </summary>
        private UIRichTextBox rtb_NCEdit;
        private UILabel lb_LFileName;
        private UILabel lb_LocalFileTip;
        private UIButton btn_PrintResult;
        private UIButton btn_PrintingResult;
        private UIButton btn_SavePrintResult;
        /// <summary>
        /// Holds the QR image of the selected local file. Preview, save and print read it from
        /// here, and Dispose releases it.
        /// </summary>
        private PictureBox pic_NCPrintInfo;
        private UILabel lb_DeviceName;
        private UILabel lb_WorkType;
        private UIButton btn_ConnectNC;
        private UILine uiLine_Device;
        private UILine uiLine_Editor;
        private UILine uiLine_Right;
        private UILine uiLine_Local;
        private UILabel lb_FPath;
        private UIButton btn_UploadLocalNC;
        private UIButton btn_LoadLocalFile;

        /// <summary>
        /// Creates every control, sets its layout and wires the tree and button events. It also
        /// hides the inherited bottom panel with its OK and Cancel buttons. Names, texts and fonts
        /// come from StringTable.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tv_NCFileList = new TreeView();
            this.imageList1 = new ImageList(this.components);
            this.lb_IPTitle = new UILabel();
            this.lb_PortTitle = new UILabel();
            this.lb_NCDisConnect = new UILabel();
            this.lb_NCPathTitle = new UILabel();
            this.lb_NCFileNextPath = new UILabel();
            this.lb_NCFileNameTitle = new UILabel();
            this.lb_NCFileNextName = new UILabel();
            this.lb_NCFileNextNote = new UILabel();
            this.lb_NCNoteTitle = new UILabel();
            this.lb_NCFileNextType = new UILabel();
            this.lb_NCSizeTitle = new UILabel();
            this.lb_NCFileModifyTime = new UILabel();
            this.lb_NCModifyTimeTitle = new UILabel();
            this.lb_Port = new UILabel();
            this.lb_IP = new UILabel();
            this.btn_DownloadNCFile = new UIButton();
            this.btn_DeleteNCFile = new UIButton();
            this.uiLine_Left = new UILine();
            this.btn_UploadMemoryNC = new UIButton();
            this.btn_UploadNC = new UIButton();
            this.tv_LocalFileList = new TreeView();
            this.lb_LModifyTime = new UILabel();
            this.lb_LModifyTimeTitle = new UILabel();
            this.lb_LSize = new UILabel();
            this.lb_LSizeTitle = new UILabel();
            this.lb_LFileNameTitle = new UILabel();
            this.lb_LPath = new UILabel();
            this.lb_LPathTitle = new UILabel();
            this.rtb_NCEdit = new UIRichTextBox();
            this.lb_LFileName = new UILabel();
            this.lb_LocalFileTip = new UILabel();
            this.btn_PrintResult = new UIButton();
            this.btn_PrintingResult = new UIButton();
            this.btn_SavePrintResult = new UIButton();
            this.pic_NCPrintInfo = new PictureBox();
            this.lb_DeviceName = new UILabel();
            this.lb_WorkType = new UILabel();
            this.btn_ConnectNC = new UIButton();
            this.uiLine_Device = new UILine();
            this.uiLine_Editor = new UILine();
            this.uiLine_Right = new UILine();
            this.uiLine_Local = new UILine();
            this.lb_FPath = new UILabel();
            this.btn_UploadLocalNC = new UIButton();
            this.btn_LoadLocalFile = new UIButton();
            this.pnlBtm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pic_NCPrintInfo).BeginInit();
            this.SuspendLayout();

            this.pnlBtm.Location = new Point(1, 872);
            this.pnlBtm.Size = new Size(1307, 11);
            this.pnlBtm.Visible = false;

            this.btnCancel.Location = new Point(1179, 12);
            this.btnCancel.Visible = false;

            this.btnOK.Location = new Point(1064, 12);
            this.btnOK.Visible = false;

            this.tv_NCFileList.ImageIndex = 0;
            this.tv_NCFileList.ImageList = this.imageList1;
            this.tv_NCFileList.Location = new Point(23, 207);
            this.tv_NCFileList.Name = StringTable.GetString319();
            this.tv_NCFileList.SelectedImageIndex = 0;
            this.tv_NCFileList.Size = new Size(308, 393);
            this.tv_NCFileList.TabIndex = 3;
            this.tv_NCFileList.BeforeCollapse += this.tv_NCFileList_BeforeCollapse;
            this.tv_NCFileList.BeforeExpand += this.tv_NCFileList_BeforeExpand;
            this.tv_NCFileList.AfterSelect += this.tv_NCFileList_AfterSelect;
            this.tv_NCFileList.NodeMouseDoubleClick += this.tv_NCFileList_NodeMouseDoubleClick;

            this.imageList1.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList1.Images.AddRange(Enumerable.Range(0, 6).Select(i => (Image)new Bitmap(16, 16)).ToArray()); // 空白占位图标
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, StringTable.GetString321());
            this.imageList1.Images.SetKeyName(1, StringTable.GetString322());
            this.imageList1.Images.SetKeyName(2, StringTable.GetString323());
            this.imageList1.Images.SetKeyName(3, StringTable.GetString324());
            this.imageList1.Images.SetKeyName(4, StringTable.GetString325());
            this.imageList1.Images.SetKeyName(5, StringTable.GetString326());

            this.lb_IPTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_IPTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_IPTitle.Location = new Point(22, 134);
            this.lb_IPTitle.Name = StringTable.GetString32();
            this.lb_IPTitle.Size = new Size(45, 26);
            this.lb_IPTitle.TabIndex = 3;
            this.lb_IPTitle.Text = StringTable.GetString327();
            this.lb_IPTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_PortTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_PortTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_PortTitle.Location = new Point(138, 133);
            this.lb_PortTitle.Name = StringTable.GetString48();
            this.lb_PortTitle.Size = new Size(91, 29);
            this.lb_PortTitle.TabIndex = 4;
            this.lb_PortTitle.Text = StringTable.GetString328();
            this.lb_PortTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_NCDisConnect.AutoSize = true;
            this.lb_NCDisConnect.Font = new Font(StringTable.GetString93(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCDisConnect.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCDisConnect.Location = new Point(22, 174);
            this.lb_NCDisConnect.MaximumSize = new Size(308, 0);
            this.lb_NCDisConnect.Name = StringTable.GetString329();
            this.lb_NCDisConnect.Size = new Size(89, 18);
            this.lb_NCDisConnect.TabIndex = 5;
            this.lb_NCDisConnect.Text = StringTable.GetString329();
            this.lb_NCDisConnect.TextAlign = ContentAlignment.MiddleLeft;
            this.lb_NCDisConnect.Visible = false;

            this.lb_NCPathTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCPathTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCPathTitle.Location = new Point(25, 609);
            this.lb_NCPathTitle.Name = StringTable.GetString13();
            this.lb_NCPathTitle.Size = new Size(109, 26);
            this.lb_NCPathTitle.TabIndex = 6;
            this.lb_NCPathTitle.Text = StringTable.GetString330();
            this.lb_NCPathTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_NCFileNextPath.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCFileNextPath.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCFileNextPath.Location = new Point(140, 609);
            this.lb_NCFileNextPath.Name = StringTable.GetString331();
            this.lb_NCFileNextPath.Size = new Size(191, 47);
            this.lb_NCFileNextPath.TabIndex = 7;
            this.lb_NCFileNextPath.Text = StringTable.GetString331();

            this.lb_NCFileNameTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCFileNameTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCFileNameTitle.Location = new Point(2, 645);
            this.lb_NCFileNameTitle.Name = StringTable.GetString15();
            this.lb_NCFileNameTitle.Size = new Size(132, 22);
            this.lb_NCFileNameTitle.TabIndex = 8;
            this.lb_NCFileNameTitle.Text = StringTable.GetString332();
            this.lb_NCFileNameTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_NCFileNextName.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCFileNextName.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCFileNextName.Location = new Point(140, 645);
            this.lb_NCFileNextName.Name = StringTable.GetString333();
            this.lb_NCFileNextName.Size = new Size(180, 22);
            this.lb_NCFileNextName.TabIndex = 9;
            this.lb_NCFileNextName.Text = StringTable.GetString333();

            this.lb_NCFileNextNote.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCFileNextNote.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCFileNextNote.Location = new Point(140, 679);
            this.lb_NCFileNextNote.Name = StringTable.GetString334();
            this.lb_NCFileNextNote.Size = new Size(191, 45);
            this.lb_NCFileNextNote.TabIndex = 11;
            this.lb_NCFileNextNote.Text = StringTable.GetString334();

            this.lb_NCNoteTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCNoteTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCNoteTitle.Location = new Point(63, 678);
            this.lb_NCNoteTitle.Name = StringTable.GetString19();
            this.lb_NCNoteTitle.Size = new Size(71, 22);
            this.lb_NCNoteTitle.TabIndex = 10;
            this.lb_NCNoteTitle.Text = StringTable.GetString335();
            this.lb_NCNoteTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_NCFileNextType.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCFileNextType.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCFileNextType.Location = new Point(140, 712);
            this.lb_NCFileNextType.Name = StringTable.GetString336();
            this.lb_NCFileNextType.Size = new Size(180, 22);
            this.lb_NCFileNextType.TabIndex = 13;
            this.lb_NCFileNextType.Text = StringTable.GetString336();

            this.lb_NCSizeTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCSizeTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCSizeTitle.Location = new Point(63, 711);
            this.lb_NCSizeTitle.Name = StringTable.GetString23();
            this.lb_NCSizeTitle.Size = new Size(71, 22);
            this.lb_NCSizeTitle.TabIndex = 12;
            this.lb_NCSizeTitle.Text = StringTable.GetString337();
            this.lb_NCSizeTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_NCFileModifyTime.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCFileModifyTime.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCFileModifyTime.Location = new Point(140, 743);
            this.lb_NCFileModifyTime.Name = StringTable.GetString338();
            this.lb_NCFileModifyTime.Size = new Size(180, 22);
            this.lb_NCFileModifyTime.TabIndex = 15;
            this.lb_NCFileModifyTime.Text = StringTable.GetString338();

            this.lb_NCModifyTimeTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_NCModifyTimeTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_NCModifyTimeTitle.Location = new Point(25, 742);
            this.lb_NCModifyTimeTitle.Name = StringTable.GetString56();
            this.lb_NCModifyTimeTitle.Size = new Size(109, 22);
            this.lb_NCModifyTimeTitle.TabIndex = 14;
            this.lb_NCModifyTimeTitle.Text = StringTable.GetString339();
            this.lb_NCModifyTimeTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_Port.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_Port.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_Port.Location = new Point(224, 133);
            this.lb_Port.Name = StringTable.GetString340();
            this.lb_Port.Size = new Size(61, 27);
            this.lb_Port.TabIndex = 17;
            this.lb_Port.Text = StringTable.GetString340();
            this.lb_Port.TextAlign = ContentAlignment.MiddleLeft;

            this.lb_IP.AutoSize = true;
            this.lb_IP.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_IP.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_IP.Location = new Point(62, 137);
            this.lb_IP.Name = StringTable.GetString341();
            this.lb_IP.Size = new Size(54, 21);
            this.lb_IP.TabIndex = 16;
            this.lb_IP.Text = StringTable.GetString341();
            this.lb_IP.TextAlign = ContentAlignment.MiddleLeft;

            this.btn_DownloadNCFile.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_DownloadNCFile.Location = new Point(63, 789);
            this.btn_DownloadNCFile.MinimumSize = new Size(1, 1);
            this.btn_DownloadNCFile.Name = StringTable.GetString342();
            this.btn_DownloadNCFile.Size = new Size(78, 45);
            this.btn_DownloadNCFile.TabIndex = 21;
            this.btn_DownloadNCFile.Text = StringTable.GetString343();
            this.btn_DownloadNCFile.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_DownloadNCFile.Click += this.btn_DownloadNCFile_Click;

            this.btn_DeleteNCFile.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_DeleteNCFile.Location = new Point(207, 789);
            this.btn_DeleteNCFile.MinimumSize = new Size(1, 1);
            this.btn_DeleteNCFile.Name = StringTable.GetString344();
            this.btn_DeleteNCFile.Size = new Size(78, 45);
            this.btn_DeleteNCFile.TabIndex = 22;
            this.btn_DeleteNCFile.Text = StringTable.GetString345();
            this.btn_DeleteNCFile.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_DeleteNCFile.Click += this.btn_DeleteNCFile_Click;

            this.uiLine_Left.BackColor = Color.Transparent;
            this.uiLine_Left.Direction = UILine.LineDirection.Vertical;
            this.uiLine_Left.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.uiLine_Left.ForeColor = Color.FromArgb(48, 48, 48);
            this.uiLine_Left.Location = new Point(334, 44);
            this.uiLine_Left.MinimumSize = new Size(1, 1);
            this.uiLine_Left.Name = StringTable.GetString346();
            this.uiLine_Left.Size = new Size(21, 815);
            this.uiLine_Left.TabIndex = 23;
            this.uiLine_Left.Text = StringTable.GetString346();

            this.btn_UploadMemoryNC.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_UploadMemoryNC.Location = new Point(468, 789);
            this.btn_UploadMemoryNC.MinimumSize = new Size(1, 1);
            this.btn_UploadMemoryNC.Name = StringTable.GetString347();
            this.btn_UploadMemoryNC.Size = new Size(128, 45);
            this.btn_UploadMemoryNC.TabIndex = 26;
            this.btn_UploadMemoryNC.Text = StringTable.GetString348();
            this.btn_UploadMemoryNC.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_UploadMemoryNC.Click += this.btn_UploadMemoryNC_Click;

            this.btn_UploadNC.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_UploadNC.Location = new Point(717, 789);
            this.btn_UploadNC.MinimumSize = new Size(1, 1);
            this.btn_UploadNC.Name = StringTable.GetString349();
            this.btn_UploadNC.Size = new Size(130, 45);
            this.btn_UploadNC.TabIndex = 25;
            this.btn_UploadNC.Text = StringTable.GetString350();
            this.btn_UploadNC.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_UploadNC.Click += this.btn_UploadNC_Click;

            this.tv_LocalFileList.ImageIndex = 0;
            this.tv_LocalFileList.ImageList = this.imageList1;
            this.tv_LocalFileList.Location = new Point(964, 106);
            this.tv_LocalFileList.Name = StringTable.GetString351();
            this.tv_LocalFileList.SelectedImageIndex = 0;
            this.tv_LocalFileList.Size = new Size(308, 327);
            this.tv_LocalFileList.TabIndex = 27;
            this.tv_LocalFileList.BeforeCollapse += this.tv_LocalFileList_BeforeCollapse;
            this.tv_LocalFileList.BeforeExpand += this.tv_LocalFileList_BeforeExpand;
            this.tv_LocalFileList.AfterSelect += this.tv_LocalFileList_AfterSelect;
            this.tv_LocalFileList.NodeMouseDoubleClick += this.tv_LocalFileList_NodeMouseDoubleClick;

            this.lb_LModifyTime.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LModifyTime.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LModifyTime.Location = new Point(1079, 536);
            this.lb_LModifyTime.Name = StringTable.GetString352();
            this.lb_LModifyTime.Size = new Size(180, 22);
            this.lb_LModifyTime.TabIndex = 44;
            this.lb_LModifyTime.Text = StringTable.GetString352();

            this.lb_LModifyTimeTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LModifyTimeTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LModifyTimeTitle.Location = new Point(964, 535);
            this.lb_LModifyTimeTitle.Name = StringTable.GetString168();
            this.lb_LModifyTimeTitle.Size = new Size(109, 22);
            this.lb_LModifyTimeTitle.TabIndex = 43;
            this.lb_LModifyTimeTitle.Text = StringTable.GetString339();
            this.lb_LModifyTimeTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_LSize.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LSize.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LSize.Location = new Point(1079, 508);
            this.lb_LSize.Name = StringTable.GetString353();
            this.lb_LSize.Size = new Size(180, 22);
            this.lb_LSize.TabIndex = 42;
            this.lb_LSize.Text = StringTable.GetString353();

            this.lb_LSizeTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LSizeTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LSizeTitle.Location = new Point(1002, 507);
            this.lb_LSizeTitle.Name = StringTable.GetString259();
            this.lb_LSizeTitle.Size = new Size(71, 22);
            this.lb_LSizeTitle.TabIndex = 41;
            this.lb_LSizeTitle.Text = StringTable.GetString337();
            this.lb_LSizeTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_LFileNameTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LFileNameTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LFileNameTitle.Location = new Point(941, 477);
            this.lb_LFileNameTitle.Name = StringTable.GetString261();
            this.lb_LFileNameTitle.Size = new Size(132, 22);
            this.lb_LFileNameTitle.TabIndex = 39;
            this.lb_LFileNameTitle.Text = StringTable.GetString332();
            this.lb_LFileNameTitle.TextAlign = ContentAlignment.MiddleRight;

            this.lb_LPath.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LPath.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LPath.Location = new Point(1079, 435);
            this.lb_LPath.Name = StringTable.GetString354();
            this.lb_LPath.Size = new Size(226, 43);
            this.lb_LPath.TabIndex = 38;
            this.lb_LPath.Text = StringTable.GetString354();
            this.lb_LPath.TextAlign = ContentAlignment.MiddleLeft;

            this.lb_LPathTitle.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LPathTitle.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LPathTitle.Location = new Point(964, 442);
            this.lb_LPathTitle.Name = StringTable.GetString263();
            this.lb_LPathTitle.Size = new Size(109, 26);
            this.lb_LPathTitle.TabIndex = 37;
            this.lb_LPathTitle.Text = StringTable.GetString330();
            this.lb_LPathTitle.TextAlign = ContentAlignment.MiddleRight;

            this.rtb_NCEdit.BackColor = Color.Black;
            this.rtb_NCEdit.FillColor = Color.Black;
            this.rtb_NCEdit.FillColor2 = Color.Black;
            this.rtb_NCEdit.FillDisableColor = Color.Black;
            this.rtb_NCEdit.Font = new Font(StringTable.GetString355(), 24F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rtb_NCEdit.ForeColor = Color.White;
            this.rtb_NCEdit.Location = new Point(365, 106);
            this.rtb_NCEdit.Margin = new Padding(4, 5, 4, 5);
            this.rtb_NCEdit.MinimumSize = new Size(1, 1);
            this.rtb_NCEdit.Name = StringTable.GetString356();
            this.rtb_NCEdit.Padding = new Padding(2);
            this.rtb_NCEdit.ScrollBarBackColor = Color.DimGray;
            this.rtb_NCEdit.ScrollBarColor = Color.Silver;
            this.rtb_NCEdit.ScrollBarStyleInherited = false;
            this.rtb_NCEdit.ShowText = false;
            this.rtb_NCEdit.Size = new Size(556, 659);
            this.rtb_NCEdit.TabIndex = 18;
            this.rtb_NCEdit.TextAlignment = ContentAlignment.MiddleCenter;

            this.lb_LFileName.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LFileName.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LFileName.Location = new Point(1078, 478);
            this.lb_LFileName.Name = StringTable.GetString357();
            this.lb_LFileName.Size = new Size(180, 22);
            this.lb_LFileName.TabIndex = 45;
            this.lb_LFileName.Text = StringTable.GetString357();

            this.lb_LocalFileTip.AutoSize = true;
            this.lb_LocalFileTip.BackColor = Color.Transparent;
            this.lb_LocalFileTip.Font = new Font(StringTable.GetString93(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_LocalFileTip.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_LocalFileTip.Location = new Point(964, 74);
            this.lb_LocalFileTip.MaximumSize = new Size(308, 0);
            this.lb_LocalFileTip.Name = StringTable.GetString358();
            this.lb_LocalFileTip.Size = new Size(134, 18);
            this.lb_LocalFileTip.TabIndex = 28;
            this.lb_LocalFileTip.Text = StringTable.GetString358();
            this.lb_LocalFileTip.Visible = false;

            this.btn_PrintResult.Font = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_PrintResult.Location = new Point(963, 792);
            this.btn_PrintResult.MinimumSize = new Size(1, 1);
            this.btn_PrintResult.Name = StringTable.GetString359();
            this.btn_PrintResult.Size = new Size(87, 37);
            this.btn_PrintResult.TabIndex = 47;
            this.btn_PrintResult.Text = StringTable.GetString360();
            this.btn_PrintResult.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_PrintResult.Click += this.btn_PrintResult_Click;

            this.btn_PrintingResult.Font = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_PrintingResult.Location = new Point(1078, 792);
            this.btn_PrintingResult.MinimumSize = new Size(1, 1);
            this.btn_PrintingResult.Name = StringTable.GetString361();
            this.btn_PrintingResult.Size = new Size(87, 37);
            this.btn_PrintingResult.TabIndex = 48;
            this.btn_PrintingResult.Text = StringTable.GetString362();
            this.btn_PrintingResult.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_PrintingResult.Click += this.btn_PrintingResult_Click;

            this.btn_SavePrintResult.Font = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_SavePrintResult.Location = new Point(1193, 792);
            this.btn_SavePrintResult.MinimumSize = new Size(1, 1);
            this.btn_SavePrintResult.Name = StringTable.GetString363();
            this.btn_SavePrintResult.Size = new Size(87, 37);
            this.btn_SavePrintResult.TabIndex = 49;
            this.btn_SavePrintResult.Text = StringTable.GetString364();
            this.btn_SavePrintResult.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_SavePrintResult.Click += this.btn_SavePrintResult_Click;

            this.pic_NCPrintInfo.Location = new Point(1028, 615);
            this.pic_NCPrintInfo.Name = StringTable.GetString29();
            this.pic_NCPrintInfo.Size = new Size(168, 168);
            this.pic_NCPrintInfo.SizeMode = PictureBoxSizeMode.Zoom;
            this.pic_NCPrintInfo.TabIndex = 50;
            this.pic_NCPrintInfo.TabStop = false;

            this.lb_DeviceName.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_DeviceName.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_DeviceName.Location = new Point(22, 71);
            this.lb_DeviceName.Name = StringTable.GetString365();
            this.lb_DeviceName.Size = new Size(306, 26);
            this.lb_DeviceName.TabIndex = 51;
            this.lb_DeviceName.Text = StringTable.GetString365();
            this.lb_DeviceName.TextAlign = ContentAlignment.MiddleLeft;

            this.lb_WorkType.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lb_WorkType.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_WorkType.Location = new Point(22, 99);
            this.lb_WorkType.Name = StringTable.GetString366();
            this.lb_WorkType.Size = new Size(306, 26);
            this.lb_WorkType.TabIndex = 52;
            this.lb_WorkType.Text = StringTable.GetString366();
            this.lb_WorkType.TextAlign = ContentAlignment.MiddleLeft;

            this.btn_ConnectNC.Font = new Font(StringTable.GetString93(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_ConnectNC.Location = new Point(284, 131);
            this.btn_ConnectNC.MinimumSize = new Size(1, 1);
            this.btn_ConnectNC.Name = StringTable.GetString367();
            this.btn_ConnectNC.Size = new Size(47, 29);
            this.btn_ConnectNC.TabIndex = 53;
            this.btn_ConnectNC.Text = StringTable.GetString368();
            this.btn_ConnectNC.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_ConnectNC.Click += this.btn_ConnectNC_Click;

            this.uiLine_Device.BackColor = Color.Transparent;
            this.uiLine_Device.Font = new Font(StringTable.GetString93(), 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.uiLine_Device.ForeColor = Color.FromArgb(48, 48, 48);
            this.uiLine_Device.Location = new Point(23, 35);
            this.uiLine_Device.MinimumSize = new Size(1, 1);
            this.uiLine_Device.Name = StringTable.GetString369();
            this.uiLine_Device.Size = new Size(308, 33);
            this.uiLine_Device.TabIndex = 54;
            this.uiLine_Device.Text = StringTable.GetString370();

            this.uiLine_Editor.BackColor = Color.Transparent;
            this.uiLine_Editor.Font = new Font(StringTable.GetString93(), 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.uiLine_Editor.ForeColor = Color.FromArgb(48, 48, 48);
            this.uiLine_Editor.Location = new Point(352, 36);
            this.uiLine_Editor.MinimumSize = new Size(1, 1);
            this.uiLine_Editor.Name = StringTable.GetString371();
            this.uiLine_Editor.Size = new Size(581, 33);
            this.uiLine_Editor.TabIndex = 56;
            this.uiLine_Editor.Text = StringTable.GetString372();

            this.uiLine_Right.BackColor = Color.Transparent;
            this.uiLine_Right.Direction = UILine.LineDirection.Vertical;
            this.uiLine_Right.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.uiLine_Right.ForeColor = Color.FromArgb(48, 48, 48);
            this.uiLine_Right.Location = new Point(928, 44);
            this.uiLine_Right.MinimumSize = new Size(1, 1);
            this.uiLine_Right.Name = StringTable.GetString373();
            this.uiLine_Right.Size = new Size(21, 815);
            this.uiLine_Right.TabIndex = 57;
            this.uiLine_Right.Text = StringTable.GetString373();

            this.uiLine_Local.BackColor = Color.Transparent;
            this.uiLine_Local.Font = new Font(StringTable.GetString93(), 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.uiLine_Local.ForeColor = Color.FromArgb(48, 48, 48);
            this.uiLine_Local.Location = new Point(948, 36);
            this.uiLine_Local.MinimumSize = new Size(1, 1);
            this.uiLine_Local.Name = StringTable.GetString374();
            this.uiLine_Local.Size = new Size(345, 33);
            this.uiLine_Local.TabIndex = 58;
            this.uiLine_Local.Text = StringTable.GetString375();

            this.lb_FPath.AutoSize = true;
            this.lb_FPath.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.lb_FPath.ForeColor = Color.FromArgb(48, 48, 48);
            this.lb_FPath.Location = new Point(365, 74);
            this.lb_FPath.MaximumSize = new Size(556, 0);
            this.lb_FPath.Name = StringTable.GetString376();
            this.lb_FPath.Size = new Size(166, 21);
            this.lb_FPath.TabIndex = 5;
            this.lb_FPath.Text = StringTable.GetString376();
            this.lb_FPath.TextAlign = ContentAlignment.MiddleLeft;

            this.btn_UploadLocalNC.Font = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_UploadLocalNC.Location = new Point(986, 569);
            this.btn_UploadLocalNC.MinimumSize = new Size(1, 1);
            this.btn_UploadLocalNC.Name = StringTable.GetString377();
            this.btn_UploadLocalNC.Size = new Size(87, 37);
            this.btn_UploadLocalNC.TabIndex = 59;
            this.btn_UploadLocalNC.Text = StringTable.GetString378();
            this.btn_UploadLocalNC.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_UploadLocalNC.Click += this.btn_UploadLocalNC_Click;

            this.btn_LoadLocalFile.Font = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_LoadLocalFile.Location = new Point(1171, 569);
            this.btn_LoadLocalFile.MinimumSize = new Size(1, 1);
            this.btn_LoadLocalFile.Name = StringTable.GetString379();
            this.btn_LoadLocalFile.Size = new Size(87, 37);
            this.btn_LoadLocalFile.TabIndex = 60;
            this.btn_LoadLocalFile.Text = StringTable.GetString380();
            this.btn_LoadLocalFile.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btn_LoadLocalFile.Click += this.btn_LoadLocalFile_Click;

            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoSize = true;
            this.ClientSize = new Size(1309, 886);
            this.Controls.Add(this.btn_LoadLocalFile);
            this.Controls.Add(this.btn_UploadLocalNC);
            this.Controls.Add(this.lb_FPath);
            this.Controls.Add(this.uiLine_Local);
            this.Controls.Add(this.uiLine_Right);
            this.Controls.Add(this.uiLine_Editor);
            this.Controls.Add(this.uiLine_Device);
            this.Controls.Add(this.btn_ConnectNC);
            this.Controls.Add(this.lb_WorkType);
            this.Controls.Add(this.lb_DeviceName);
            this.Controls.Add(this.pic_NCPrintInfo);
            this.Controls.Add(this.btn_SavePrintResult);
            this.Controls.Add(this.btn_PrintingResult);
            this.Controls.Add(this.btn_PrintResult);
            this.Controls.Add(this.lb_LFileName);
            this.Controls.Add(this.lb_LModifyTime);
            this.Controls.Add(this.lb_LModifyTimeTitle);
            this.Controls.Add(this.lb_LSize);
            this.Controls.Add(this.lb_LPathTitle);
            this.Controls.Add(this.lb_LSizeTitle);
            this.Controls.Add(this.lb_LPath);
            this.Controls.Add(this.lb_LFileNameTitle);
            this.Controls.Add(this.lb_LocalFileTip);
            this.Controls.Add(this.tv_LocalFileList);
            this.Controls.Add(this.btn_UploadMemoryNC);
            this.Controls.Add(this.btn_UploadNC);
            this.Controls.Add(this.uiLine_Left);
            this.Controls.Add(this.btn_DeleteNCFile);
            this.Controls.Add(this.btn_DownloadNCFile);
            this.Controls.Add(this.rtb_NCEdit);
            this.Controls.Add(this.lb_Port);
            this.Controls.Add(this.lb_IP);
            this.Controls.Add(this.tv_NCFileList);
            this.Controls.Add(this.lb_NCFileModifyTime);
            this.Controls.Add(this.lb_NCModifyTimeTitle);
            this.Controls.Add(this.lb_NCFileNextType);
            this.Controls.Add(this.lb_NCSizeTitle);
            this.Controls.Add(this.lb_NCFileNextNote);
            this.Controls.Add(this.lb_NCNoteTitle);
            this.Controls.Add(this.lb_NCFileNextName);
            this.Controls.Add(this.lb_NCFileNameTitle);
            this.Controls.Add(this.lb_NCFileNextPath);
            this.Controls.Add(this.lb_NCPathTitle);
            this.Controls.Add(this.lb_NCDisConnect);
            this.Controls.Add(this.lb_PortTitle);
            this.Controls.Add(this.lb_IPTitle);
            this.Name = StringTable.GetString381();
            this.Text = StringTable.GetString382();
            this.TopMost = false;
            this.Controls.SetChildIndex(this.lb_IPTitle, 0);
            this.Controls.SetChildIndex(this.lb_PortTitle, 0);
            this.Controls.SetChildIndex(this.lb_NCDisConnect, 0);
            this.Controls.SetChildIndex(this.lb_NCPathTitle, 0);
            this.Controls.SetChildIndex(this.lb_NCFileNextPath, 0);
            this.Controls.SetChildIndex(this.lb_NCFileNameTitle, 0);
            this.Controls.SetChildIndex(this.lb_NCFileNextName, 0);
            this.Controls.SetChildIndex(this.lb_NCNoteTitle, 0);
            this.Controls.SetChildIndex(this.lb_NCFileNextNote, 0);
            this.Controls.SetChildIndex(this.lb_NCSizeTitle, 0);
            this.Controls.SetChildIndex(this.lb_NCFileNextType, 0);
            this.Controls.SetChildIndex(this.lb_NCModifyTimeTitle, 0);
            this.Controls.SetChildIndex(this.lb_NCFileModifyTime, 0);
            this.Controls.SetChildIndex(this.tv_NCFileList, 0);
            this.Controls.SetChildIndex(this.lb_IP, 0);
            this.Controls.SetChildIndex(this.lb_Port, 0);
            this.Controls.SetChildIndex(this.rtb_NCEdit, 0);
            this.Controls.SetChildIndex(this.btn_DownloadNCFile, 0);
            this.Controls.SetChildIndex(this.btn_DeleteNCFile, 0);
            this.Controls.SetChildIndex(this.uiLine_Left, 0);
            this.Controls.SetChildIndex(this.btn_UploadNC, 0);
            this.Controls.SetChildIndex(this.btn_UploadMemoryNC, 0);
            this.Controls.SetChildIndex(this.tv_LocalFileList, 0);
            this.Controls.SetChildIndex(this.lb_LocalFileTip, 0);
            this.Controls.SetChildIndex(this.lb_LFileNameTitle, 0);
            this.Controls.SetChildIndex(this.lb_LPath, 0);
            this.Controls.SetChildIndex(this.lb_LSizeTitle, 0);
            this.Controls.SetChildIndex(this.lb_LPathTitle, 0);
            this.Controls.SetChildIndex(this.lb_LSize, 0);
            this.Controls.SetChildIndex(this.lb_LModifyTimeTitle, 0);
            this.Controls.SetChildIndex(this.lb_LModifyTime, 0);
            this.Controls.SetChildIndex(this.lb_LFileName, 0);
            this.Controls.SetChildIndex(this.btn_PrintResult, 0);
            this.Controls.SetChildIndex(this.btn_PrintingResult, 0);
            this.Controls.SetChildIndex(this.btn_SavePrintResult, 0);
            this.Controls.SetChildIndex(this.pic_NCPrintInfo, 0);
            this.Controls.SetChildIndex(this.lb_DeviceName, 0);
            this.Controls.SetChildIndex(this.lb_WorkType, 0);
            this.Controls.SetChildIndex(this.btn_ConnectNC, 0);
            this.Controls.SetChildIndex(this.uiLine_Device, 0);
            this.Controls.SetChildIndex(this.uiLine_Editor, 0);
            this.Controls.SetChildIndex(this.uiLine_Right, 0);
            this.Controls.SetChildIndex(this.uiLine_Local, 0);
            this.Controls.SetChildIndex(this.pnlBtm, 0);
            this.Controls.SetChildIndex(this.lb_FPath, 0);
            this.Controls.SetChildIndex(this.btn_UploadLocalNC, 0);
            this.Controls.SetChildIndex(this.btn_LoadLocalFile, 0);
            this.pnlBtm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.pic_NCPrintInfo).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
