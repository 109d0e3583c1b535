/*
 * Shows and saves the settings held in one NCSetting record: remote forwarding IP and ports, the
 * status refresh interval, the default printer, the NC download folders, allowed suffixes, the
 * duplicate-name rule and the ESOP module switch. Init fills the combo boxes, loads the first
 * stored record into the controls and then sets InitComplete, which lets ShowQRCode turn the
 * forwarding address into a QR image. SaveSetting checks the inputs and works out a point cost
 * when the ESOP switch changes. It passes the record and that cost to SaveAsync, then starts or
 * stops the forwarding process and updates the refresh timer when their values changed.
 */
using Autofac;
using Commons.Utils;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using EVVEZO.Common;
using EVVEZO_Interface.Authorization;
using EVVEZO_Interface.Device;
using EVVEZO_Interface.NC;
using BriveVel.Commons;
using BriveVel.Entities;
using TelraRen.Pages.DeviceList;

namespace TelraRen.Setting;

/// <summary>
/// Settings page whose services arrive through its constructor; no data is read until Init runs.
/// </summary>
public class SPage : Sunny.UI.UIPage
{
    private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// The settings service reads the single settings record with GetFirstAsync and stores it with
    /// SaveAsync, together with a point cost and a device id.
    /// </summary>
    private readonly INCSettingService settingService;
    private readonly IDeviceService deviceService;
    private readonly ITP_DevInfoService tP_DevInfoService;
    private readonly ITP_DevAuthorizationService tP_DevAuthorizationService;
    private readonly IAuthSettingService authSettingService;

    /// <summary>
    /// The controls are built before the services are stored, so the event handlers wired in
    /// InitializeComponent exist from the start, but ShowQRCode stays inert until Init sets
    /// InitComplete.
    /// </summary>
    public SPage(INCSettingService settingService, IDeviceService deviceService,
        ITP_DevInfoService tP_DevInfoService, ITP_DevAuthorizationService tP_DevAuthorizationService,
        IAuthSettingService authSettingService)
    {
        InitializeComponent();

        this.settingService = settingService;
        this.deviceService = deviceService;
        this.tP_DevInfoService = tP_DevInfoService;
        this.tP_DevAuthorizationService = tP_DevAuthorizationService;
        this.authSettingService = authSettingService;
    }

    /// <summary>
    /// Holds the record loaded by Init, or the one SaveSetting creates when none was stored; later
    /// saves update this same object, and its old values are what the change flags in SaveSetting
    /// compare against.
    /// </summary>
    NCSetting setting;
    /// <summary>
    /// Places every control at a fixed position and wires the events: the forwarding switch and the
    /// IP and HTTP port boxes redraw the QR code, the picture opens an enlarged view, the two
    /// browse buttons open folder pickers and uibtnCreateQRCode runs SaveSetting. The placeholder
    /// texts set here are overwritten by Init.
    /// </summary>
    private void InitializeComponent()
    {
        label1 = new Sunny.UI.UILabel();
        label2 = new Sunny.UI.UILabel();
        label4 = new Sunny.UI.UILabel();
        label8 = new Sunny.UI.UILabel();
        label6 = new Sunny.UI.UILabel();
        label7 = new Sunny.UI.UILabel();
        label11 = new Sunny.UI.UILabel();
        label12 = new Sunny.UI.UILabel();
        label13 = new Sunny.UI.UILabel();
        uiLabel10 = new Sunny.UI.UILabel();
        uiSwitch1 = new Sunny.UI.UISwitch();
        pic_IPAdress = new PictureBox();
        uiIntegerUpDown1 = new Sunny.UI.UIIntegerUpDown();
        uiLabel14 = new Sunny.UI.UILabel();
        uicbPrinterName = new Sunny.UI.UIComboBox();
        uitxtlocalDirectory = new Sunny.UI.UITextBox();
        uibtbLocalSearch = new Sunny.UI.UIButton();
        uitxt_NCQRLocalPath = new Sunny.UI.UITextBox();
        uibtbNCQRLocalSearch = new Sunny.UI.UIButton();
        uitxtNCFileSuffix = new Sunny.UI.UITextBox();
        uicbNCFileNameDupli = new Sunny.UI.UIComboBox();
        uitxtNCDrawingSuffix = new Sunny.UI.UITextBox();
        uibtnCreateQRCode = new Sunny.UI.UIButton();
        NCSwitch1 = new Sunny.UI.UISwitch();
        uilab_IPAdress = new Sunny.UI.UILabel();
        label9 = new Sunny.UI.UILabel();
        label10 = new Sunny.UI.UILabel();
        uitxtIP = new Sunny.UI.UITextBox();
        uitxtHttpPort = new Sunny.UI.UITextBox();
        uitxtHttpsPort = new Sunny.UI.UITextBox();
        label16 = new Sunny.UI.UILabel();
        label17 = new Sunny.UI.UILabel();
        uiSwitch2 = new Sunny.UI.UISwitch();
        ((System.ComponentModel.ISupportInitialize)pic_IPAdress).BeginInit();
        SuspendLayout();
        label1.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label1.ForeColor = Color.FromArgb(48, 48, 48);
        label1.Location = new Point(178, 80);
        label1.Name = "label1";
        label1.Size = new Size(150, 34);
        label1.TabIndex = 999;
        label1.Text = "是否开启自动刷新";
        label1.TextAlign = ContentAlignment.MiddleRight;
        label2.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label2.ForeColor = Color.FromArgb(48, 48, 48);
        label2.Location = new Point(166, 317);
        label2.Name = "label2";
        label2.Size = new Size(162, 34);
        label2.TabIndex = 999;
        label2.Text = "默认打印机名称";
        label2.TextAlign = ContentAlignment.MiddleRight;
        label4.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label4.ForeColor = Color.FromArgb(48, 48, 48);
        label4.Location = new Point(144, 367);
        label4.Name = "label4";
        label4.Size = new Size(184, 34);
        label4.TabIndex = 999;
        label4.Text = "数控程序下载位置";
        label4.TextAlign = ContentAlignment.MiddleRight;
        label8.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label8.ForeColor = Color.FromArgb(48, 48, 48);
        label8.Location = new Point(131, 416);
        label8.Name = "label8";
        label8.Size = new Size(197, 34);
        label8.TabIndex = 999;
        label8.Text = "数控程序QR码下载位置";
        label8.TextAlign = ContentAlignment.MiddleRight;
        label6.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label6.ForeColor = Color.FromArgb(48, 48, 48);
        label6.Location = new Point(178, 466);
        label6.Name = "label6";
        label6.Size = new Size(150, 34);
        label6.TabIndex = 4;
        label6.Text = "允许的数控程序文件后缀";
        label6.TextAlign = ContentAlignment.MiddleRight;
        label7.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label7.ForeColor = Color.FromArgb(48, 48, 48);
        label7.Location = new Point(154, 517);
        label7.Name = "label7";
        label7.Size = new Size(174, 34);
        label7.TabIndex = 999;
        label7.Text = "数控程序文件命名重复时";
        label7.TextAlign = ContentAlignment.MiddleRight;
        label11.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label11.ForeColor = Color.FromArgb(48, 48, 48);
        label11.Location = new Point(154, 613);
        label11.Name = "label11";
        label11.Size = new Size(174, 34);
        label11.TabIndex = 999;
        label11.Text = "允许的简图文件后缀";
        label11.TextAlign = ContentAlignment.MiddleRight;
        label12.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label12.ForeColor = Color.FromArgb(48, 48, 48);
        label12.Location = new Point(131, 571);
        label12.Name = "label12";
        label12.Size = new Size(197, 34);
        label12.TabIndex = 999;
        label12.Text = "允许数控程序对应的文件修改";
        label12.TextAlign = ContentAlignment.MiddleRight;
        label13.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label13.ForeColor = Color.FromArgb(48, 48, 48);
        label13.Location = new Point(3, 274);
        label13.Name = "label13";
        label13.Size = new Size(325, 34);
        label13.TabIndex = 999;
        label13.Text = "状态刷新周期";
        label13.TextAlign = ContentAlignment.MiddleRight;
        uiLabel10.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiLabel10.ForeColor = Color.FromArgb(48, 48, 48);
        uiLabel10.Location = new Point(86, 619);
        uiLabel10.Name = "uiLabel10";
        uiLabel10.Size = new Size(242, 34);
        uiLabel10.TabIndex = 999;
        uiLabel10.Text = "程序下载时自动显示程序文件";
        uiLabel10.TextAlign = ContentAlignment.MiddleRight;
        uiSwitch1.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiSwitch1.Location = new Point(347, 82);
        uiSwitch1.MinimumSize = new Size(1, 1);
        uiSwitch1.Name = "uiSwitch1";
        uiSwitch1.Size = new Size(90, 32);
        uiSwitch1.TabIndex = 999;
        uiSwitch1.Text = "uiSwitch1";
        uiSwitch1.ValueChanged += new Sunny.UI.UISwitch.OnValueChanged(AutoActive);
        pic_IPAdress.Location = new Point(743, 80);
        pic_IPAdress.Name = "pic_IPAdress";
        pic_IPAdress.Size = new Size(180, 180);
        pic_IPAdress.SizeMode = PictureBoxSizeMode.Zoom;
        pic_IPAdress.TabIndex = 15;
        pic_IPAdress.TabStop = false;
        pic_IPAdress.Click += new EventHandler(ShowQrCode);
        uiIntegerUpDown1.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiIntegerUpDown1.Location = new Point(347, 269);
        uiIntegerUpDown1.Margin = new Padding(4, 5, 4, 5);
        uiIntegerUpDown1.Minimum = 0;
        uiIntegerUpDown1.MinimumSize = new Size(100, 0);
        uiIntegerUpDown1.Name = "uiIntegerUpDown1";
        uiIntegerUpDown1.ShowText = false;
        uiIntegerUpDown1.Size = new Size(114, 39);
        uiIntegerUpDown1.TabIndex = 14;
        uiIntegerUpDown1.Text = "uiIntegerUpDown1";
        uiIntegerUpDown1.TextAlignment = ContentAlignment.MiddleCenter;
        uiIntegerUpDown1.Value = 3;
        uiLabel14.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiLabel14.ForeColor = Color.FromArgb(48, 48, 48);
        uiLabel14.Location = new Point(468, 274);
        uiLabel14.Name = "uiLabel14";
        uiLabel14.Size = new Size(58, 34);
        uiLabel14.TabIndex = 13;
        uiLabel14.Text = "分钟";
        uiLabel14.TextAlign = ContentAlignment.MiddleLeft;
        uicbPrinterName.DataSource = null;
        uicbPrinterName.FillColor = Color.White;
        uicbPrinterName.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uicbPrinterName.ItemHoverColor = Color.FromArgb(155, 200, 255);
        uicbPrinterName.ItemSelectForeColor = Color.FromArgb(235, 243, 255);
        uicbPrinterName.Location = new Point(347, 317);
        uicbPrinterName.Margin = new Padding(4, 5, 4, 5);
        uicbPrinterName.MinimumSize = new Size(63, 0);
        uicbPrinterName.Name = "uicbPrinterName";
        uicbPrinterName.Padding = new Padding(0, 0, 30, 2);
        uicbPrinterName.Size = new Size(370, 41);
        uicbPrinterName.SymbolSize = 24;
        uicbPrinterName.TabIndex = 3;
        uicbPrinterName.Text = "uicbPrinterName";
        uicbPrinterName.TextAlignment = ContentAlignment.MiddleLeft;
        uicbPrinterName.Watermark = "";
        uitxtlocalDirectory.Enabled = false;
        uitxtlocalDirectory.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uitxtlocalDirectory.Location = new Point(347, 367);
        uitxtlocalDirectory.Margin = new Padding(4, 5, 4, 5);
        uitxtlocalDirectory.MinimumSize = new Size(1, 16);
        uitxtlocalDirectory.Name = "uitxtlocalDirectory";
        uitxtlocalDirectory.Padding = new Padding(5);
        uitxtlocalDirectory.ShowText = false;
        uitxtlocalDirectory.Size = new Size(370, 40);
        uitxtlocalDirectory.TabIndex = 12;
        uitxtlocalDirectory.Text = "uitxtlocalDirectory";
        uitxtlocalDirectory.TextAlignment = ContentAlignment.MiddleLeft;
        uitxtlocalDirectory.Watermark = "";
        uibtbLocalSearch.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uibtbLocalSearch.Location = new Point(743, 371);
        uibtbLocalSearch.MinimumSize = new Size(1, 1);
        uibtbLocalSearch.Name = "uibtbLocalSearch";
        uibtbLocalSearch.Size = new Size(90, 36);
        uibtbLocalSearch.TabIndex = 11;
        uibtbLocalSearch.Text = "浏览";
        uibtbLocalSearch.TipsFont = new Font(FontNames.MicrosoftYaHei, 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uibtbLocalSearch.Click += new EventHandler(SelectFolder);
        uitxt_NCQRLocalPath.Enabled = false;
        uitxt_NCQRLocalPath.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uitxt_NCQRLocalPath.Location = new Point(347, 416);
        uitxt_NCQRLocalPath.Margin = new Padding(4, 5, 4, 5);
        uitxt_NCQRLocalPath.MinimumSize = new Size(1, 16);
        uitxt_NCQRLocalPath.Name = "uitxt_NCQRLocalPath";
        uitxt_NCQRLocalPath.Padding = new Padding(5);
        uitxt_NCQRLocalPath.ShowText = false;
        uitxt_NCQRLocalPath.Size = new Size(370, 40);
        uitxt_NCQRLocalPath.TabIndex = 10;
        uitxt_NCQRLocalPath.Text = "uitxt_NCQRLocalPath";
        uitxt_NCQRLocalPath.TextAlignment = ContentAlignment.MiddleLeft;
        uitxt_NCQRLocalPath.Watermark = "";
        uibtbNCQRLocalSearch.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uibtbNCQRLocalSearch.Location = new Point(743, 420);
        uibtbNCQRLocalSearch.MinimumSize = new Size(1, 1);
        uibtbNCQRLocalSearch.Name = "uibtbNCQRLocalSearch";
        uibtbNCQRLocalSearch.Size = new Size(90, 36);
        uibtbNCQRLocalSearch.TabIndex = 9;
        uibtbNCQRLocalSearch.Text = "浏览";
        uibtbNCQRLocalSearch.TipsFont = new Font(FontNames.MicrosoftYaHei, 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uibtbNCQRLocalSearch.Click += new EventHandler(SelectQRCodeFolder);
        uitxtNCFileSuffix.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uitxtNCFileSuffix.Location = new Point(347, 466);
        uitxtNCFileSuffix.Margin = new Padding(4, 5, 4, 5);
        uitxtNCFileSuffix.MinimumSize = new Size(1, 16);
        uitxtNCFileSuffix.Name = "uitxtNCFileSuffix";
        uitxtNCFileSuffix.Padding = new Padding(5);
        uitxtNCFileSuffix.ShowText = false;
        uitxtNCFileSuffix.Size = new Size(370, 40);
        uitxtNCFileSuffix.TabIndex = 4;
        uitxtNCFileSuffix.Text = "uitxtNCFileSuffix";
        uitxtNCFileSuffix.TextAlignment = ContentAlignment.MiddleLeft;
        uitxtNCFileSuffix.Watermark = "";
        uicbNCFileNameDupli.DataSource = null;
        uicbNCFileNameDupli.FillColor = Color.White;
        uicbNCFileNameDupli.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uicbNCFileNameDupli.ItemHoverColor = Color.FromArgb(155, 200, 255);
        uicbNCFileNameDupli.ItemSelectForeColor = Color.FromArgb(235, 243, 255);
        uicbNCFileNameDupli.Location = new Point(347, 517);
        uicbNCFileNameDupli.Margin = new Padding(4, 5, 4, 5);
        uicbNCFileNameDupli.MinimumSize = new Size(63, 0);
        uicbNCFileNameDupli.Name = "uicbNCFileNameDupli";
        uicbNCFileNameDupli.Padding = new Padding(0, 0, 30, 2);
        uicbNCFileNameDupli.Size = new Size(179, 41);
        uicbNCFileNameDupli.SymbolSize = 24;
        uicbNCFileNameDupli.TabIndex = 5;
        uicbNCFileNameDupli.Text = "uicbNCFileNameDupli";
        uicbNCFileNameDupli.TextAlignment = ContentAlignment.MiddleLeft;
        uicbNCFileNameDupli.Watermark = "";
        uitxtNCDrawingSuffix.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uitxtNCDrawingSuffix.Location = new Point(347, 613);
        uitxtNCDrawingSuffix.Margin = new Padding(4, 5, 4, 5);
        uitxtNCDrawingSuffix.MinimumSize = new Size(1, 16);
        uitxtNCDrawingSuffix.Name = "uitxtNCDrawingSuffix";
        uitxtNCDrawingSuffix.Padding = new Padding(5);
        uitxtNCDrawingSuffix.ShowText = false;
        uitxtNCDrawingSuffix.Size = new Size(370, 40);
        uitxtNCDrawingSuffix.TabIndex = 6;
        uitxtNCDrawingSuffix.Text = "uitxtNCDrawingSuffix";
        uitxtNCDrawingSuffix.TextAlignment = ContentAlignment.MiddleLeft;
        uitxtNCDrawingSuffix.Watermark = "";
        uibtnCreateQRCode.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uibtnCreateQRCode.Location = new Point(468, 731);
        uibtnCreateQRCode.MinimumSize = new Size(1, 1);
        uibtnCreateQRCode.Name = "uibtnCreateQRCode";
        uibtnCreateQRCode.Size = new Size(90, 36);
        uibtnCreateQRCode.TabIndex = 7;
        uibtnCreateQRCode.Text = "生成二维码";
        uibtnCreateQRCode.TipsFont = new Font(FontNames.MicrosoftYaHei, 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uibtnCreateQRCode.Click += new EventHandler(SaveSetting);
        NCSwitch1.ActiveText = "开放";
        NCSwitch1.Enabled = false;
        NCSwitch1.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        NCSwitch1.InActiveText = "关闭";
        NCSwitch1.Location = new Point(347, 571);
        NCSwitch1.MinimumSize = new Size(1, 1);
        NCSwitch1.Name = "NCSwitch1";
        NCSwitch1.Size = new Size(90, 32);
        NCSwitch1.TabIndex = 6;
        NCSwitch1.Text = "uiSwitch1";
        uilab_IPAdress.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uilab_IPAdress.ForeColor = Color.FromArgb(48, 48, 48);
        uilab_IPAdress.Location = new Point(347, 226);
        uilab_IPAdress.Name = "uilab_IPAdress";
        uilab_IPAdress.Size = new Size(346, 34);
        uilab_IPAdress.TabIndex = 5;
        uilab_IPAdress.Text = "127.0.0.1:80";
        uilab_IPAdress.TextAlign = ContentAlignment.MiddleLeft;
        label9.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label9.ForeColor = Color.FromArgb(48, 48, 48);
        label9.Location = new Point(166, 132);
        label9.Name = "label9";
        label9.Size = new Size(162, 34);
        label9.TabIndex = 4;
        label9.Text = "本机转发电脑IP";
        label9.TextAlign = ContentAlignment.MiddleRight;
        label10.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label10.ForeColor = Color.FromArgb(48, 48, 48);
        label10.Location = new Point(82, 179);
        label10.Name = "label10";
        label10.Size = new Size(246, 34);
        label10.TabIndex = 3;
        label10.Text = "本机转发端口Http/Https";
        label10.TextAlign = ContentAlignment.MiddleRight;
        uitxtIP.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uitxtIP.Location = new Point(347, 126);
        uitxtIP.Margin = new Padding(4, 5, 4, 5);
        uitxtIP.MinimumSize = new Size(1, 16);
        uitxtIP.Name = "uitxtIP";
        uitxtIP.Padding = new Padding(5);
        uitxtIP.ShowText = false;
        uitxtIP.Size = new Size(267, 40);
        uitxtIP.TabIndex = 0;
        uitxtIP.Text = "uitxtIP";
        uitxtIP.TextAlignment = ContentAlignment.MiddleLeft;
        uitxtIP.Watermark = "";
        uitxtIP.TextChanged += new EventHandler(uitxtHttpPort_TextChanged);
        uitxtHttpPort.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uitxtHttpPort.Location = new Point(347, 175);
        uitxtHttpPort.Margin = new Padding(4, 5, 4, 5);
        uitxtHttpPort.MinimumSize = new Size(1, 16);
        uitxtHttpPort.Name = "uitxtHttpPort";
        uitxtHttpPort.Padding = new Padding(5);
        uitxtHttpPort.ShowText = false;
        uitxtHttpPort.Size = new Size(63, 40);
        uitxtHttpPort.TabIndex = 1;
        uitxtHttpPort.Text = "uitxtHttpPort";
        uitxtHttpPort.TextAlignment = ContentAlignment.MiddleLeft;
        uitxtHttpPort.Watermark = "";
        uitxtHttpPort.TextChanged += new EventHandler(uitxtHttpsPort_TextChanged);
        uitxtHttpsPort.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uitxtHttpsPort.Location = new Point(432, 175);
        uitxtHttpsPort.Margin = new Padding(4, 5, 4, 5);
        uitxtHttpsPort.MinimumSize = new Size(1, 16);
        uitxtHttpsPort.Name = "uitxtHttpsPort";
        uitxtHttpsPort.Padding = new Padding(5);
        uitxtHttpsPort.ShowText = false;
        uitxtHttpsPort.Size = new Size(62, 40);
        uitxtHttpsPort.TabIndex = 2;
        uitxtHttpsPort.Text = "uitxtHttpsPort";
        uitxtHttpsPort.TextAlignment = ContentAlignment.MiddleLeft;
        uitxtHttpsPort.Watermark = "";
        label16.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label16.ForeColor = Color.FromArgb(48, 48, 48);
        label16.Location = new Point(413, 179);
        label16.Name = "label16";
        label16.Size = new Size(19, 34);
        label16.TabIndex = 999;
        label16.Text = "/";
        label16.TextAlign = ContentAlignment.MiddleRight;
        label17.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        label17.ForeColor = Color.FromArgb(48, 48, 48);
        label17.Location = new Point(82, 668);
        label17.Name = "label17";
        label17.Size = new Size(242, 34);
        label17.TabIndex = 1000;
        label17.Text = "ESOP工艺文件模块";
        label17.TextAlign = ContentAlignment.MiddleRight;
        uiSwitch2.Font = new Font(FontNames.MicrosoftYaHei, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        uiSwitch2.Location = new Point(347, 670);
        uiSwitch2.MinimumSize = new Size(1, 1);
        uiSwitch2.Name = "uiSwitch2";
        uiSwitch2.Size = new Size(90, 32);
        uiSwitch2.TabIndex = 1001;
        uiSwitch2.Text = "uiSwitch1";
        AllowShowTitle = true;
        AutoScaleMode = AutoScaleMode.None;
        ClientSize = new Size(1290, 807);
        Controls.Add(uiSwitch2);
        Controls.Add(label17);
        Controls.Add(label16);
        Controls.Add(uitxtHttpsPort);
        Controls.Add(uitxtIP);
        Controls.Add(label10);
        Controls.Add(label9);
        Controls.Add(uitxtHttpPort);
        Controls.Add(uilab_IPAdress);
        Controls.Add(NCSwitch1);
        Controls.Add(uibtnCreateQRCode);
        Controls.Add(uitxtNCDrawingSuffix);
        Controls.Add(uicbNCFileNameDupli);
        Controls.Add(uitxtNCFileSuffix);
        Controls.Add(uibtbNCQRLocalSearch);
        Controls.Add(uitxt_NCQRLocalPath);
        Controls.Add(uibtbLocalSearch);
        Controls.Add(uitxtlocalDirectory);
        Controls.Add(uicbPrinterName);
        Controls.Add(uiLabel14);
        Controls.Add(uiIntegerUpDown1);
        Controls.Add(pic_IPAdress);
        Controls.Add(uiSwitch1);
        Controls.Add(label13);
        Controls.Add(label12);
        Controls.Add(label11);
        Controls.Add(label7);
        Controls.Add(label6);
        Controls.Add(label8);
        Controls.Add(label4);
        Controls.Add(label2);
        Controls.Add(label1);
        Name = "uiNCSettingPage";
        Padding = new Padding(0, 35, 0, 0);
        ShowTitle = true;
        Symbol = 559577;
        Text = "设置";
        ((System.ComponentModel.ISupportInitialize)pic_IPAdress).EndInit();
        ResumeLayout(false);
    }

    /// <summary>
    /// Runs as async void, so a failure in GetFirstAsync is not returned to the caller. Both combo
    /// boxes are bound before the settings are read so that the SelectedValue assignments below
    /// have items to match.
    /// </summary>
    public override async void Init()
    {
        base.Init();

        //添加打印机
        List<ComboBoxItem> comboBoxItems = new List<ComboBoxItem> { new ComboBoxItem(string.Empty, "请选择打印机") };
        // The first item has an empty value, so an empty or cleared DefaultPrinter selects this
        // placeholder rather than an installed printer.
        foreach (string item in PrinterSettings.InstalledPrinters)
            comboBoxItems.Add(new ComboBoxItem(item, item));
        // DataSource is set before DisplayMember and ValueMember, which map each ComboBoxItem's
        // Text to the visible label and its Value to SelectedValue.
        uicbPrinterName.DataSource = comboBoxItems;
        uicbPrinterName.DisplayMember = "Text";
        uicbPrinterName.ValueMember = "Value";

        //添加查重设置
        uicbNCFileNameDupli.DataSource = EnumExtension.GetEnumNameTextcbItemList(NCFileNameDupliEnum.COVER, true);
        uicbNCFileNameDupli.DisplayMember = "Text";
        uicbNCFileNameDupli.ValueMember = "Value";

        //读取参数
        setting = await settingService.GetFirstAsync();
        // With no stored settings, the page shows defaults: the local IP, the default ports and a
        // 3-minute interval.
        if (setting == null)
        {
            uiSwitch1.Active = false;
            string? localIP = CommonUtil.GetLocalIPAddress()?.ToString();
            uitxtIP.Text = localIP ?? string.Empty;
            uitxtHttpPort.Text = GlobalVars.DefaultRemoteTransPort_Http.ToString();
            uitxtHttpsPort.Text = GlobalVars.DefaultRemoteTransPort_Https.ToString();
            uiIntegerUpDown1.Value = 3;

            uicbPrinterName.SelectedValue = string.Empty;
            uitxtlocalDirectory.Text = string.Empty;
            uitxt_NCQRLocalPath.Text = string.Empty;
            uitxtNCFileSuffix.Text = string.Empty;
            uicbNCFileNameDupli.SelectedValue = string.Empty;
            NCSwitch1.Active = false;
            uitxtNCDrawingSuffix.Text = string.Empty;
            uiSwitch2.Active = false;
            // Set only after every control is filled; the TextChanged events raised by the
            // assignments above all hit the InitComplete guard and draw nothing.
            InitComplete = true;
        }
        else
        {
            uiSwitch1.Active = setting.IsRemoteTrans;
            uitxtIP.Text = setting.RemoteTransIp;
            // A stored but empty IP falls back to the machine's local address, or to empty if none
            // is found.
            if (string.IsNullOrEmpty(uitxtIP.Text))
            {
                string? localIP = CommonUtil.GetLocalIPAddress()?.ToString();
                uitxtIP.Text = localIP ?? string.Empty;
            }

            // A null stored port shows the default port rather than an empty box.
            uitxtHttpPort.Text = setting.RemoteTransPort == null ? GlobalVars.DefaultRemoteTransPort_Http.ToString()
                : setting.RemoteTransPort.ToString();
            uitxtHttpsPort.Text = setting.RemoteTransHTTPSPort == null ? GlobalVars.DefaultRemoteTransPort_Https.ToString()
                : setting.RemoteTransHTTPSPort.ToString();
            // A stored null interval shows as 3 minutes, the same default the no-settings branch
            // uses.
            uiIntegerUpDown1.Value = setting.DeviceStatusFreshMin ?? 3;

            uicbPrinterName.SelectedValue = setting.DefaultPrinter;
            uitxtlocalDirectory.Text = setting.NCLocalPath;
            uitxt_NCQRLocalPath.Text = setting.NCQRLocalPath;
            uitxtNCFileSuffix.Text = setting.NCFileSuffix;
            uicbNCFileNameDupli.SelectedValue = setting.NCFileNameDupli;
            // NCSwitch1 is forced off here and is disabled in InitializeComponent, so SaveSetting
            // always writes IsNCFileCanModify as false.
            NCSwitch1.Active = false;
            uitxtNCDrawingSuffix.Text = setting.NCDrawingFileSuffix;
            uiSwitch2.Active = setting.IsOpenESOP;
            InitComplete = true;

            // The QR code is drawn only here, after InitComplete is set. The no-settings branch
            // leaves it blank until a field changes.
            ShowQRCode();
        }
    }

    public override void Final()
    {
        // The QR image is created by this page, so it is released when the page closes.
        Image? image = pic_IPAdress.Image;
        if (image != null)
        {
            image.Dispose();
            pic_IPAdress.Image = null;
        }
        // The image is cleared before base.Final runs.
        base.Final();
    }

    /// <summary>
    /// False from construction until Init finishes and never reset afterwards; ShowQRCode checks it
    /// on every call.
    /// </summary>
    bool InitComplete;
    /// <summary>
    /// Raised by the forwarding switch; turning it off clears the picture, and turning it on draws
    /// the current address.
    /// </summary>
    private void AutoActive(object sender, bool value)
    {
        ShowQRCode();
    }

    /// <summary>
    /// Wired to the IP box's TextChanged in InitializeComponent.
    /// </summary>
    private void uitxtHttpPort_TextChanged(object sender, EventArgs e)
    {
        ShowQRCode();
    }

    /// <summary>
    /// Wired to the HTTP port box's TextChanged in InitializeComponent. The HTTPS port never
    /// appears in the QR address.
    /// </summary>
    private void uitxtHttpsPort_TextChanged(object sender, EventArgs e)
    {
        ShowQRCode();
    }

    /// <summary>
    /// 绘制IP地址二维码
    /// </summary>
    private void ShowQRCode()
    {
        // TextChanged fires while Init fills the boxes. This guard keeps the QR code from being
        // drawn from half-loaded values.
        if (InitComplete)
        {
            // The previous QR image is disposed before it is replaced or cleared. When forwarding
            // is off or the IP is empty, the picture stays blank and the address label keeps its
            // last text.
            Image? image = pic_IPAdress.Image;
            if (image != null)
            {
                image.Dispose();
                pic_IPAdress.Image = null;
            }

            if (uiSwitch1.Active)
            {
                // The IP is trimmed here and in SaveSetting, so surrounding spaces never reach the
                // address or the stored value.
                string ip = uitxtIP.Text.Trim();
                if (!string.IsNullOrEmpty(ip))
                {
                    // This int check is wider than the short conversion SaveSetting applies, so a
                    // port text accepted here can still be refused on save.
                    string http = uitxtHttpPort.Text.Trim();
                    // A non-numeric HTTP port is cleared and the address is built without a port.
                    // Setting the text raises ShowQRCode again, and that pass finds the text
                    // already empty, so it does not loop.
                    if (!int.TryParse(http, out int port))
                    {
                        http = string.Empty;
                        uitxtHttpPort.Text = http;
                    }

                    string address = EVVEZO.Common.GlobalVars.RemoteTransUrl + ip +
                        (http == string.Empty ? string.Empty : $":{http}");
                    uilab_IPAdress.Text = address;
                    pic_IPAdress.Image = EVVEZO.Common.Common.GenQRCode(address);
                }
            }
        }
    }


    /// <summary>
    /// Opens the current QR image in a masked dialog when the picture is clicked; with no image,
    /// for example while forwarding is off, the click does nothing.
    /// </summary>
    private void ShowQrCode(object sender, EventArgs e)
    {
        Image? image = pic_IPAdress.Image;
        if (image != null)
        {
            using (ShowPicture dialog = new ShowPicture(string.Empty, image))
            {
                dialog.Render();
                dialog.ShowDialogWithMask();
            }
        }
    }

    /// <summary>
    /// The path box is disabled, so this picker is the only way to change the NC download folder.
    /// The current text is passed by reference and replaced only when SelectDirEx returns true.
    /// </summary>
    private void SelectFolder(object sender, EventArgs e)
    {
        string folder = uitxtlocalDirectory.Text;
        // The box keeps its old path when the folder dialog is cancelled.
        if (Sunny.UI.DirEx.SelectDirEx("", ref folder))
        {
            uitxtlocalDirectory.Text = folder;
        }
    }

    /// <summary>
    /// Same pattern as SelectFolder, for the NC QR code download folder.
    /// </summary>
    private void SelectQRCodeFolder(object sender, EventArgs e)
    {
        string folder = uitxt_NCQRLocalPath.Text;
        if (Sunny.UI.DirEx.SelectDirEx("", ref folder))
        {
            uitxt_NCQRLocalPath.Text = folder;
        }
    }

    /// <summary>
    /// 保存设置
    /// </summary>
    private async void SaveSetting(object sender, EventArgs e)
    {
        // The four restart flags are combined after the save to decide whether the forwarding
        // process is touched at all; isFresh separately decides whether the refresh timer is
        // reset.
        bool isNeedRestartProcess = false, isNeedRestartProcess_IP = false,
            isNeedRestartProcess_Http = false, isNeedRestartProcess_Https = false;
        bool isFresh = false;

        // The up-down control allows a minimum of 0, so this check is the only thing that keeps a
        // zero interval out of the record.
        int autoFresh = uiIntegerUpDown1.Value;
        // A zero-minute refresh interval is rejected before anything is read or saved.
        if (autoFresh == 0)
        {
            this.ShowWarningDialog2("设置的状态刷新周期不能为0分钟!");
            uiIntegerUpDown1.Focus();
            return;
        }
        // Ports are held as short. For example, "8080" converts, while "70000" or "80a" fails and
        // shows the format warning; both checks run before any field of the record is changed.
        short? httpPort = null, httpsPort = null;
        string uitxtHttpPortTxt = uitxtHttpPort.Text.Trim();
        // An empty box saves a null port. Any other text must convert to a short, else nothing is saved.
        if (uitxtHttpPortTxt != string.Empty) httpPort = short.TryParse(uitxtHttpPortTxt, out short http) ? http : null;
        string uitxtHttpsPortTxt = uitxtHttpsPort.Text.Trim();
        if (uitxtHttpsPortTxt != string.Empty) httpsPort = short.TryParse(uitxtHttpsPortTxt, out short https) ? https : null;
        if ((uitxtHttpPortTxt != string.Empty && httpPort == null) || (uitxtHttpsPortTxt != string.Empty && httpsPort == null))
        {
            this.ShowWarningDialog2("端口格式不正确!");
            return;
        }

        // With no stored row, a new NCSetting is created here, so the ESOP comparison below starts
        // from its default value.
        if (setting == null)
            setting = new NCSetting();

        // ESOP_CampPoints accumulates the cost, Camp carries it to SaveAsync, and uiLableIP
        // carries the device id to SaveAsync.
        int ESOP_CampPoints = 0, Camp = 0;
        string uiLableIP = "";
        //先检查ESOP模块 授权余额够不够
        if (setting.IsOpenESOP != uiSwitch2.Active)//改动即检查
        {
            // Reads the first device row; its authorization window, AllPoints and DeviceId are all
            // used below.
            TP_DevInfo device = await tP_DevInfoService.GetFirstOneAsync();
            bool flag = false;
            if (device.AuthorizationValidityBeginTime != null && device.AuthorizationValidityEndTime != null)
            {
                // Only DurationSale authorizations are passed to CheckIsValidity.
                var tp_DevAuthorizations = await tP_DevAuthorizationService.GetDataByProductTypeAsync((byte)ProductTypeEnum.DurationSale);
                flag = EVVEZO.Common.Common.CheckIsValidity(device, tp_DevAuthorizations);
            }
            // A device whose authorization window is set and passes CheckIsValidity skips the
            // point calculation entirely, so Camp stays 0.
            if (!flag)
            {
                AuthSetting authSetting = await authSettingService.GetFirstOneAsync();
                bool HavaAuth = false;

                // The activation fee is added only when turning ESOP on and no enabled ESOP_NCFile
                // authorization exists. Turning it off, or an existing authorization, charges only
                // the per-file and per-data points.
                if (uiSwitch2.Active)
                {
                    // An authorization counts only when its ProductNo is ESOP_NCFile and IsEnabled
                    // is 1; a null IsEnabled reads as 0 and does not count.
                    var esopAuthorizations = await tP_DevAuthorizationService.GetDataByProductTypeAsync((byte)ProductTypeEnum.FeatureSale);
                    HavaAuth = esopAuthorizations
                                     .Where(p => p.ProductType == (byte)ProductTypeEnum.FeatureSale && p.ProductNo == nameof(ProductNoEnum.ESOP_NCFile)
                                          && p.IsEnabled.GetValueOrDefault() == 1).Count() > 0;
                    if (!HavaAuth)
                        ESOP_CampPoints += authSetting.ESOPActivationPoints;
                }
                (int ncFileCount, int ncFileDataCount) = await deviceService.GetNCCountAndDataCount(0);
                // Each NC file costs SingleDevNCPoints, and each data record adds
                // SingleDevDataPoints on top. Counts of zero add nothing.
                if (ncFileCount > 0)
                    ESOP_CampPoints += ncFileCount * authSetting.SingleDevNCPoints;
                if (ncFileDataCount > 0)
                    ESOP_CampPoints += ncFileDataCount * authSetting.SingleDevDataPoints;

                if (!HavaAuth && uiSwitch2.Active)
                {
                    // Balance shown to the user, leaving the activation fee out of the charge.
                    // Example: AllPoints 100, activation 20, 3 NC files at 5 points and 2 data
                    // records at 1 point give ESOP_CampPoints 37, so newCamp is 100 - 17 = 83. The
                    // save is refused only when the full 37 is more than 100.
                    int newCamp = device.AllPoints.GetValueOrDefault() - (ESOP_CampPoints - authSetting.ESOPActivationPoints);
                    // AllPoints is nullable; when it is null this lifted comparison is false, so
                    // the save is not refused here.
                    if ((ESOP_CampPoints) > device.AllPoints)
                    {
                        this.ShowErrorDialog2($"开启该模块，需消耗初始点{authSetting.ESOPActivationPoints}点,但授权余额点数{newCamp}点不足,请先进行充值！");
                        return;
                    }
                    //弹窗询问 能不能开启
                    if (!this.ShowAskDialog2($"开启该模块，需消耗初始点{authSetting.ESOPActivationPoints}点,授权余额点数{newCamp}点,会弹窗询问,确认是否开启？",
                            true, UIMessageDialogButtons.Cancel))
                        return;
                }
            }
            // Camp and the device id go to SaveAsync together with the settings. Both stay 0 and
            // empty when the ESOP switch was not changed.
            Camp = (ESOP_CampPoints);//积分
            uiLableIP = device.DeviceId;
        }

        // Any change to the switch, IP or either port restarts or stops the forwarding process
        // after the save. Changes to the other fields never touch it.
        isNeedRestartProcess = !setting.IsRemoteTrans.Equals(uiSwitch1.Active);
        // A stored null IP counts as empty, so an empty IP box is not treated as a change.
        isNeedRestartProcess_IP = (setting.RemoteTransIp ?? string.Empty) != uitxtIP.Text.Trim();
        // A null port is treated as 80 (and as 443 for HTTPS on the next line), so a null stored
        // port and an explicit 80 count as unchanged and do not restart the service.
        isNeedRestartProcess_Http = !(setting.RemoteTransPort ?? 80).Equals(httpPort ?? 80);
        isNeedRestartProcess_Https = !(setting.RemoteTransHTTPSPort ?? 443).Equals(httpsPort ?? 443);
        // A null stored interval counts as 0, and autoFresh is never 0 at this point, so a record
        // without an interval always resets the timer.
        isFresh = setting.DeviceStatusFreshMin.GetValueOrDefault() != autoFresh;

        // The record is overwritten only after all the change flags have read its old values;
        // moving these assignments above the flags would make every flag false.
        setting.IsRemoteTrans = uiSwitch1.Active;
        setting.RemoteTransIp = uitxtIP.Text.Trim();
        setting.RemoteTransPort = httpPort;
        setting.RemoteTransHTTPSPort = httpsPort;
        setting.DeviceStatusFreshMin = autoFresh;
        // Concatenating with string.Empty turns a null selection into an empty string.
        setting.DefaultPrinter = string.Empty + uicbPrinterName.SelectedValue?.ToString();
        setting.NCLocalPath = uitxtlocalDirectory.Text;
        setting.NCQRLocalPath = uitxt_NCQRLocalPath.Text;
        // Suffixes are stored in lower case.
        setting.NCFileSuffix = uitxtNCFileSuffix.Text.ToLower();
        setting.NCFileNameDupli = string.Empty + uicbNCFileNameDupli.SelectedValue?.ToString();
        setting.IsNCFileCanModify = NCSwitch1.Active;
        setting.NCDrawingFileSuffix = uitxtNCDrawingSuffix.Text.ToLower();
        setting.IsOpenESOP = uiSwitch2.Active;

        // The charge and device id go in the same call as the settings; when the ESOP switch did
        // not change they are 0 and an empty string.
        await settingService.SaveAsync(setting, Camp, uiLableIP);

        // Start or stop follows the value just saved, so the process state matches the stored
        // settings even if the start fails. The failure is only logged and shown.
        if (isNeedRestartProcess | isNeedRestartProcess_IP | isNeedRestartProcess_Http | isNeedRestartProcess_Https)
        {
            // Reads the value just assigned, so switching forwarding off stops the process even
            // when the IP or ports also changed.
            if (setting.IsRemoteTrans)
            {
                try
                {
                    // The last argument is true only when the IP or HTTP port changed. A change to
                    // the HTTPS port alone passes false.
                    CommonUtil.StartExeProcess(Environment.CurrentDirectory, EVVEZO.Common.GlobalVars.RemoteTransExeName
                        , setting.RemoteTransIp, setting.RemoteTransPort, setting.RemoteTransHTTPSPort, true,
                        (isNeedRestartProcess_IP | isNeedRestartProcess_Http));
                    _logger.Info($"RemoteTransServer:已启动@{setting.RemoteTransIp}:{setting.RemoteTransPort}");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"启动RemoteTransServer@{setting.RemoteTransIp}:{setting.RemoteTransPort}失败");
                    this.ShowErrorDialog2($"启动RemoteTransServer服务失败:{ex.Message}");
                }
            }
            else
            {
                try
                {
                    // Stops the process by its executable name; the IP and port appear only in the
                    // log text.
                    CommonUtil.KillExeProcess(GlobalVars.RemoteTransExeName);
                    _logger.Info($"RemoteTransServer:已停止@{setting.RemoteTransIp}:{setting.RemoteTransPort}");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"停止RemoteTransServer@{setting.RemoteTransIp}:{setting.RemoteTransPort}失败");
                    this.ShowErrorDialog2($"停止结束RemoteTransServer服务失败:{ex.Message}");
                }
            }
        }

        // The timer values are static on AcquisitionDataUtil, so the new interval applies beyond
        // this page.
        if (isFresh)
        {
            // FreshMin_old keeps the running interval only while the timer is started. Otherwise
            // it is 0 before StartOrStop applies the new interval.
            if (AcquisitionDataUtil.IsTimerStart)
                AcquisitionDataUtil.FreshMin_old = AcquisitionDataUtil.FreshMin;
            else
                AcquisitionDataUtil.FreshMin_old = 0;
            // DeviceStatusFreshMin was just set to autoFresh, so this is the new nonzero interval.
            AcquisitionDataUtil.FreshMin = setting.DeviceStatusFreshMin ?? 0;
            AcquisitionDataUtil.TimerCommon.StartOrStop();
        }
        // The success message appears even after a forwarding start or stop error, because the
        // settings themselves were already saved.
        this.ShowSuccessDialog2("设置保存成功");
    }

    /// <summary>
    /// Disposes the designer container when it exists, then lets the base page dispose the rest.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components = null;
    private Sunny.UI.UILabel label1;
    private Sunny.UI.UILabel label2;
    private Sunny.UI.UILabel label4;
    private Sunny.UI.UILabel label8;
    private Sunny.UI.UILabel label6;
    private Sunny.UI.UILabel label7;
    private Sunny.UI.UILabel label11;
    private Sunny.UI.UILabel label12;
    private Sunny.UI.UILabel label13;
    private Sunny.UI.UILabel uiLabel10;
    /// <summary>
    /// The forwarding switch; its state is saved as IsRemoteTrans and decides whether a QR code is
    /// drawn.
    /// </summary>
    private Sunny.UI.UISwitch uiSwitch1;
    private PictureBox pic_IPAdress;
    /// <summary>
    /// The status refresh interval in minutes, saved as DeviceStatusFreshMin.
    /// </summary>
    private Sunny.UI.UIIntegerUpDown uiIntegerUpDown1;
    private Sunny.UI.UILabel uiLabel14;
    private Sunny.UI.UIComboBox uicbPrinterName;
    private Sunny.UI.UITextBox uitxtlocalDirectory;
    private Sunny.UI.UIButton uibtbLocalSearch;
    private Sunny.UI.UITextBox uitxt_NCQRLocalPath;
    private Sunny.UI.UIButton uibtbNCQRLocalSearch;
    private Sunny.UI.UITextBox uitxtNCFileSuffix;
    private Sunny.UI.UIComboBox uicbNCFileNameDupli;
    private Sunny.UI.UITextBox uitxtNCDrawingSuffix;
    private Sunny.UI.UIButton uibtnCreateQRCode;
    private Sunny.UI.UISwitch NCSwitch1;
    private Sunny.UI.UILabel uilab_IPAdress;
    private Sunny.UI.UILabel label9;
    private Sunny.UI.UILabel label10;
    private Sunny.UI.UITextBox uitxtIP;
    private Sunny.UI.UITextBox uitxtHttpPort;
    private Sunny.UI.UITextBox uitxtHttpsPort;
    private Sunny.UI.UILabel label16;
    private Sunny.UI.UILabel label17;
    /// <summary>
    /// The ESOP module switch; any difference from the stored IsOpenESOP triggers the point
    /// calculation in SaveSetting.
    /// </summary>
    private Sunny.UI.UISwitch uiSwitch2;
}
