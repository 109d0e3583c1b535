/*
 * A Sunny.UI page that shows each device as a card in a flow panel, loaded from the device
 * service, and refreshes the cards' acquisition figures whenever AcquisitionDataUtil raises
 * FreshEvent. Init builds the right-click menu, loads the cards and subscribes to FreshEvent.
 * Final unsubscribes and clears the panel. Each card's Name encodes its device id and its 1-based
 * position, and the menu handler parses these back to pick the device for editing, deleting,
 * manual NC reading or viewing details. Deleting works out how many points to return from the
 * authorization and setting records before it calls the service.
 */
using NLog;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using EVVEZO.Common;
using EVVEZO_Interface.Authorization;
using EVVEZO_Interface.Device;
using EVVEZO_Interface.NC;
using BriveVel.Device;
using BriveVel.Entities;

using TelraRen.Pages.DeviceList;
using static EVVEZO.Common.Common;

namespace TelraRen.DeviceList
{
    /// <summary>
    /// 设备列表
    /// </summary>
    public class DLPage : UIPage
    {
        /// <summary>
        /// Only FreshDeviceCards writes to this logger, when its refresh fails.
        /// </summary>
        Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The page calls these services itself and also passes them on to the edit, NC-file and
        /// detail dialogs it opens.
        /// </summary>
        private readonly IDeviceService _deviceService;
        private readonly INCSettingService _settingService;
        private readonly IDeviceStatusService _deviceStatusService;
        private readonly ITP_DevInfoService _tP_DevInfoService;
        private readonly ITP_DevAuthorizationService _tP_DevAuthorizationService;
        private readonly IAuthSettingService _authSettingService;

        /// <summary>
        /// 标识
        /// </summary>
        bool isOpen = false;

        private System.ComponentModel.IContainer components = null;
        private UILine uiLine1;
        private UILine uiLine2;
        private UIFlowLayoutPanel uiFlowLayoutPanel1;
        private UIContextMenuStrip contextMenuStrip;
        private UISymbolButton uiSymbolButton3;

        /// <summary>
        /// InitializeComponent runs first so that the controls exist before any service is stored
        /// or used.
        /// </summary>
        public DLPage(IDeviceService deviceService,
            INCSettingService settingService,
            IDeviceStatusService deviceStatusService,
            ITP_DevInfoService tP_DevInfoService,
            ITP_DevAuthorizationService tP_DevAuthorizationService,
            IAuthSettingService authSettingService)
        {
            InitializeComponent();
            _deviceService = deviceService;
            _settingService = settingService;
            _deviceStatusService = deviceStatusService;
            _tP_DevInfoService = tP_DevInfoService;
            _tP_DevAuthorizationService = tP_DevAuthorizationService;
            _authSettingService = authSettingService;
        }

        /// <summary>
        /// 开始
        /// </summary>
        /// <returns></returns>
        public override async void Init()
        {
            base.Init();

            // UpSize is called here because isOpen is still false, so OnSizeChanged has skipped
            // every resize until now.
            UpSize();

            //加载设备列表
            ReFreshDeviceList();

            // Clearing the items first keeps a repeated Init from stacking duplicate entries, each
            // with its own Click handler.
            contextMenuStrip.Items.Clear();
            // Each key becomes a menu item's Tag, and ContextMenuItem_Click switches on that Tag;
            // each value is the visible caption.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { ContextMenuItemType.Edit, "编辑" },
                { ContextMenuItemType.Delete, "删除" },
                { ContextMenuItemType.Read, "手动读取" },
                { ContextMenuItemType.Detail, "详情" }
            };
            foreach ((string key, string value) in dic.Select(p => (p.Key, p.Value)))
            {
                // All items share one handler and are told apart only by Tag.
                ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(value)
                {
                    Tag = key
                };

                toolStripMenuItem.Click += ContextMenuItem_Click;

                contextMenuStrip.Items.Add(toolStripMenuItem);
            }

            //绑定刷新采集数据的事件
            AcquisitionDataUtil.FreshEvent += FreshDeviceCards;

            // From here on, OnSizeChanged resizes the layout.
            isOpen = true;
        }

        /// <summary>
        /// 加载设备详情列表
        /// </summary>
        private async Task FreshDeviceCards()
        {
            // Runs on each FreshEvent, possibly off the UI thread, and updates every card from one
            // batched query.
            try
            {
                // Off the UI thread, the call is posted back to the button's thread and this pass
                // returns; the re-posted call then does the work.
                if (uiSymbolButton3.InvokeRequired)
                {
                    //异步调用
                    uiSymbolButton3.BeginInvoke(new Func<Task>(FreshDeviceCards));
                    return;
                }

                // With no cards there is nothing to query.
                if (uiFlowLayoutPanel1.ControlCount > 0)
                {
                    //清空数据采集线程操控设备列表
                    List<int> deviceIds = new List<int>();
                    // Only DItemPage cards are collected, so any other control in the panel is
                    // ignored.
                    foreach (Control control in uiFlowLayoutPanel1.AllControls)
                    {
                        if (control is DItemPage device)
                        {
                            deviceIds.Add(device.DeviceId);
                        }
                    }

                    // One query covers all card ids instead of one query per card.
                    var models = await _deviceService.GetAcDataByDeviceIdList(deviceIds);
                    //刷新采集数据并显示
                    foreach (Control control in uiFlowLayoutPanel1.AllControls)
                    {
                        if (control is DItemPage device)
                        {
                            // Matching is by Id, so a card whose device has no returned row falls
                            // into the else branch.
                            var model = models.FirstOrDefault(i => i.Id == device.DeviceId);
                            if (model != null)
                            {
                                // isUnKnown false marks the figures as real data.
                                device.FreshAcData(model.CurrentProductCount, model.CurrentNCFile, model.CurrentOEE, model.Status, isUnKnown: false);
                            }
                            else
                            {
                                //无数据回传，说明设备数据库中数据源配置错误，请核对设备数据源的配置
                                device.FreshAcData(0, string.Empty, 0, -1, isUnKnown: true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the subscription stays in place and
                // the next FreshEvent tries again.
                logger.Error(ex, "设备列表页面刷新状态出错！");
            }
        }


        /// <summary>
        /// 刷新设备列表
        /// </summary>
        private async void ReFreshDeviceList()
        {
            // The old cards are removed before the await, so the panel is empty until the list
            // arrives.
            uiFlowLayoutPanel1.Clear();
            //加载设备详情列表
            var models = await _deviceService.GetDeviceInfoListAsync();
            // The counter makes numbering 1-based: the first device gets 1, the second 2, and so
            // on.
            int i = 0;
            foreach (var device in models)
            {
                i++;
                AddItem(device, i);
            }
        }


        /// <summary>
        /// 添加控件
        /// </summary>
        /// <param name="item"></param>
        private void AddItem(DeviceModel item, int consuctiveNo)
        {
            // The card title is the machine number and name joined by a space, and the subtitle is
            // brand and model joined the same way.
            DItemPage itemPage = new DItemPage(item.MachineNumber + " " + item.DeviceName,
                item.Brand + " " + item.DeviceMode,
                item.CurrentProductCount,
                item.CurrentNCFile,
                item.CurrentOEE,
                item.Image,
                item.Id,
                item.Status,
                item.IsOpenDataAc);
            itemPage.SetDPIScale();
            // Example: device id 12 at position 3 gives "12__3". Splitting on '_' yields "12", ""
            // and "3", which is why ContextMenuItem_Click expects exactly three parts.
            itemPage.Name = item.Id + "__" + consuctiveNo;
            // All cards share one menu, so SourceControl tells the handler which card was
            // right-clicked.
            itemPage.ContextMenuStrip = contextMenuStrip;

            uiFlowLayoutPanel1.Add(itemPage);
            Render();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public override void Final()
        {
            // Unsubscribing first stops a refresh from running against the panel while it is being
            // cleared.
            AcquisitionDataUtil.FreshEvent -= FreshDeviceCards;
            base.Final();
            uiFlowLayoutPanel1.Clear();
            // After this, resize events no longer call UpSize.
            isOpen = false;
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ContextMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            if (menuItem.Tag == null)
                return;

            int deviceId = 0;
            int consuctiveNo = 0;
            // The right-clicked card's Name carries the device id and position. With no source
            // control the name is empty and both stay 0.
            string name = contextMenuStrip.SourceControl?.Name ?? "";
            if (!string.IsNullOrEmpty(name))
            {
                // A name that does not split into exactly three parts leaves both values at 0. A
                // TryParse failure also leaves its value at 0.
                string[] parts = name.Split('_');
                if (parts.Length == 3)
                {
                    int.TryParse(parts[0], out deviceId);
                    int.TryParse(parts[2], out consuctiveNo);
                }
            }

            // Both values must be positive. Anything else means the card's Name did not follow the
            // AddItem pattern.
            if (deviceId <= 0 || consuctiveNo <= 0)
            {
                this.ShowErrorTip("未找到设备信息！", 1000, true);
                return;
            }

            string tag = menuItem.Tag as string;
            if (tag == null)
                return;

            switch (tag)
            {
                case ContextMenuItemType.Edit:
                    {
                        // The record is fetched fresh, and the card's position is passed to the
                        // dialog as its consecutive number.
                        DeviceInfo device = await _deviceService.GetDeviceInfoByIdAsync(deviceId);
                        using (DEditPage dEditPage = new DEditPage(_deviceService, _tP_DevInfoService, _tP_DevAuthorizationService,
                            _authSettingService, _settingService, consuctiveNo))
                        {
                            dEditPage.Render();
                            dEditPage.Device = device;
                            dEditPage.ShowDialog();
                            // The list is reloaded only if the dialog reports a confirmed save.
                            if (dEditPage.IsOK)
                            {
                                ReFreshDeviceList();
                            }
                        }
                        break;
                    }
                case ContextMenuItemType.Delete:
                    {
                        // Answering no or cancel leaves the device untouched.
                        if (!this.ShowAskDialog2("确定要删除该设备吗？", true, UIMessageDialogButtons.Cancel))
                            return;

                        // Points are worked out only when NC transfer or data acquisition is on
                        // for this device. Otherwise points stay 0 and devInfoDeviceId stays
                        // empty.
                        var (isOpenNC, isOpenDataAc) = await _deviceService.IsOpenNCAndDataAc(deviceId);
                        //需返还的点数
                        int points = 0;
                        string devInfoDeviceId = string.Empty;
                        if (isOpenNC || isOpenDataAc)
                        {
                            TP_DevInfo devInfo = await _tP_DevInfoService.GetFirstOneAsync();
                            bool isValidity = false;
                            // Validity is checked against product-type 2 authorizations only when
                            // both time bounds are set; otherwise isValidity stays false.
                            if (devInfo.AuthorizationValidityBeginTime.HasValue && devInfo.AuthorizationValidityEndTime.HasValue)
                            {
                                var authorizations = await _tP_DevAuthorizationService.GetDataByProductTypeAsync(2);
                                isValidity = CheckIsValidity(devInfo, authorizations);
                            }

                            // Points are added only when that check did not pass.
                            if (!isValidity)
                            {
                                AuthSetting authSetting = await _authSettingService.GetFirstOneAsync();
                                if (await _settingService.IsOpenESOPAsync())
                                {
                                    var esopAuthorizations = await _tP_DevAuthorizationService.GetDataByProductTypeAsync(3);
                                    // ESOP activation points are added only if ESOP is enabled and
                                    // no enabled product-type-3 record with ProductNo "ESOP"
                                    // exists.
                                    if (esopAuthorizations.Count(i => i.ProductType == 3 && i.ProductNo == "ESOP" && i.IsEnabled.GetValueOrDefault() == 1) <= 0)
                                    {
                                        points += authSetting.ESOPActivationPoints;
                                    }
                                }

                                // Example: ncCount 1 with SingleDevNCPoints 5 and dataCount 2 with
                                // SingleDevDataPoints 3 give 5 + 6 = 11, plus any ESOP points.
                                var (ncCount, dataCount) = await _deviceService.GetNCCountAndDataCount(deviceId);
                                if (ncCount > 0)
                                {
                                    points += ncCount * authSetting.SingleDevNCPoints;
                                }
                                if (dataCount > 0)
                                {
                                    points += dataCount * authSetting.SingleDevDataPoints;
                                }
                            }

                            // This is set whenever either feature is on, even when validity passed
                            // and points stay 0.
                            devInfoDeviceId = devInfo.DeviceId;
                        }

                        // The delete call takes the computed points and devInfoDeviceId together
                        // with the device id.
                        await _deviceService.Delete(deviceId, points, devInfoDeviceId);
                        // The shared acquisition list is replaced with a fresh fetch taken after
                        // the deletion.
                        AcquisitionDataUtil.DeviceDataList = await _deviceService.GetDeviceDataForAcqList();
                        this.ShowSuccessTip("删除成功！", 1000, true);
                        ReFreshDeviceList();
                        break;
                    }
                case ContextMenuItemType.Read:
                    {
                        DeviceInfo device = await _deviceService.GetDeviceInfoByIdAsync(deviceId);
                        // Manual reading needs NC transfer enabled on the device.
                        if (!device.IsOpenNC)
                        {
                            this.ShowErrorDialog2("提示", "该设备未开启NC程序传输！", true, 0);
                            return;
                        }

                        using (NCFilePage ncFilePage = new NCFilePage(_settingService, device.TransProtocal, device.ControllerBrand))
                        {
                            ncFilePage.Render();
                            ncFilePage.Device = device;
                            ncFilePage.Text = "NC程序-" + device.DeviceName + " " + device.ControllerBrand;
                            // Neither read is awaited, so ShowDialog is reached without waiting
                            // for them to finish.
                            ncFilePage.ReadLocalFileAsyc();
                            ncFilePage.ReadFileAsyc();
                            ncFilePage.ShowDialog();
                        }
                        break;
                    }
                case ContextMenuItemType.Detail:
                    {
                        DeviceInfo device = await _deviceService.GetDeviceInfoByIdAsync(deviceId);
                        // Details need data acquisition enabled on the device.
                        if (!device.IsOpenDataAc)
                        {
                            this.ShowErrorDialog2("提示", "该设备未开启数据采集！", true, 0);
                            return;
                        }

                        using (DeviceDetail deviceDetail = new DeviceDetail(_deviceStatusService, device.TransProtocal, device.ControllerBrand))
                        {
                            deviceDetail.Render();
                            deviceDetail.Device = device;
                            deviceDetail.Text = "详情";
                            // The data load is not awaited. The timer and refresh hook are set up
                            // before the modal dialog opens.
                            deviceDetail.GetDataAsync();
                            deviceDetail.AddTimer();
                            deviceDetail.AddFreshEvent();
                            deviceDetail.ShowDialog();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void uiSymbolButton3_Click(object sender, EventArgs e)
        {
            // The new device's consecutive number is one past the card count; for example, 4 cards
            // give 5.
            using (DEditPage dEditPage = new DEditPage(_deviceService, _tP_DevInfoService, _tP_DevAuthorizationService,
                _authSettingService, _settingService, uiFlowLayoutPanel1.ControlCount + 1))
            {
                dEditPage.Render();
                // Device is null here, whereas the edit path passes the fetched record.
                dEditPage.Device = null;
                dEditPage.Text = "添加设备";
                dEditPage.ShowDialog();
                if (dEditPage.IsOK)
                {
                    ReFreshDeviceList();
                }
            }
        }

        /// <summary>
        /// 修改窗口大小时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Resizes that happen before Init, such as during InitializeComponent, are ignored
            // until isOpen is set.
            if (isOpen)
                UpSize();
        }

        /// <summary>
        /// 布局大小自动
        /// </summary>
        private void UpSize()
        {
            // The panel and both lines take the page width minus 38; a width of 1290 gives 1252.
            // Sizes are assigned only when they change.
            var width = Width - 38;
            if (uiFlowLayoutPanel1.Width != width)
            {
                uiFlowLayoutPanel1.Width = uiLine1.Width = uiLine2.Width = width;
            }
            // The panel height is the page height minus 230; a height of 780 gives 550.
            var height = Height - 230;
            if (uiFlowLayoutPanel1.Height != height)
            {
                uiFlowLayoutPanel1.Height = height;
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true and components is non-null; base
            // disposal then always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitializeComponent()
        {
            uiLine1 = new UILine();
            uiLine2 = new UILine();
            uiFlowLayoutPanel1 = new UIFlowLayoutPanel();
            contextMenuStrip = new UIContextMenuStrip();
            uiSymbolButton3 = new UISymbolButton();
            SuspendLayout();
            //
            // uiLine1
            //
            uiLine1.BackColor = Color.Transparent;
            uiLine1.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLine1.ForeColor = Color.FromArgb(48, 48, 48);
            uiLine1.Location = new Point(17, 47);
            uiLine1.MinimumSize = new Size(1, 1);
            uiLine1.Name = "uiLine1";
            uiLine1.Size = new Size(1250, 44);
            uiLine1.TabIndex = 0;
            uiLine1.Text = "添加设备";
            uiLine1.TextAlign = ContentAlignment.MiddleLeft;
            //
            // uiLine2
            //
            uiLine2.BackColor = Color.Transparent;
            uiLine2.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLine2.ForeColor = Color.FromArgb(48, 48, 48);
            uiLine2.Location = new Point(18, 150);
            uiLine2.MinimumSize = new Size(1, 1);
            uiLine2.Name = "uiLine2";
            uiLine2.Size = new Size(1250, 44);
            uiLine2.TabIndex = 1;
            uiLine2.Text = "设备列表";
            uiLine2.TextAlign = ContentAlignment.MiddleLeft;
            //
            // uiFlowLayoutPanel1
            //
            uiFlowLayoutPanel1.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiFlowLayoutPanel1.Location = new Point(18, 202);
            uiFlowLayoutPanel1.Margin = new Padding(4, 5, 4, 5);
            uiFlowLayoutPanel1.MinimumSize = new Size(1, 1);
            uiFlowLayoutPanel1.Name = "uiFlowLayoutPanel1";
            uiFlowLayoutPanel1.Padding = new Padding(2);
            uiFlowLayoutPanel1.ShowText = false;
            uiFlowLayoutPanel1.Size = new Size(1250, 550);
            uiFlowLayoutPanel1.TabIndex = 2;
            uiFlowLayoutPanel1.Text = "uiFlowLayoutPanel1";
            uiFlowLayoutPanel1.TextAlignment = ContentAlignment.MiddleCenter;
            //
            // contextMenuStrip
            //
            contextMenuStrip.BackColor = Color.FromArgb(243, 249, 255);
            contextMenuStrip.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            contextMenuStrip.ImageScalingSize = new Size(24, 24);
            contextMenuStrip.Name = "uiContextMenuStrip1";
            contextMenuStrip.Size = new Size(61, 4);
            //
            // uiSymbolButton3
            //
            uiSymbolButton3.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiSymbolButton3.Location = new Point(67, 97);
            uiSymbolButton3.MinimumSize = new Size(1, 1);
            uiSymbolButton3.Name = "uiSymbolButton3";
            uiSymbolButton3.Size = new Size(114, 45);
            uiSymbolButton3.Symbol = 61543;
            uiSymbolButton3.TabIndex = 3;
            uiSymbolButton3.Text = "新增设备";
            uiSymbolButton3.TipsFont = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiSymbolButton3.Click += uiSymbolButton3_Click;
            //
            // DeviceListPage
            //
            AllowShowTitle = true;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(1290, 780);
            Controls.Add(uiSymbolButton3);
            Controls.Add(uiFlowLayoutPanel1);
            Controls.Add(uiLine2);
            Controls.Add(uiLine1);
            Name = "DeviceListPage";
            Padding = new Padding(0, 35, 0, 0);
            ShowTitle = true;
            Symbol = 61451;
            Text = "设备列表";
            ResumeLayout(false);
        }

    }
}
