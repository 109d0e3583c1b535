/*
 * Shows the configured NC program folder and QR folder paths and lets the user empty the QR
 * folder. Init loads the first NC setting record, puts its two paths in the value labels, or
 * disables both buttons when no record exists. The clear button asks for confirmation, then runs
 * DeleteQRFiles under a busy mask using the setting cached by Init. The generate button shows the
 * mask around an empty action.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using Autofac.Core;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using Sunny.UI;
using EVVEZO.Common;
using EVVEZO_Interface.NC;
using BriveVel.Entities;

namespace TelraRen.QRManage;

public partial class QRMPage : UIPage
{
    /// <summary>
    ///     必须要的Logger
    /// </summary>
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Injected through the constructor; supplies the setting record read in Init.
    /// </summary>
    private readonly INCSettingService _nCSettingService;

    private UIButton appCompatButton1;

    private UIButton appCompatButton2;

    private IContainer components;

    /// <summary>
    /// Null until Init's await completes, and stays null when no setting exists; DeleteQRFiles
    /// reads its QR path.
    /// </summary>
    private NCSetting _ncSetting;

    private UILabel uiLabel1;

    private UILabel uiLabel2;

    private UILabel uiLabel3;

    private UILabel uiLabel4;

    private UILabel uiLabel5;

    private UIIntegerUpDown uiIntegerUpDown1;

    public QRMPage(INCSettingService settingService)
    {
        InitializeComponent();
        _nCSettingService = settingService;
        // Clears the designer placeholder text, so the value labels stay blank until Init fills
        // them.
        uiLabel3.Text = uiLabel4.Text = string.Empty;
    }


    /// <summary>
    /// 初始化页面
    /// </summary>
    public override async void Init()
    {
        base.Init();
        // Init is async void, so the buttons stay enabled until the settings load; a click before
        // then reaches DeleteQRFiles with _ncSetting still null.
        _ncSetting = await _nCSettingService.GetFirstAsync();
        if (_ncSetting != null)
        {
            uiLabel3.Text = _ncSetting.NCLocalPath;
            uiLabel4.Text = _ncSetting.NCQRLocalPath;
        }
        else
        {
            // Without a setting there are no paths to act on, so both actions are turned off.
            appCompatButton1.Enabled = false;
            appCompatButton2.Enabled = false;
        }
    }

    /// <summary>
    /// 清除文件
    /// </summary>
    private void appCompatButton1_Click(object sender, EventArgs e)
    {
        if (this.ShowAskDialog2("是否要清空缓存文件？", true, UIMessageDialogButtons.Cancel))
        {
            this.ShowMask(action: DeleteQRFiles, text: "正在清除文件.... \n请稍后。。。");
        }
    }

    private void appCompatButton2_Click(object sender, EventArgs e)
    {
        this.ShowMask(action: () => { }, text: "正在生成文件.... \n请稍后。。。");
    }

    /// <summary>
    /// Deletes every top-level file and each subfolder recursively but keeps the QR folder itself.
    /// A missing folder is created instead, so either way it ends up existing and empty, unless a
    /// delete throws and stops the remaining deletions.
    /// </summary>
    private void DeleteQRFiles()
    {
        if (Directory.Exists(_ncSetting.NCQRLocalPath))
        {
            var files = Directory.GetFiles(_ncSetting.NCQRLocalPath);
            var directories = Directory.GetDirectories(_ncSetting.NCQRLocalPath);
            foreach (var item in files)
            {
                File.Delete(item);
            }

            foreach (var item in directories)
            {
                Directory.Delete(item, true);
            }
        }
        else
        {
            Directory.CreateDirectory(_ncSetting.NCQRLocalPath);
        }

        var fileinfos = Directory.GetFiles(_ncSetting.NCQRLocalPath);
    }
}
