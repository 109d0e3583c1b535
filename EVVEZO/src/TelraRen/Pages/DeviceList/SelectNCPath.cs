/*
 * A dialog for picking a folder on a remote NC device and a file name, and for deciding whether
 * saving there would overwrite an existing file. The constructor stores the connection details and
 * builds a directory tree from pre-fetched FileNodeData. Nodes that have subdirectories are
 * expanded straight away; the rest get a placeholder child, so they show an expand marker and load
 * their contents from _handler when first expanded. The folder containing currentFilePath is
 * pre-selected, and the Enter and Leave handlers keep it visibly highlighted. On OK, btnOK_Click
 * validates the input, checks remote names against the NCFileNameDupli policy, and either
 * publishes FilePath, FileName, SelectedNodeData and the overwrite settings, or keeps the dialog
 * open.
 */
using App;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVel.Commons;
using Commons;
using Commons.Utils;
using Sunny.UI;
using System.Drawing;

namespace TelraRen.Pages.DeviceList
{
    /// <summary>
    /// 选择NC路径窗口
    /// </summary>
    public class SelectNCPath : UIEditForm
    {
        /// <summary>
        /// 根节点数据
        /// </summary>
        private readonly List<FileNodeData> _rootNodeDataList;

        /// <summary>
        /// NCHandler
        /// </summary>
        private readonly IDNCHandler _handler;

        /// <summary>
        /// IP地址
        /// </summary>
        private readonly string _ip;

        /// <summary>
        /// 端口
        /// </summary>
        private readonly string _port;

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// NC文件名重复
        /// </summary>
        public string NCFileNameDupli { get; set; }

        /// <summary>
        /// 旧文件名
        /// </summary>
        public string oldFileNmae { get; set; }

        /// <summary>
        /// 当前文件路径
        /// </summary>
        public string currentFilePath { get; set; }

        /// <summary>
        /// 控制系统厂家
        /// </summary>
        public string controllerBrand { get; set; }

        /// <summary>
        /// 控制系统类型
        /// </summary>
        public string controllerType { get; set; }

        #region 参数设置

        /// <summary>
        /// 是否覆盖
        /// </summary>
        public bool IsOverWrite { get; set; } = false;

        /// <summary>
        /// 覆盖的文件名
        /// </summary>
        public string OverWriteFileName { get; set; } = null;

        /// <summary>
        /// 选择的节点Data
        /// </summary>
        public FileNodeData SelectedNodeData { get; set; }

        #endregion

        /// <summary>
        /// 选中节点原前景色
        /// </summary>
        private Color oldForeColor;

        /// <summary>
        /// 选中节点原背景色
        /// </summary>
        private Color oldBackColor;

        /// <summary>
        /// 已预先展开的节点数
        /// </summary>
        private int filterCount;

        /// <summary>
        /// 当前路径对应的树节点
        /// </summary>
        private TreeNode currentTreeNode;

        #region 初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_rootNodeDataList">根节点数据</param>
        /// <param name="_handler">NCHandler</param>
        /// <param name="_ip">IP地址</param>
        /// <param name="_port">端口</param>
        /// <param name="_fileName">初始文件名</param>
        /// <param name="_ncFileNameDupli">NC文件名重复</param>
        /// <param name="_oldFileNmae">原始文件名</param>
        /// <param name="_currentFilePath">当前文件路径</param>
        /// <param name="_controllerBrand">控制系统厂家</param>
        /// <param name="_controllerType">控制系统类型</param>
        public SelectNCPath(List<FileNodeData> _rootNodeDataList, IDNCHandler _handler, string _ip, string _port, string _fileName, string _ncFileNameDupli, string _oldFileNmae, string _currentFilePath, string _controllerBrand, string _controllerType)
        {
            InitializeComponent();

            // The ip, port and handler are kept for the later remote calls made by
            // tvNCPath_BeforeExpand and btnOK_Click.
            this._rootNodeDataList = _rootNodeDataList;
            this._handler = _handler;
            this._ip = _ip;
            this._port = _port;

            txtFileName.Text = _fileName;

            // These values are read only when OK is pressed, apart from currentFilePath, which the
            // tree build below also uses.
            NCFileNameDupli = _ncFileNameDupli;
            oldFileNmae = _oldFileNmae;
            currentFilePath = _currentFilePath;
            controllerBrand = _controllerBrand;
            controllerType = _controllerType;

            // This must run after currentFilePath is assigned, because FillTreeView calls
            // StartsWith on it for every directory entry; currentFilePath must therefore be
            // non-null whenever a directory is present. A null list leaves the tree empty.
            if (_rootNodeDataList != null)
            {
                FillTreeView(_rootNodeDataList);
            }
        }
        #endregion

        /// <summary>
        /// 填充树
        /// </summary>
        /// <param name="_rootNodeDataList">根节点数据</param>
        private void FillTreeView(List<FileNodeData> _rootNodeDataList)
        {
            // All root nodes are collected first and added in one AddRange call. Root entries are
            // not filtered, so files at the top level appear too, with image 0 and no children.
            List<TreeNode> rootNodes = new List<TreeNode>();
            TreeNode node;
            foreach (var item in _rootNodeDataList)
            {
                node = new TreeNode(item.FileName);
                node.Tag = item;
                node.ImageIndex = node.SelectedImageIndex = 0;
                if (item.IsDirectory)
                {
                    // This is a plain string prefix test, and later matches overwrite earlier
                    // ones, so the last match in traversal order wins. Example: with
                    // currentFilePath "/a/b/x", root "/a" matches first, then child "/a/b" matches
                    // and replaces it. A root "/ab" would also match "/a".
                    if (currentFilePath.StartsWith(item.FilePath))
                    {
                        currentTreeNode = node;
                    }

                    if (item.Children != null)
                    {
                        // A node is expanded only if it has at least one subdirectory; file
                        // children are never added at this level or below.
                        if (item.Children.Count(it => it.IsDirectory) > 0)
                        {
                            node.ImageIndex = node.SelectedImageIndex = 1;
                            // Each programmatic Expand is paired with one filterCount increment,
                            // so tvNCPath_BeforeExpand can skip that many expansion events instead
                            // of fetching from the device.
                            filterCount++;
                            node.Expand();
                            // This loop handles the second level inline; deeper levels are built
                            // by the recursive FillTreeView overload, which applies the same
                            // rules.
                            foreach (var childItem in item.Children.Where(it => it.IsDirectory))
                            {
                                TreeNode childNode = new TreeNode(childItem.FileName);
                                childNode.Tag = childItem;
                                childNode.ImageIndex = childNode.SelectedImageIndex = 0;
                                if (currentFilePath.StartsWith(childItem.FilePath))
                                {
                                    currentTreeNode = childNode;
                                }
                                if (childItem.Children != null)
                                {
                                    if (childItem.Children.Count(it => it.IsDirectory) > 0)
                                    {
                                        childNode.ImageIndex = childNode.SelectedImageIndex = 1;
                                        filterCount++;
                                        childNode.Expand();
                                        FillTreeView(childNode, childItem.Children);
                                        node.Nodes.Add(childNode);
                                        // The continue skips the placeholder step, because this
                                        // child already has real subnodes.
                                        continue;
                                    }
                                }

                                // A child with no subdirectories, or with Children not loaded,
                                // gets a placeholder so it can still be expanded and loaded on
                                // demand.
                                CreateEmpty(childNode);

                                node.Nodes.Add(childNode);
                            }
                        }
                        else
                        {
                            // A root directory whose children contain no subdirectories also gets
                            // a placeholder and keeps image 0.
                            CreateEmpty(node);
                        }
                    }
                    else
                    {
                        CreateEmpty(node);
                    }
                }
                rootNodes.Add(node);
            }

            tvNCPath.Nodes.AddRange(rootNodes.ToArray());
            
            // The matched node is selected and painted with fixed colours, and its previous
            // colours are saved for tvNCPath_Enter to restore.
            if (currentTreeNode != null)
            {
                tvNCPath.SelectedNode = currentTreeNode;
                oldForeColor = tvNCPath.SelectedNode.ForeColor;
                oldBackColor = tvNCPath.SelectedNode.BackColor;
                tvNCPath.SelectedNode.BackColor = UIColor.LayuiBlue;
                tvNCPath.SelectedNode.ForeColor = UIColor.White;
            }
        }

        /// <summary>
        /// 生成空树节点
        /// </summary>
        /// <param name="node"></param>
        private void CreateEmpty(TreeNode node)
        {
            // The placeholder has no Tag, so tvNCPath_BeforeExpand ignores it. If it is selected
            // when OK is pressed, btnOK_Click shows the invalidFolder warning.
            TreeNode nodeEmpty = new TreeNode(StringTable.GetString5());
            nodeEmpty.ImageIndex = nodeEmpty.SelectedImageIndex = 1000;
            node.Nodes.Add(nodeEmpty);
        }

        /// <summary>
        /// 填充树
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="_nodeDataList"></param>
        private void FillTreeView(TreeNode parent, List<FileNodeData> _nodeDataList)
        {
            // This is the recursive counterpart of the nested loop in the list overload. Only
            // directories become nodes, and each one either recurses into its subdirectories, with
            // an Expand and a filterCount increment, or receives a placeholder.
            foreach (var item in _nodeDataList.Where(it => it.IsDirectory))
            {
                TreeNode node = new TreeNode(item.FileName);
                node.Tag = item;
                node.ImageIndex = node.SelectedImageIndex = 0;
                // The prefix test is repeated at every depth, so deeper matching folders replace
                // shallower ones as the current node.
                if (currentFilePath.StartsWith(item.FilePath))
                {
                    currentTreeNode = node;
                }

                if (item.Children != null)
                {
                    if (item.Children.Count(it => it.IsDirectory) > 0)
                    {
                        node.ImageIndex = node.SelectedImageIndex = 1;
                        filterCount++;
                        node.Expand();
                        FillTreeView(node, item.Children);
                        parent.Nodes.Add(node);
                        continue;
                    }
                }

                CreateEmpty(node);

                parent.Nodes.Add(node);
            }
        }

        /// <summary>
        /// 树节点展开前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void tvNCPath_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // While filterCount is positive, the event comes from an Expand made during tree
            // building. It only uses up one count and does not reload the node.
            if (filterCount > 0)
            {
                filterCount--;
            }
            else
            {
                // Placeholder nodes and nodes without FileNodeData are skipped.
                var fileNodeData = e.Node?.Tag as FileNodeData;
                if (fileNodeData != null)
                {
                    if (fileNodeData.IsDirectory)
                    {
                        TreeNode currentNode = e.Node;
                        // This awaits the remote listing. The handler is async void, so the
                        // expansion goes ahead with the current children, and the node is rebuilt
                        // once the list returns.
                        var fileList = await _handler.GetFileListAsync(_ip, _port, fileNodeData, StringTable.GetString5());
                        // If the result has subdirectories, the old children, including the
                        // placeholder, are replaced by directory nodes only, and the node is
                        // expanded again.
                        if (fileList.Count(it => it.IsDirectory) > 0)
                        {
                            currentNode.Nodes.Clear();
                            currentNode.ImageIndex = currentNode.SelectedImageIndex = 1;
                            FillTreeView(currentNode, fileList);
                            currentNode.Expand();
                        }
                        else
                        {
                            // With no subdirectories, the node is switched to image 2 and given a
                            // fresh placeholder, so a later expansion fetches the list again.
                            currentNode.Nodes.Clear();
                            currentNode.ImageIndex = currentNode.SelectedImageIndex = 2;
                            CreateEmpty(currentNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 按下确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Every early return sets DialogResult to None and IsOK to false, which keeps the
            // dialog open for another try.
            if (tvNCPath.SelectedNode == null)
            {
                FormEx.ShowWarningDialog(this, HandlerLanguageOp.folderNotSelected);
                DialogResult = DialogResult.None; IsOK = false;
                return;
            }

            if (!CheckEmpty(txtFileName, HandlerLanguageOp.fileNameEmpty))
            {
                DialogResult = DialogResult.None; IsOK = false;
                return;
            }

            // The trimmed name is what gets compared with remote names and returned in FileName.
            string fileName = txtFileName.Text.Trim();
            if (tvNCPath.SelectedNode?.Tag is FileNodeData fileNodeData)
            {
                // The flag is reset on every OK press, so an earlier attempt that was cancelled
                // cannot leave a stale overwrite decision.
                IsOverWrite = false;

                // For controllerBrand "1", the conflict check uses oldFileNmae, not the typed
                // name, and it is skipped entirely when oldFileNmae is null or empty.
                if (controllerBrand == "1")
                {
                    if (!string.IsNullOrEmpty(oldFileNmae))
                    {
                        // Task.Run(...).Result blocks the click handler until the remote name list
                        // arrives.
                        var remoteFileNames = Task.Run(async () => await _handler.GetFileNameListAsync(_ip, _port, fileNodeData.FilePath, controllerType)).Result;

                        if (controllerBrand == "1")
                        {
                            // Remote names are grouped into a dictionary keyed by
                            // CommonUtil.GetFileName, and oldFileNmae is looked up by the same
                            // key.
                            var fileNamesByName = CommonUtil.GetFileNameList(remoteFileNames);
                            string oldFileName = CommonUtil.GetFileName(oldFileNmae);
                            if (fileNamesByName.ContainsKey(oldFileName))
                            {
                                // With the pbcOverWriteFile policy, overwrite is chosen without
                                // asking. The exact old name is preferred; otherwise the first
                                // entry in its group is used.
                                if (NCFileNameDupli == HandlerLanguageOp.pbcOverWriteFile)
                                {
                                    IsOverWrite = true;
                                    var sameNameFiles = fileNamesByName[oldFileName];
                                    if (sameNameFiles.Contains(oldFileNmae))
                                    {
                                        OverWriteFileName = oldFileNmae;
                                    }
                                    else
                                    {
                                        OverWriteFileName = sameNameFiles[0];
                                    }
                                }
                                else if (NCFileNameDupli == HandlerLanguageOp.pbcDOWriteFile)
                                {
                                    // With the pbcDOWriteFile policy, the user is asked first.
                                    // Answering no keeps the dialog open with nothing changed.
                                    if (!FormEx.ShowAskDialog2(this, HandlerLanguageOp.theCurrentNcFileNameExists1 + oldFileNmae + HandlerLanguageOp.whetherOverwrit2))
                                    {
                                        DialogResult = DialogResult.None; IsOK = false;
                                        return;
                                    }
                                    IsOverWrite = true;
                                    var sameNameFiles = fileNamesByName[oldFileName];
                                    if (sameNameFiles.Contains(oldFileNmae))
                                    {
                                        OverWriteFileName = oldFileNmae;
                                    }
                                    else
                                    {
                                        OverWriteFileName = sameNameFiles[0];
                                    }
                                }
                                else
                                {
                                    // Any other policy value blocks the save silently when a
                                    // matching name exists.
                                    DialogResult = DialogResult.None; IsOK = false;
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For other brands, the typed name is compared for an exact match against the
                    // names in the selected folder.
                    var remoteFileNames = Task.Run(async () => await _handler.GetFileNameListAsync(_ip, _port, fileNodeData.FilePath, controllerType)).Result;
                    if (remoteFileNames.Contains(fileName))
                    {
                        // The policy handling matches the brand "1" branch, but here
                        // OverWriteFileName is always the typed name.
                        if (NCFileNameDupli == HandlerLanguageOp.pbcOverWriteFile)
                        {
                            IsOverWrite = true;
                            OverWriteFileName = fileName;
                        }
                        else if (NCFileNameDupli == HandlerLanguageOp.pbcDOWriteFile)
                        {
                            if (!FormEx.ShowAskDialog2(this, HandlerLanguageOp.theCurrentNcFileNameExists1 + fileName + HandlerLanguageOp.whetherOverwrit2))
                            {
                                DialogResult = DialogResult.None; IsOK = false;
                                return;
                            }
                            IsOverWrite = true;
                            OverWriteFileName = fileName;
                        }
                        else
                        {
                            DialogResult = DialogResult.None; IsOK = false;
                            return;
                        }
                    }
                }
                // The results are published only after every check passes, so callers read them
                // only when IsOK is true.
                SelectedNodeData = fileNodeData;
                FilePath = fileNodeData.FilePath;
                FileName = fileName;
                IsOK = true;
            }
            else
            {
                // A selected node with no FileNodeData Tag, such as a placeholder, is rejected.
                FormEx.ShowWarningDialog(this, HandlerLanguageOp.invalidFolder);
                DialogResult = DialogResult.None; IsOK = false;
                return;
            }
        }

        /// <summary>
        /// 树失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvNCPath_Leave(object sender, EventArgs e)
        {
            // When focus leaves the tree, the TreeView's own selection highlight is no longer
            // shown, so the selected node's colours are saved and it is painted blue on white to
            // stay visible.
            if (tvNCPath.SelectedNode != null)
            {
                oldForeColor = tvNCPath.SelectedNode.ForeColor;
                oldBackColor = tvNCPath.SelectedNode.BackColor;
                tvNCPath.SelectedNode.BackColor = UIColor.LayuiBlue;
                tvNCPath.SelectedNode.ForeColor = UIColor.White;
            }
        }

        /// <summary>
        /// 树获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvNCPath_Enter(object sender, EventArgs e)
        {
            // When focus returns, the colours saved by the last Leave, or by the tree build, are
            // put back so the normal focused highlight shows.
            if (tvNCPath.SelectedNode != null)
            {
                tvNCPath.SelectedNode.BackColor = oldBackColor;
                tvNCPath.SelectedNode.ForeColor = oldForeColor;
            }
        }

        #region 窗体设计

        /// <summary>
        /// 组件容器
        /// </summary>
        private IContainer components;

        /// <summary>
        /// NC路径树
        /// </summary>
        private TreeView tvNCPath;

        /// <summary>
        /// 树图标
        /// </summary>
        private ImageList imageList;

        /// <summary>
        /// 文件名标签
        /// </summary>
        private UILabel lblFileName;

        /// <summary>
        /// 文件名输入框
        /// </summary>
        private UITextBox txtFileName;

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components owns imageList, so disposing it also releases the icons.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tvNCPath = new TreeView();
            imageList = new ImageList(components);
            lblFileName = new UILabel();
            txtFileName = new UITextBox();
            pnlBtm.SuspendLayout();
            SuspendLayout();
            // 
            // pnlBtm
            // 
            pnlBtm.Location = new Point(1, 484);
            pnlBtm.Size = new Size(458, 55);
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(330, 12);
            // 
            // btnOK
            // 
            btnOK.Location = new Point(215, 12);
            btnOK.Click += btnOK_Click;
            // 
            // tvNCPath
            // 
            tvNCPath.ImageIndex = 0;
            tvNCPath.ImageList = imageList;
            tvNCPath.Location = new Point(50, 62);
            tvNCPath.Name = StringTable.GetString319();
            tvNCPath.SelectedImageIndex = 0;
            tvNCPath.Size = new Size(357, 338);
            tvNCPath.TabIndex = 4;
            tvNCPath.BeforeExpand += tvNCPath_BeforeExpand;
            tvNCPath.Enter += tvNCPath_Enter;
            tvNCPath.Leave += tvNCPath_Leave;
            // 
            // imageList
            // 
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.Images.AddRange(Enumerable.Range(0, 3).Select(i => (Image)new Bitmap(16, 16)).ToArray()); // 空白占位图标
            imageList.TransparentColor = Color.Transparent;
            imageList.Images.SetKeyName(0, StringTable.GetString321());
            imageList.Images.SetKeyName(1, StringTable.GetString322());
            imageList.Images.SetKeyName(2, StringTable.GetString326());
            // 
            // lblFileName
            // 
            lblFileName.Font = new Font(StringTable.GetString390(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblFileName.ForeColor = Color.FromArgb(48, 48, 48);
            lblFileName.Location = new Point(42, 418);
            lblFileName.Name = StringTable.GetString32();
            lblFileName.Size = new Size(82, 32);
            lblFileName.TabIndex = 5;
            lblFileName.Text = StringTable.GetString391();
            // 
            // txtFileName
            // 
            txtFileName.Font = new Font(StringTable.GetString390(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txtFileName.Location = new Point(131, 418);
            txtFileName.Margin = new Padding(4, 5, 4, 5);
            txtFileName.MinimumSize = new Size(1, 16);
            txtFileName.Name = StringTable.GetString392();
            txtFileName.Padding = new Padding(5);
            txtFileName.ShowText = false;
            txtFileName.Size = new Size(276, 32);
            txtFileName.TabIndex = 6;
            txtFileName.Text = StringTable.GetString392();
            txtFileName.TextAlignment = ContentAlignment.MiddleLeft;
            txtFileName.Watermark = StringTable.GetString5();
            // 
            // SelectNCPath
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(460, 542);
            Controls.Add(txtFileName);
            Controls.Add(lblFileName);
            Controls.Add(tvNCPath);
            Name = StringTable.GetString393();
            Text = StringTable.GetString394();
            Controls.SetChildIndex(tvNCPath, 0);
            Controls.SetChildIndex(lblFileName, 0);
            Controls.SetChildIndex(txtFileName, 0);
            Controls.SetChildIndex(pnlBtm, 0);
            pnlBtm.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
