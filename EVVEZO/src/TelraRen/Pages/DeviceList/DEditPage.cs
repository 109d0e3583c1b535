/*
 * Edits or adds one device record in a dialog. The constructor binds the brand and protocol lists
 * and only then attaches ControllerBrand_Changed. Assigning Device either clears the form or loads
 * a record. The brand assignment inside it fires ControllerBrand_Changed, which rebinds the
 * controller type list, restores the remembered path for that brand and locks switches. OnOk
 * validates the fields per brand, checks the name, computes licence points when a switch changed,
 * then reads the Device getter and inserts or updates the record through deviceService. Photos
 * copied by btnUpload_Click are tracked in uploadedImages, and Dispose deletes every one that did
 * not end up as savedImage.
 */
using App;

using NLog;

using Sunny.UI;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using EVVEZO.Common;

using EVVEZO_Interface.Authorization;
using EVVEZO_Interface.Device;
using EVVEZO_Interface.NC;
using BriveVel.Commons;
using BriveVel.Entities;

namespace TelraRen.Pages.DeviceList;

/// <summary>
/// UIEditForm supplies btnOK, btnCancel and pnlBtm, which InitializeComponent positions;
/// btnOK.Click is wired to OnOk there.
/// </summary>
public class DEditPage : UIEditForm
{
    /// <summary>
    /// Used by OnOk for the name check, the NC and data counts, Insert or Update, and the reload of
    /// AcquisitionDataUtil.DeviceDataList.
    /// </summary>
    private readonly IDeviceService deviceService;
    /// <summary>
    /// Supplies the product record whose validity times, AllPoints and DeviceId drive the licence
    /// check in OnOk.
    /// </summary>
    private readonly ITP_DevInfoService devInfoService;
    /// <summary>
    /// Queried with product type 2 for the validity check and with product type 3 for the ESOP
    /// licence count.
    /// </summary>
    private readonly ITP_DevAuthorizationService devAuthorizationService;
    /// <summary>
    /// Supplies the ESOP activation points and the per-device NC and data point costs used to price
    /// the licence check.
    /// </summary>
    private readonly IAuthSettingService authSettingService;
    /// <summary>
    /// Only asked whether ESOP is open, which decides whether ESOP points are added.
    /// </summary>
    private readonly INCSettingService ncSettingService;
    private readonly Logger logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Path of the photo currently shown, either loaded from the record or the relative path
    /// produced by btnUpload_Click; the Device getter copies it into Image.
    /// </summary>
    private string imagePath;
    /// <summary>
    /// This holds the file path last typed for each controller brand, keyed by the brand value
    /// string. When the user switches brands and then returns, their path comes back instead of the
    /// brand default.
    /// </summary>
    private Dictionary<string, string> filePathByBrand = new();
    /// <summary>
    /// Shown read-only in opDeviceNo by both branches of the Device setter; the getter never copies
    /// it into the entity.
    /// </summary>
    private int deviceNo;
    /// <summary>
    /// This is the controller type of the record being edited. It is applied only after
    /// ControllerBrand_Changed has rebound the type list, because setting it earlier would find no
    /// matching item.
    /// </summary>
    private string savedControllerType;
    /// <summary>
    /// Brand value seen at the previous ControllerBrand_Changed call. It is empty on the first
    /// call, so nothing is stored in filePathByBrand then.
    /// </summary>
    private string lastControllerBrand;
    /// <summary>
    /// These are photo paths copied in during this dialog session. Dispose deletes every entry
    /// except savedImage.
    /// </summary>
    private List<string> uploadedImages = new();
    /// <summary>
    /// Set on load from the record and again after each successful save. Dispose removes this entry
    /// from uploadedImages before deleting the rest.
    /// </summary>
    private string savedImage;
    /// <summary>
    /// These two hold the switch states as loaded. Licence points are only checked when the current
    /// switches differ from these values.
    /// </summary>
    private bool originalOpenNC;
    private bool originalOpenDataAc;
    /// <summary>
    /// Starts true and is cleared only by assigning a non-null Device; OnOk chooses Insert or
    /// Update on it.
    /// </summary>
    private bool isAdd = true;
    /// <summary>
    /// Record being edited. Its Id, or 0 when it is null, is passed to the name check and to the
    /// count query.
    /// </summary>
    private BriveVel.Entities.DeviceInfo currentDevice;

    private IContainer components = null;
    private UILabel lblDeviceNo;
    private UITextBox opDeviceNo;
    private UILabel lblBrand;
    private UITextBox opBrand;
    private UILabel lblControllerBrand;
    private UILabel lblTransProtocal;
    private UIComboBox opControllerBrand;
    private UIComboBox opTransProtocal;
    private UITextBox opDeviceName;
    private UILabel lblDeviceName;
    private UITextBox opDeviceMode;
    private UILabel lblDeviceMode;
    private UIComboBox opControllerType;
    private UILabel lblControllerType;
    private UITextBox opIP;
    private UILabel lblIP;
    private UITextBox opFilePath;
    private UILabel lb_prefix;
    private UILabel lblImage;
    private UIImageButton opImage;
    private UISymbolButton btnUpload;
    private UILabel lblRequired1;
    private UILabel lblRequired2;
    private UILabel lblRequired3;
    private UILabel lblRequired4;
    private UITextBox opMachineNumber;
    private UILabel lblMachineNumber;
    private UILabel lblOpenNC;
    private UILabel lblOpenDataAc;
    private UISwitch opNC;
    private UISwitch opDataAc;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="deviceNo">设备号</param>
    public DEditPage(
        IDeviceService deviceService, ITP_DevInfoService tP_DevInfoService, ITP_DevAuthorizationService tP_DevAuthorizationService, IAuthSettingService authSettingService, INCSettingService settingService, int deviceNo = 0)
    {
        // This must run first, because every control field stays null until InitializeComponent
        // creates it.
        InitializeComponent();
        this.deviceService = deviceService;
        this.devInfoService = tP_DevInfoService;
        this.devAuthorizationService = tP_DevAuthorizationService;
        this.authSettingService = authSettingService;
        this.ncSettingService = settingService;
        this.deviceNo = deviceNo;

        // The brand list is bound before the change handler is attached, so the initial binding
        // does not run ControllerBrand_Changed.
        opControllerBrand.DataSource = BriveVel.Commons.EnumExtension.GetEnumValueNamecbItemList(ControllerBrandEnum.发那科, true);
        opControllerBrand.DisplayMember = StringTable.GetString120();
        opControllerBrand.ValueMember = StringTable.GetString121();

        // The protocol list is bound once here; later brand changes only move its selection.
        BindEnumItems(opTransProtocal, ProtocolType.FOCAS, true);

        //设置品牌选择控件选择改变监听
        opControllerBrand.SelectedValueChanged += ControllerBrand_Changed;
    }

    /// <summary>
    /// Shared by the constructor and ControllerBrand_Changed. Setting DataSource replaces the
    /// previous items, which is why callers reapply savedControllerType after binding.
    /// </summary>
    private void BindEnumItems(UIComboBox comboBox, Enum enumValue, bool addEmpty = true)
    {
        comboBox.DataSource = BriveVel.Commons.EnumExtension.GetEnumcbItemList(enumValue, addEmpty);
        comboBox.DisplayMember = StringTable.GetString120();
        comboBox.ValueMember = StringTable.GetString121();
    }

    /// <summary>
    /// The getter copies the form fields into currentDevice. If there is no current device, it
    /// creates a new one. It is called again on each read, so any edits made to the returned object
    /// are overwritten by the form values.
    /// </summary>
    public BriveVel.Entities.DeviceInfo Device
    {
        get
        {
            // A new record gets its instance on the first read, and later reads reuse that same
            // object.
            if (currentDevice == null)
            {
                currentDevice = new BriveVel.Entities.DeviceInfo();
            }
            currentDevice.DeviceName = opDeviceName.Text.Trim();
            currentDevice.MachineNumber = opMachineNumber.Text.Trim();
            currentDevice.Brand = opBrand.Text.Trim();
            currentDevice.DeviceMode = opDeviceMode.Text.Trim();

            // Prefixing with string.Empty turns a null SelectedValue into an empty string, so the
            // brand comparisons below never see null.
            string controllerBrand = string.Empty + opControllerBrand.SelectedValue?.ToString();
            currentDevice.ControllerBrand = controllerBrand;
            // Empty when nothing is selected, for example under ControllerBrandEnum.凯恩帝, whose
            // type list is left unbound by ControllerBrand_Changed.
            currentDevice.ControllerType = string.Empty + opControllerType.SelectedValue?.ToString();
            currentDevice.TransProtocal = string.Empty + opTransProtocal.SelectedValue?.ToString();
            currentDevice.IP = opIP.Text.Trim();
            // The port is never taken from the form. It is always derived from the brand.
            currentDevice.Port = GetDefaultPort(currentDevice.ControllerBrand);
            // The switches are read as they are now, so a brand that forced opDataAc off is saved
            // with IsOpenDataAc false.
            currentDevice.IsOpenNC = opNC.Active;
            currentDevice.IsOpenDataAc = opDataAc.Active;
            // After an upload this is the relative path that starts with a directory separator.
            currentDevice.Image = imagePath;

            string filePath = string.Empty + opFilePath.Text.Trim();

            // Each brand needs its storage path to end with that brand's own terminator, and it is
            // appended only when missing. For example, with brand 4 or 5 a path typed without a
            // trailing directory separator gets one added. Brand 3 and the empty brand are left
            // unchanged.
            if (controllerBrand == ((int)ControllerBrandEnum.三菱).ToString() && !filePath.EndsWith(StringTable.GetString122()))
            {
                filePath = filePath + StringTable.GetString122();
            }
            else if (controllerBrand == ((int)ControllerBrandEnum.发那科).ToString() && filePath != StringTable.GetString5() && !filePath.EndsWith(StringTable.GetString57()))
            {
                // Under ControllerBrandEnum.发那科, a path equal to the StringTable.GetString5 value
                // is stored unchanged and does not get the terminator.
                filePath = filePath + StringTable.GetString57();
            }
            else if ((controllerBrand == ((int)ControllerBrandEnum.马扎克).ToString() || controllerBrand == ((int)ControllerBrandEnum.大隈).ToString()) && !filePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                filePath = filePath + System.IO.Path.DirectorySeparatorChar;
            }
            else if (controllerBrand == ((int)ControllerBrandEnum.海德汉).ToString() && !filePath.EndsWith(StringTable.GetString122()))
            {
                filePath = filePath + StringTable.GetString122();
            }

            // Only the entity receives the completed path; the text box keeps what the user typed.
            currentDevice.FilePath = filePath;
            // The shared instance is returned, so OnOk stamps CreateTime or UpdateTime directly on
            // currentDevice.
            return currentDevice;
        }
        set
        {
            // A null value resets every field for a new record. Setting opControllerBrand here
            // fires ControllerBrand_Changed, which rebinds the type list and may overwrite
            // opFilePath. That is why FilePath is written after the brand.
            if (value == null)
            {
                isAdd = true;
                // The window title is switched only on the add path; the edit path keeps the title
                // set in InitializeComponent.
                Text = StringTable.GetString118();
                opDeviceNo.Text = deviceNo.ToString();
                opDeviceName.Text = string.Empty;
                opMachineNumber.Text = string.Empty;
                opBrand.Text = string.Empty;
                opDeviceMode.Text = string.Empty;
                // This can fire ControllerBrand_Changed. Because the value matches no branch
                // there, the type box ends up unbound and disabled.
                opControllerBrand.SelectedValue = string.Empty;
                // The chained assignment clears both the selected value and the visible text of
                // the type box.
                opControllerType.SelectedValue = opControllerType.Text = string.Empty;
                opTransProtocal.SelectedValue = string.Empty;
                opIP.Text = string.Empty;
                // The switches and the original* fields are set together. This means the licence
                // check sees no change until the user toggles a switch.
                opNC.Active = originalOpenNC = false;
                opDataAc.Active = originalOpenDataAc = false;
                opFilePath.Text = string.Empty;
                // Clearing imagePath leaves savedImage and uploadedImages as they were.
                imagePath = string.Empty;
            }
            else
            {
                isAdd = false;
                currentDevice = value;
                // The number shown comes from the constructor argument, not from the record.
                opDeviceNo.Text = deviceNo.ToString();
                opDeviceName.Text = value.DeviceName;
                opMachineNumber.Text = value.MachineNumber;
                opBrand.Text = value.Brand;
                opDeviceMode.Text = value.DeviceMode;
                // Only a non-empty type is remembered for ControllerBrand_Changed; otherwise the
                // type box is cleared directly.
                if (!string.IsNullOrEmpty(value.ControllerType))
                {
                    savedControllerType = value.ControllerType;
                }
                else
                {
                    opControllerType.SelectedValue = opControllerType.Text = string.Empty;
                }
                // Set after savedControllerType, so ControllerBrand_Changed restores the stored type.
                opControllerBrand.SelectedValue = value.ControllerBrand;
                // The protocol is set after the brand, so the record's value replaces the default
                // that ControllerBrand_Changed just selected.
                opTransProtocal.SelectedValue = value.TransProtocal;
                // Because the IP is set after the brand, opIP_TextChanged can rebuild the path for
                // the brands that switch lb_prefix. The stored FilePath, assigned last, then
                // replaces that result.
                opIP.Text = value.IP;
                // These run after the brand assignment, so the record's switch states replace what
                // ControllerBrand_Changed forced. opDataAc stays disabled for the brands that lock
                // it.
                opNC.Active = originalOpenNC = value.IsOpenNC;
                opDataAc.Active = originalOpenDataAc = value.IsOpenDataAc;
                // savedImage marks the photo already stored with the record, so Dispose does not
                // delete it.
                savedImage = imagePath = value.Image;
                // LoadImage receives the path exactly as stored on the record.
                EVVEZO.Common.Common.LoadImage(this.opImage, imagePath);

                // This is assigned last so that it replaces the default path that
                // ControllerBrand_Changed wrote when the brand was set above.
                opFilePath.Text = value.FilePath;
            }
        }
    }

    /// <summary>
    /// This maps a brand value to its default port. Unknown or empty brands, as well as brand 5,
    /// get the empty-string result.
    /// </summary>
    private string GetDefaultPort(string value)
    {
        string result = StringTable.GetString5();
        // Each comparison is against the enum's integer written as text, which is the form used
        // for the brand combo box's SelectedValue throughout this class.
        if (value == ((int)ControllerBrandEnum.发那科).ToString())
        {
            result = StringTable.GetString123();
        }
        else if (value == ((int)ControllerBrandEnum.三菱).ToString())
        {
            result = StringTable.GetString124();
        }
        else if (value == ((int)ControllerBrandEnum.凯恩帝).ToString())
        {
            result = StringTable.GetString125();
        }
        else if (value == ((int)ControllerBrandEnum.马扎克).ToString())
        {
            result = StringTable.GetString126();
        }
        else if (value == ((int)ControllerBrandEnum.大隈).ToString())
        {
            result = StringTable.GetString5();
        }
        else if (value == ((int)ControllerBrandEnum.海德汉).ToString())
        {
            result = StringTable.GetString127();
        }
        return result;
    }

    /// <summary>
    /// Copies a chosen image under the working directory and shows it; the record itself only
    /// changes when OnOk saves.
    /// </summary>
    private void btnUpload_Click(object sender, EventArgs e)
    {
        try
        {
            string fileName = StringTable.GetString5();
            // Nothing happens unless OpenDialog returns true with a chosen file name.
            if (FileEx.OpenDialog(ref fileName, StringTable.GetString128(), StringTable.GetString5()))
            {
                // Copies go into a folder under the working directory. A timestamp is added to the
                // file name so that uploading the same file twice does not overwrite the earlier
                // copy.
                var targetDir = Path.Combine(Environment.CurrentDirectory, StringTable.GetString129(), StringTable.GetString130());
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }
                var destFileName = Path.GetFileNameWithoutExtension(fileName) + StringTable.GetString131() + DateTime.Now.ToString(StringTable.GetString132()) + Path.GetExtension(fileName);
                var targetFileFullPath = Path.Combine(targetDir, destFileName);
                // Overwrite is enabled, so a copy that gets the same name and timestamp as an
                // earlier one replaces it.
                System.IO.File.Copy(fileName, targetFileFullPath, true);
                this.ShowSuccessTip(StringTable.GetString133(), 1000, true);

                // Only the part after the working directory is stored, so the path keeps its
                // leading separator. Dispose relies on that leading separator to rebuild the
                // absolute path.
                var savePath = targetFileFullPath.Substring(Environment.CurrentDirectory.Length);
                // The photo being replaced is queued for deletion unless it is the saved one,
                // because Dispose removes savedImage from the list first.
                if (!string.IsNullOrEmpty(imagePath) && !uploadedImages.Contains(imagePath))
                {
                    // For an existing record with stored photo S, uploading A gives the list S, A.
                    // Saving makes savedImage A, so Dispose deletes S; cancelling leaves
                    // savedImage as S, so Dispose deletes A.
                    uploadedImages.Add(imagePath);
                }
                // Uploading A and then B on a new record gives the list A, B with imagePath B;
                // after saving B, Dispose deletes only A.
                imagePath = savePath;
                uploadedImages.Add(imagePath);

                EVVEZO.Common.Common.LoadImage(this.opImage, imagePath);
            }

        }
        catch (Exception ex)
        {
            // Any failure while picking, copying or loading is logged and reported. imagePath
            // keeps its earlier value if the failure came before it was reassigned.
            logger.Error(ex, StringTable.GetString134());
            Form.ActiveForm.ShowErrorDialog2(StringTable.GetString134() + ex.Message);
        }
    }

    /// <summary>
    /// The dialog stays open (DialogResult None, IsOK false) until the save has completed, and then
    /// closes with OK. The method is async void, so exceptions must be caught here; otherwise they
    /// would reach the message loop.
    /// </summary>
    private async void OnOk(object sender, EventArgs e)
    {
        // Cleared first, so the button click does not close the dialog while validation and the
        // awaited service calls run.
        DialogResult = DialogResult.None;
        this.IsOK = false;
        try
        {
            // The device name is checked before the IP. Because of &&, a failure on the name skips
            // the IP check, and either failure keeps the dialog open.
            if (!(CheckEmpty(opDeviceName, StringTable.GetString692()) && CheckEmpty(opIP, StringTable.GetString693())))
            {

                DialogResult = DialogResult.None;
                this.IsOK = false;
                return;
            }

            // A brand is required; the StringTable.GetString5 value is the not-selected marker for
            // every combo box here.
            if (string.Concat(string.Empty, (opControllerBrand.SelectedValue)?.ToString()) == StringTable.GetString5())
            {
                this.ShowWarningDialog(StringTable.GetString694());
                opControllerBrand.Focus();
                DialogResult = DialogResult.None;
                this.IsOK = false;
                return;
            }

            // Read once and used by all the per-brand checks below.
            var controllerBrand = string.Concat(string.Empty, (opControllerBrand.SelectedValue)?.ToString());
            var destPath = string.Concat(string.Empty, opFilePath.Text.Trim());
            // Brands without a branch here, such as ControllerBrandEnum.凯恩帝, get no type or path
            // check.
            if (controllerBrand == ((int)ControllerBrandEnum.发那科).ToString())
            {
                if (string.Concat(string.Empty, (opControllerType.SelectedValue)?.ToString()) == StringTable.GetString5())
                {
                    this.ShowWarningDialog(StringTable.GetString695());
                    opControllerType.Focus();
                    DialogResult = DialogResult.None;
                    this.IsOK = false;
                    return;
                }
                // For brand 1, a type-B controller only accepts the fixed path that
                // opControllerType_SelectedIndexChanged puts into the box.
                if (FocasEnum.GetFuncType(string.Concat(string.Empty, (opControllerType.SelectedValue)?.ToString())) == FuncType.Func3
                    && opFilePath.Text != StringTable.GetString135())
                {
                    this.ShowWarningDialog(StringTable.GetString696());
                    opFilePath.Focus();
                    DialogResult = DialogResult.None;
                    this.IsOK = false;
                    return;
                }
            }
            else if (controllerBrand == ((int)ControllerBrandEnum.三菱).ToString())
            {
                if (string.Concat(string.Empty, (opControllerType.SelectedValue)?.ToString()) == StringTable.GetString5())
                {
                    this.ShowWarningDialog(StringTable.GetString697());
                    opControllerType.Focus();
                    DialogResult = DialogResult.None;
                    this.IsOK = false;
                    return;
                }
                // The path is tested as typed and trimmed, before the getter appends its
                // terminator.
                if (destPath == StringTable.GetString5())
                {
                    this.ShowWarningDialog(StringTable.GetString698());
                    opFilePath.Focus();
                    DialogResult = DialogResult.None;
                    this.IsOK = false;
                    return;
                }
            }
            else if (controllerBrand == ((int)ControllerBrandEnum.马扎克).ToString() || controllerBrand == ((int)ControllerBrandEnum.大隈).ToString())
            {
                // For brands 4 and 5 the path must start with the prefix built from the current
                // IP, and it must go beyond that prefix. opIP_TextChanged keeps that prefix in
                // sync as the IP is edited.
                var pathPrefix = string.Concat(StringTable.GetString137(), opIP.Text.Trim(), StringTable.GetString122());
                // With pathPrefix built from the current IP, a path equal to just that prefix
                // fails here. Anything longer that still starts with it passes both tests.
                if (destPath == StringTable.GetString5() || destPath == pathPrefix)
                {
                    this.ShowWarningDialog(StringTable.GetString699());
                    opFilePath.Focus();
                    DialogResult = DialogResult.None;
                    this.IsOK = false;
                    return;
                }
                if (!destPath.StartsWith(pathPrefix))
                {
                    this.ShowWarningDialog(StringTable.GetString700());
                    opFilePath.Focus();
                    DialogResult = DialogResult.None;
                    this.IsOK = false;
                    return;
                }
            }
            else if (controllerBrand == ((int)ControllerBrandEnum.海德汉).ToString())
            {
                if (destPath == StringTable.GetString5())
                {
                    this.ShowWarningDialog(StringTable.GetString698());
                    opFilePath.Focus();
                    DialogResult = DialogResult.None;
                    this.IsOK = false;
                    return;
                }
            }


            //检查设备名称重复性

            if (await deviceService.IsDeviceNameExistsAsync(currentDevice?.Id ?? 0, opDeviceName.Text.Trim()))
            {
                // Reached when the service reports the trimmed name as taken; the current Id, or 0
                // for a new record, is passed with it.
                this.ShowWarningDialog(StringTable.GetString701());
                opDeviceName.Focus();
                DialogResult = DialogResult.None;
                this.IsOK = false;
                return;
            }

            #region 根据新增设备的数量计算授权点数

            // Together with deviceId, this is always passed to Insert or Update, even when no
            // points were computed.
            var pointForDataAcq = 0;
            var deviceId = string.Empty;

            // Points are only computed when a switch changed. Otherwise pointForDataAcq stays 0
            // and deviceId stays empty for the save call.
            if (originalOpenNC != opNC.Active || originalOpenDataAc != opDataAc.Active)
            {
                //检查产品授权信息
                var entity = await devInfoService.GetFirstOneAsync();
                var isValid = false;//是否有效
                // Without both validity times, isValid stays false and the points are computed.
                if (entity.AuthorizationValidityBeginTime != null && entity.AuthorizationValidityEndTime != null)
                {
                    // The product record and the product type 2 authorisations are both handed to
                    // CheckIsValidity.
                    isValid = EVVEZO.Common.Common.CheckIsValidity(entity, await devAuthorizationService.GetDataByProductTypeAsync(2));
                }

                // While the product authorisation is valid, no points are added, and the check
                // below compares 0 against AllPoints.
                if (!isValid)
                {
                    //开启ESOP权限会增加授权点数
                    var setting = await authSettingService.GetFirstOneAsync();
                    if (await ncSettingService.IsOpenESOPAsync())
                    {
                        // ESOP points are charged only while no enabled type-3 authorisation with
                        // the expected product number exists.
                        if ((await devAuthorizationService.GetDataByProductTypeAsync(3)).Count(a => a.ProductType == 3 && a.ProductNo == StringTable.GetString665() && a.IsEnabled == 1) <= 0)
                        {
                            pointForDataAcq = pointForDataAcq + setting.ESOPActivationPoints;
                        }
                    }

                    //增加和修改前的设备数量进行比对，得到新增数量
                    int id = currentDevice == null ? 0 : currentDevice.Id;
                    // These counts come from the service for this record's Id. One is added only
                    // for a switch turned on in this dialog. For example, 3 NC devices plus a
                    // newly enabled NC switch, at 2 points each, needs 8 points.
                    var (ncCount, dataCount) = await deviceService.GetNCCountAndDataCount(id);
                    //获取新增的设备数量
                    if (originalOpenNC == false && opNC.Active == true)
                    {
                        ncCount += 1;
                    }
                    if (originalOpenDataAc == false && opDataAc.Active == true)
                    {
                        dataCount += 1;
                    }

                    if (ncCount > 0)
                    {
                        // Each count is multiplied by its own per-device cost from the auth
                        // settings, and the products are added to any ESOP points.
                        pointForDataAcq = pointForDataAcq + ncCount * setting.SingleDevNCPoints;
                    }

                    if (dataCount > 0)
                    {
                        pointForDataAcq = pointForDataAcq + dataCount * setting.SingleDevDataPoints;
                    }

                    setting = null;
                }

                // If the required points exceed the total available, the save is refused.
                if ((pointForDataAcq) > entity.AllPoints)
                {
                    this.ShowWarningDialog(StringTable.GetString702());
                    DialogResult = DialogResult.None;
                    this.IsOK = false;
                    return;
                }

                deviceId = entity.DeviceId;
                entity = null;
            }

            #endregion


            // isAdd is true when Device was never assigned or was assigned null.
            if (isAdd)
            {
                // Reading Device copies the form into currentDevice and completes the file path
                // before the timestamp is set.
                var device = Device;
                device.CreateTime = DateTime.Now;
                // If Insert throws, savedImage is not updated and the dialog stays open. A new
                // photo would then be deleted when the dialog is disposed.
                await deviceService.Insert(device, pointForDataAcq, deviceId);
                // After a successful save, the stored photo must survive Dispose's cleanup.
                savedImage = device.Image;
                device = null;
            }
            else
            {
                var device = Device;
                device.UpdateTime = DateTime.Now;
                await deviceService.Update(device, pointForDataAcq, deviceId);
                savedImage = device.Image;
                device = null;
            }

            //加载设备数据
            AcquisitionDataUtil.DeviceDataList = await deviceService.GetDeviceDataForAcqList();

            // The dialog closes with OK only after the save and the reload of the shared
            // acquisition list have both finished.
            this.ShowSuccessTip(StringTable.GetString703(), 1000, true);
            this.IsOK = true;
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            // Errors leave DialogResult None and IsOK false, as set at the start, so the user can
            // correct the input and try again.
            this.ShowErrorDialog2(StringTable.GetString704() + ex.Message);
            logger.Error(ex, StringTable.GetString705());
        }
    }

    /// <summary>
    /// A preview opens only when there is a photo path; the using block disposes the preview form
    /// after its modal display returns.
    /// </summary>
    private void opImage_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(imagePath))
        {
            using (var form = new ShowPicture(imagePath, null))
            {
                form.Render();
                form.ShowDialogWithMask();
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // File cleanup runs only when disposing is true.
        if (disposing)
        {
            try
            {
                //删除不需要的多余文件
                if (uploadedImages.Count > 0)
                {
                    // Every uploaded copy except the one now stored on the record is an orphan.
                    // Cleanup errors are swallowed so that closing the dialog cannot fail.
                    uploadedImages.Remove(savedImage);
                    if (uploadedImages.Count > 0)
                    {
                        foreach (var item in uploadedImages)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                // Paths without a leading separator are used as they are given.
                                var absPath = item;
                                // Stored paths are relative and start with a separator. TrimStart
                                // is needed because Path.Combine would otherwise treat the second
                                // part as rooted and drop the working directory.
                                if (item.StartsWith(Path.DirectorySeparatorChar.ToString()))
                                {
                                    absPath = Path.Combine(Environment.CurrentDirectory, item.TrimStart(Path.DirectorySeparatorChar));
                                }
                                if (System.IO.File.Exists(absPath))
                                {
                                    System.IO.File.Delete(absPath);
                                }

                            }
                        }
                    }
                }
            }
            catch { }

            // The displayed photo is disposed here to release its file handle.
            var image = opImage.Image;
            // The field is set to null only after the image was disposed.
            if (image != null)
            {
                image.Dispose();
                this.opImage = null;
            }
            components?.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Only attached while ControllerBrandEnum.发那科 is selected. Every type change first re-enables
    /// the path box, so moving off the FuncType.Func3 type unlocks it again.
    /// </summary>
    private void opControllerType_SelectedIndexChanged(object sender, EventArgs e)
    {
        opFilePath.Enabled = true;
        var controllerBrand = string.Concat(string.Empty, (opControllerBrand.SelectedValue)?.ToString());
        // For brand 1 with a type-B controller, the fixed path is forced and the box is locked.
        // This only happens if the user has no remembered path for the brand, or if the remembered
        // path already is that fixed value.
        if ((string.Concat(string.Empty, (opControllerBrand.SelectedValue)?.ToString()) == ((int)ControllerBrandEnum.发那科).ToString()) && (FocasEnum.GetFuncType(string.Concat(string.Empty, (opControllerType.SelectedValue)?.ToString()))) == FuncType.Func3)
        {
            // If the user typed another path for this brand before switching away and back, that
            // path is neither replaced nor locked, and OnOk will reject it for this type.
            if (!filePathByBrand.Keys.Contains(controllerBrand) || filePathByBrand[controllerBrand] == StringTable.GetString135())
            {
                opFilePath.Text = StringTable.GetString135();
                opFilePath.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Keeps the IP part of the path in step with the IP box; assigning opFilePath.Text here does
    /// not raise this handler again.
    /// </summary>
    private void opIP_TextChanged(object sender, EventArgs e)
    {
        // This only applies when the prefix label was switched by ControllerBrand_Changed, which
        // happens for brands 4 and 5. It rewrites the leading IP in the path whenever the IP
        // changes.
        if (lb_prefix.Text == StringTable.GetString136()) //修改IP时，同时修改维护路径中对应的IP
        {
            var ip = opIP.Text.Trim();
            var path = opFilePath.Text.Trim();
            if (!string.IsNullOrEmpty(path))
            {
                if (path.StartsWith(StringTable.GetString137()))
                {
                    // A separator beyond index 1 means the path holds an old IP segment to
                    // replace; otherwise only the prefix, the new IP and the separator are
                    // written.
                    if (path.LastIndexOf(StringTable.GetString122()) > 1)
                    {
                        // The first two characters of the prefix and the old IP up to the next
                        // separator are dropped. The remainder of the path is kept and placed
                        // after the new IP.
                        path = path.Substring(2);
                        path = path.Substring(path.IndexOf(StringTable.GetString122()) + 1);
                        opFilePath.Text = StringTable.GetString137() + ip + StringTable.GetString122() + path;
                    }
                    else
                    {
                        opFilePath.Text = StringTable.GetString137() + ip + StringTable.GetString122();
                    }
                }
                else
                {
                    // A path that lacks the prefix keeps its text, minus any leading backslashes,
                    // after the new IP prefix.
                    opFilePath.Text = StringTable.GetString137() + ip + StringTable.GetString122() + path.TrimStart('\\');
                }
            }
            else
            {
                // An empty path gets the bare prefix built from the new IP.
                opFilePath.Text = StringTable.GetString137() + ip + StringTable.GetString122();

            }
        }
    }

    /// <summary>
    /// Creates and places the controls and wires btnOK to OnOk, opIP to opIP_TextChanged, and the
    /// image and upload buttons. The brand handler is attached later by the constructor.
    /// </summary>
    private void InitializeComponent()
    {
        lblDeviceNo = new UILabel();
        opDeviceNo = new UITextBox();
        lblBrand = new UILabel();
        opBrand = new UITextBox();
        lblControllerBrand = new UILabel();
        lblTransProtocal = new UILabel();
        opControllerBrand = new UIComboBox();
        opTransProtocal = new UIComboBox();
        opDeviceName = new UITextBox();
        lblDeviceName = new UILabel();
        opDeviceMode = new UITextBox();
        lblDeviceMode = new UILabel();
        opControllerType = new UIComboBox();
        lblControllerType = new UILabel();
        opIP = new UITextBox();
        lblIP = new UILabel();
        opFilePath = new UITextBox();
        lb_prefix = new UILabel();
        lblImage = new UILabel();
        opImage = new UIImageButton();
        btnUpload = new UISymbolButton();
        lblRequired1 = new UILabel();
        lblRequired2 = new UILabel();
        lblRequired3 = new UILabel();
        lblRequired4 = new UILabel();
        opMachineNumber = new UITextBox();
        lblMachineNumber = new UILabel();
        lblOpenNC = new UILabel();
        lblOpenDataAc = new UILabel();
        opNC = new UISwitch();
        opDataAc = new UISwitch();
        pnlBtm.SuspendLayout();
        ((ISupportInitialize)opImage).BeginInit();
        SuspendLayout();

        pnlBtm.Controls.Add(lblTransProtocal);
        pnlBtm.Controls.Add(opTransProtocal);
        pnlBtm.Location = new Point(1, 595);
        pnlBtm.Size = new Size(912, 55);
        pnlBtm.TabIndex = 999;
        pnlBtm.Controls.SetChildIndex(opTransProtocal, 0);
        pnlBtm.Controls.SetChildIndex(lblTransProtocal, 0);
        pnlBtm.Controls.SetChildIndex(btnOK, 0);
        pnlBtm.Controls.SetChildIndex(btnCancel, 0);

        btnCancel.Location = new Point(784, 12);
        btnCancel.TabIndex = 999;

        btnOK.Location = new Point(669, 12);
        btnOK.Symbol = 557697;
        btnOK.TabIndex = 999;
        btnOK.Text = StringTable.GetString44();
        btnOK.Click += OnOk;

        lblDeviceNo.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblDeviceNo.ForeColor = Color.FromArgb(48, 48, 48);
        lblDeviceNo.Location = new Point(39, 58);
        lblDeviceNo.Name = StringTable.GetString32();
        lblDeviceNo.Size = new Size(99, 27);
        lblDeviceNo.TabIndex = 999;
        lblDeviceNo.Text = StringTable.GetString139();
        lblDeviceNo.TextAlign = ContentAlignment.MiddleRight;

        opDeviceNo.Enabled = false;
        opDeviceNo.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opDeviceNo.Location = new Point(145, 56);
        opDeviceNo.Margin = new Padding(4, 5, 4, 5);
        opDeviceNo.MinimumSize = new Size(1, 16);
        opDeviceNo.Name = StringTable.GetString140();
        opDeviceNo.Padding = new Padding(5);
        opDeviceNo.ShowText = false;
        opDeviceNo.Size = new Size(220, 34);
        opDeviceNo.TabIndex = 999;
        opDeviceNo.Text = StringTable.GetString140();
        opDeviceNo.TextAlignment = ContentAlignment.MiddleLeft;
        opDeviceNo.Watermark = StringTable.GetString5();

        lblBrand.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblBrand.ForeColor = Color.FromArgb(48, 48, 48);
        lblBrand.Location = new Point(39, 151);
        lblBrand.Name = StringTable.GetString48();
        lblBrand.Size = new Size(99, 27);
        lblBrand.TabIndex = 999;
        lblBrand.Text = StringTable.GetString141();
        lblBrand.TextAlign = ContentAlignment.MiddleRight;

        opBrand.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opBrand.Location = new Point(145, 144);
        opBrand.Margin = new Padding(4, 5, 4, 5);
        opBrand.MinimumSize = new Size(1, 16);
        opBrand.Name = StringTable.GetString142();
        opBrand.Padding = new Padding(5);
        opBrand.ShowText = false;
        opBrand.Size = new Size(220, 34);
        opBrand.TabIndex = 2;
        opBrand.Text = StringTable.GetString142();
        opBrand.TextAlignment = ContentAlignment.MiddleLeft;
        opBrand.Watermark = StringTable.GetString5();

        lblControllerBrand.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblControllerBrand.ForeColor = Color.FromArgb(48, 48, 48);
        lblControllerBrand.Location = new Point(13, 193);
        lblControllerBrand.Name = StringTable.GetString13();
        lblControllerBrand.Size = new Size(126, 27);
        lblControllerBrand.TabIndex = 999;
        lblControllerBrand.Text = StringTable.GetString143();
        lblControllerBrand.TextAlign = ContentAlignment.MiddleRight;

        lblTransProtocal.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblTransProtocal.ForeColor = Color.FromArgb(48, 48, 48);
        lblTransProtocal.Location = new Point(38, 12);
        lblTransProtocal.Name = StringTable.GetString15();
        lblTransProtocal.Size = new Size(99, 27);
        lblTransProtocal.TabIndex = 999;
        lblTransProtocal.Text = StringTable.GetString144();
        lblTransProtocal.TextAlign = ContentAlignment.MiddleRight;
        lblTransProtocal.Visible = false;

        opControllerBrand.DataSource = null;
        opControllerBrand.FillColor = Color.White;
        opControllerBrand.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opControllerBrand.ItemHoverColor = Color.FromArgb(155, 200, 255);
        opControllerBrand.ItemSelectForeColor = Color.FromArgb(235, 243, 255);
        opControllerBrand.Location = new Point(146, 189);
        opControllerBrand.Margin = new Padding(4, 5, 4, 5);
        opControllerBrand.MinimumSize = new Size(63, 0);
        opControllerBrand.Name = StringTable.GetString145();
        opControllerBrand.Padding = new Padding(0, 0, 30, 2);
        opControllerBrand.Size = new Size(220, 34);
        opControllerBrand.SymbolSize = 24;
        opControllerBrand.TabIndex = 4;
        opControllerBrand.Text = StringTable.GetString145();
        opControllerBrand.TextAlignment = ContentAlignment.MiddleLeft;
        opControllerBrand.Watermark = StringTable.GetString5();

        opTransProtocal.DataSource = null;
        opTransProtocal.Enabled = false;
        opTransProtocal.FillColor = Color.White;
        opTransProtocal.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opTransProtocal.ItemHoverColor = Color.FromArgb(155, 200, 255);
        opTransProtocal.ItemSelectForeColor = Color.FromArgb(235, 243, 255);
        opTransProtocal.Location = new Point(145, 10);
        opTransProtocal.Margin = new Padding(4, 5, 4, 5);
        opTransProtocal.MinimumSize = new Size(63, 0);
        opTransProtocal.Name = StringTable.GetString146();
        opTransProtocal.Padding = new Padding(0, 0, 30, 2);
        opTransProtocal.Size = new Size(220, 34);
        opTransProtocal.SymbolSize = 24;
        opTransProtocal.TabIndex = 999;
        opTransProtocal.Text = StringTable.GetString146();
        opTransProtocal.TextAlignment = ContentAlignment.MiddleLeft;
        opTransProtocal.Visible = false;
        opTransProtocal.Watermark = StringTable.GetString5();

        opDeviceName.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opDeviceName.Location = new Point(582, 99);
        opDeviceName.Margin = new Padding(4, 5, 4, 5);
        opDeviceName.MinimumSize = new Size(1, 16);
        opDeviceName.Name = StringTable.GetString147();
        opDeviceName.Padding = new Padding(5);
        opDeviceName.ShowText = false;
        opDeviceName.Size = new Size(220, 34);
        opDeviceName.TabIndex = 1;
        opDeviceName.Text = StringTable.GetString147();
        opDeviceName.TextAlignment = ContentAlignment.MiddleLeft;
        opDeviceName.Watermark = StringTable.GetString5();

        lblDeviceName.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblDeviceName.ForeColor = Color.FromArgb(48, 48, 48);
        lblDeviceName.Location = new Point(476, 101);
        lblDeviceName.Name = StringTable.GetString17();
        lblDeviceName.Size = new Size(99, 27);
        lblDeviceName.TabIndex = 999;
        lblDeviceName.Text = StringTable.GetString148();
        lblDeviceName.TextAlign = ContentAlignment.MiddleRight;

        opDeviceMode.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opDeviceMode.Location = new Point(582, 144);
        opDeviceMode.Margin = new Padding(4, 5, 4, 5);
        opDeviceMode.MinimumSize = new Size(1, 16);
        opDeviceMode.Name = StringTable.GetString149();
        opDeviceMode.Padding = new Padding(5);
        opDeviceMode.ShowText = false;
        opDeviceMode.Size = new Size(220, 34);
        opDeviceMode.TabIndex = 3;
        opDeviceMode.Text = StringTable.GetString149();
        opDeviceMode.TextAlignment = ContentAlignment.MiddleLeft;
        opDeviceMode.Watermark = StringTable.GetString5();

        lblDeviceMode.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblDeviceMode.ForeColor = Color.FromArgb(48, 48, 48);
        lblDeviceMode.Location = new Point(476, 151);
        lblDeviceMode.Name = StringTable.GetString19();
        lblDeviceMode.Size = new Size(99, 27);
        lblDeviceMode.TabIndex = 999;
        lblDeviceMode.Text = StringTable.GetString150();
        lblDeviceMode.TextAlign = ContentAlignment.MiddleRight;

        opControllerType.DataSource = null;
        opControllerType.FillColor = Color.White;
        opControllerType.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opControllerType.ItemHoverColor = Color.FromArgb(155, 200, 255);
        opControllerType.ItemSelectForeColor = Color.FromArgb(235, 243, 255);
        opControllerType.Location = new Point(582, 189);
        opControllerType.Margin = new Padding(4, 5, 4, 5);
        opControllerType.MinimumSize = new Size(63, 0);
        opControllerType.Name = StringTable.GetString151();
        opControllerType.Padding = new Padding(0, 0, 30, 2);
        opControllerType.Size = new Size(220, 34);
        opControllerType.SymbolSize = 24;
        opControllerType.TabIndex = 5;
        opControllerType.Text = StringTable.GetString151();
        opControllerType.TextAlignment = ContentAlignment.MiddleLeft;
        opControllerType.Watermark = StringTable.GetString5();

        lblControllerType.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblControllerType.ForeColor = Color.FromArgb(48, 48, 48);
        lblControllerType.Location = new Point(449, 193);
        lblControllerType.Name = StringTable.GetString21();
        lblControllerType.Size = new Size(126, 27);
        lblControllerType.TabIndex = 999;
        lblControllerType.Text = StringTable.GetString152();
        lblControllerType.TextAlign = ContentAlignment.MiddleRight;

        opIP.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opIP.Location = new Point(145, 231);
        opIP.Margin = new Padding(4, 5, 4, 5);
        opIP.MinimumSize = new Size(1, 16);
        opIP.Name = StringTable.GetString153();
        opIP.Padding = new Padding(5);
        opIP.ShowText = false;
        opIP.Size = new Size(220, 34);
        opIP.TabIndex = 6;
        opIP.Text = StringTable.GetString153();
        opIP.TextAlignment = ContentAlignment.MiddleLeft;
        opIP.Watermark = StringTable.GetString5();
        opIP.TextChanged += opIP_TextChanged;

        lblIP.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblIP.ForeColor = Color.FromArgb(48, 48, 48);
        lblIP.Location = new Point(62, 233);
        lblIP.Name = StringTable.GetString23();
        lblIP.Size = new Size(76, 27);
        lblIP.TabIndex = 999;
        lblIP.Text = StringTable.GetString154();
        lblIP.TextAlign = ContentAlignment.MiddleRight;

        opFilePath.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opFilePath.Location = new Point(582, 233);
        opFilePath.Margin = new Padding(4, 5, 4, 5);
        opFilePath.MinimumSize = new Size(1, 16);
        opFilePath.Name = StringTable.GetString155();
        opFilePath.Padding = new Padding(5);
        opFilePath.ShowText = false;
        opFilePath.Size = new Size(220, 34);
        opFilePath.TabIndex = 7;
        opFilePath.Text = StringTable.GetString155();
        opFilePath.TextAlignment = ContentAlignment.MiddleLeft;
        opFilePath.Watermark = StringTable.GetString5();

        lb_prefix.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lb_prefix.ForeColor = Color.FromArgb(48, 48, 48);
        lb_prefix.Location = new Point(432, 233);
        lb_prefix.Name = StringTable.GetString25();
        lb_prefix.Size = new Size(143, 27);
        lb_prefix.TabIndex = 999;
        lb_prefix.Text = StringTable.GetString156();
        lb_prefix.TextAlign = ContentAlignment.MiddleRight;

        lblImage.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblImage.ForeColor = Color.FromArgb(48, 48, 48);
        lblImage.Location = new Point(39, 323);
        lblImage.Name = StringTable.GetString56();
        lblImage.Size = new Size(99, 27);
        lblImage.TabIndex = 999;
        lblImage.Text = StringTable.GetString157();
        lblImage.TextAlign = ContentAlignment.MiddleRight;

        opImage.BackColor = Color.White;
        opImage.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opImage.Location = new Point(147, 322);
        opImage.Name = StringTable.GetString158();
        opImage.Size = new Size(220, 220);
        opImage.TabIndex = 999;
        opImage.TabStop = false;
        opImage.Text = null;
        opImage.Click += opImage_Click;

        btnUpload.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        btnUpload.Location = new Point(146, 548);
        btnUpload.MinimumSize = new Size(1, 1);
        btnUpload.Name = StringTable.GetString159();
        btnUpload.Size = new Size(186, 30);
        btnUpload.Symbol = 61717;
        btnUpload.TabIndex = 999;
        btnUpload.Text = StringTable.GetString160();
        btnUpload.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
        btnUpload.Click += btnUpload_Click;

        lblRequired1.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblRequired1.ForeColor = Color.FromArgb(192, 0, 0);
        lblRequired1.Location = new Point(804, 97);
        lblRequired1.Name = StringTable.GetString49();
        lblRequired1.Size = new Size(22, 22);
        lblRequired1.TabIndex = 999;
        lblRequired1.Text = StringTable.GetString161();

        lblRequired2.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblRequired2.ForeColor = Color.FromArgb(192, 0, 0);
        lblRequired2.Location = new Point(367, 56);
        lblRequired2.Name = StringTable.GetString51();
        lblRequired2.Size = new Size(22, 22);
        lblRequired2.TabIndex = 999;
        lblRequired2.Text = StringTable.GetString161();

        lblRequired3.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblRequired3.ForeColor = Color.FromArgb(192, 0, 0);
        lblRequired3.Location = new Point(367, 188);
        lblRequired3.Name = StringTable.GetString58();
        lblRequired3.Size = new Size(22, 22);
        lblRequired3.TabIndex = 999;
        lblRequired3.Text = StringTable.GetString161();

        lblRequired4.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblRequired4.ForeColor = Color.FromArgb(192, 0, 0);
        lblRequired4.Location = new Point(367, 231);
        lblRequired4.Name = StringTable.GetString162();
        lblRequired4.Size = new Size(22, 22);
        lblRequired4.TabIndex = 999;
        lblRequired4.Text = StringTable.GetString161();

        opMachineNumber.Font = new Font(StringTable.GetString93(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opMachineNumber.Location = new Point(145, 99);
        opMachineNumber.Margin = new Padding(4, 5, 4, 5);
        opMachineNumber.MinimumSize = new Size(1, 16);
        opMachineNumber.Name = StringTable.GetString163();
        opMachineNumber.Padding = new Padding(5);
        opMachineNumber.ShowText = false;
        opMachineNumber.Size = new Size(220, 34);
        opMachineNumber.TabIndex = 0;
        opMachineNumber.Text = StringTable.GetString163();
        opMachineNumber.TextAlignment = ContentAlignment.MiddleLeft;
        opMachineNumber.Watermark = StringTable.GetString5();

        lblMachineNumber.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblMachineNumber.ForeColor = Color.FromArgb(48, 48, 48);
        lblMachineNumber.Location = new Point(39, 101);
        lblMachineNumber.Name = StringTable.GetString164();
        lblMachineNumber.Size = new Size(99, 27);
        lblMachineNumber.TabIndex = 999;
        lblMachineNumber.Text = StringTable.GetString165();
        lblMachineNumber.TextAlign = ContentAlignment.MiddleRight;

        lblOpenNC.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblOpenNC.ForeColor = Color.FromArgb(48, 48, 48);
        lblOpenNC.Location = new Point(1, 282);
        lblOpenNC.Name = StringTable.GetString166();
        lblOpenNC.Size = new Size(137, 27);
        lblOpenNC.TabIndex = 1000;
        lblOpenNC.Text = StringTable.GetString167();
        lblOpenNC.TextAlign = ContentAlignment.MiddleRight;

        lblOpenDataAc.Font = new Font(StringTable.GetString138(), 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblOpenDataAc.ForeColor = Color.FromArgb(48, 48, 48);
        lblOpenDataAc.Location = new Point(461, 282);
        lblOpenDataAc.Name = StringTable.GetString168();
        lblOpenDataAc.Size = new Size(114, 27);
        lblOpenDataAc.TabIndex = 1001;
        lblOpenDataAc.Text = StringTable.GetString169();
        lblOpenDataAc.TextAlign = ContentAlignment.MiddleRight;

        opNC.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opNC.Location = new Point(147, 277);
        opNC.MinimumSize = new Size(1, 1);
        opNC.Name = StringTable.GetString170();
        opNC.Size = new Size(90, 32);
        opNC.TabIndex = 1002;
        opNC.Text = StringTable.GetString28();

        opDataAc.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        opDataAc.Location = new Point(581, 277);
        opDataAc.MinimumSize = new Size(1, 1);
        opDataAc.Name = StringTable.GetString171();
        opDataAc.Size = new Size(90, 32);
        opDataAc.TabIndex = 1003;
        opDataAc.Text = StringTable.GetString28();

        AutoScaleMode = AutoScaleMode.None;
        AutoSize = true;
        ClientSize = new Size(914, 653);
        Controls.Add(opDataAc);
        Controls.Add(opNC);
        Controls.Add(lblOpenDataAc);
        Controls.Add(lblOpenNC);
        Controls.Add(opMachineNumber);
        Controls.Add(lblMachineNumber);
        Controls.Add(lblRequired4);
        Controls.Add(lblRequired3);
        Controls.Add(lblRequired2);
        Controls.Add(lblRequired1);
        Controls.Add(btnUpload);
        Controls.Add(opImage);
        Controls.Add(lblImage);
        Controls.Add(opFilePath);
        Controls.Add(lb_prefix);
        Controls.Add(opIP);
        Controls.Add(lblIP);
        Controls.Add(opControllerType);
        Controls.Add(lblControllerType);
        Controls.Add(opDeviceMode);
        Controls.Add(lblDeviceMode);
        Controls.Add(opDeviceName);
        Controls.Add(lblDeviceName);
        Controls.Add(opControllerBrand);
        Controls.Add(lblControllerBrand);
        Controls.Add(opBrand);
        Controls.Add(lblBrand);
        Controls.Add(opDeviceNo);
        Controls.Add(lblDeviceNo);
        Name = StringTable.GetString172();
        Text = StringTable.GetString173();
        TopMost = false;
        Controls.SetChildIndex(lblDeviceNo, 0);
        Controls.SetChildIndex(opDeviceNo, 0);
        Controls.SetChildIndex(lblBrand, 0);
        Controls.SetChildIndex(opBrand, 0);
        Controls.SetChildIndex(lblControllerBrand, 0);
        Controls.SetChildIndex(opControllerBrand, 0);
        Controls.SetChildIndex(pnlBtm, 0);
        Controls.SetChildIndex(lblDeviceName, 0);
        Controls.SetChildIndex(opDeviceName, 0);
        Controls.SetChildIndex(lblDeviceMode, 0);
        Controls.SetChildIndex(opDeviceMode, 0);
        Controls.SetChildIndex(lblControllerType, 0);
        Controls.SetChildIndex(opControllerType, 0);
        Controls.SetChildIndex(lblIP, 0);
        Controls.SetChildIndex(opIP, 0);
        Controls.SetChildIndex(lb_prefix, 0);
        Controls.SetChildIndex(opFilePath, 0);
        Controls.SetChildIndex(lblImage, 0);
        Controls.SetChildIndex(opImage, 0);
        Controls.SetChildIndex(btnUpload, 0);
        Controls.SetChildIndex(lblRequired1, 0);
        Controls.SetChildIndex(lblRequired2, 0);
        Controls.SetChildIndex(lblRequired3, 0);
        Controls.SetChildIndex(lblRequired4, 0);
        Controls.SetChildIndex(lblMachineNumber, 0);
        Controls.SetChildIndex(opMachineNumber, 0);
        Controls.SetChildIndex(lblOpenNC, 0);
        Controls.SetChildIndex(lblOpenDataAc, 0);
        Controls.SetChildIndex(opNC, 0);
        Controls.SetChildIndex(opDataAc, 0);
        pnlBtm.ResumeLayout(false);
        ((ISupportInitialize)opImage).EndInit();
        ResumeLayout(false);
    }

    //设置品牌型号自动设定传输接口
    private void ControllerBrand_Changed(object sender, EventArgs e)
    {

        //记录上一次选择的控系，并赋值
        if (!string.IsNullOrEmpty(lastControllerBrand))
        {
            // The path typed for the brand being left is saved before the box is overwritten
            // below.
            if (filePathByBrand.Keys.Contains(lastControllerBrand))
            {
                // Whatever the box shows at this moment, including a default written earlier,
                // becomes the remembered path for the brand being left.
                filePathByBrand[lastControllerBrand] = opFilePath.Text;
            }
            else
            {
                filePathByBrand.Add(lastControllerBrand, opFilePath.Text);
            }
        }

        // The handler is detached before clearing the data source so that the rebinding does not
        // fire it. It is reattached only for brand 1, the only brand whose type choice affects the
        // path.
        opControllerType.SelectedIndexChanged -= opControllerType_SelectedIndexChanged;
        opControllerType.DataSource = null;
        // The type box stays disabled and unbound for any brand without a branch below, such as
        // ControllerBrandEnum.凯恩帝 or an empty selection.
        opControllerType.Enabled = false;
        // Data collection is re-enabled by default. Brands 4, 5 and 6 switch it off and lock it
        // again below.
        opDataAc.Enabled = true;
        // Resetting the label turns off the IP rewriting in opIP_TextChanged until
        // ControllerBrandEnum.马扎克 or 大隈 sets it again.
        lb_prefix.Text = StringTable.GetString156();

        string controllerBrand = string.Empty + opControllerBrand.SelectedValue?.ToString();

        // This is recorded before the branches, so the next change saves the box under this brand.
        lastControllerBrand = controllerBrand;

        //还原上一次的控制系统对应的路径
        if (!filePathByBrand.Keys.Contains(controllerBrand))
        {
            // The first visit to ControllerBrandEnum.三菱 clears the box here, and its branch then
            // writes the default path; a later visit restores what was typed.
            opFilePath.Text = string.Empty;
        }
        else
        {
            opFilePath.Text = filePathByBrand[controllerBrand];
        }


        if (controllerBrand == ((int)ControllerBrandEnum.发那科).ToString())
        {
            opControllerType.Enabled = true;
            //具体的数控系统型号
            opControllerType.DataSource = FocasEnum.GetFanucModelscbItemList(true);
            opControllerType.DisplayMember = StringTable.GetString120();
            opControllerType.ValueMember = StringTable.GetString121();
            // This is attached before the saved type is restored, so restoring a FuncType.Func3
            // type runs the handler and can lock the path box.
            opControllerType.SelectedIndexChanged += opControllerType_SelectedIndexChanged;
            //显示正确的信息
            if (!string.IsNullOrEmpty(savedControllerType))
            {
                // The stored type is restored only if it exists in the newly bound list. If it
                // does not exist there, the selection stays empty.
                opControllerType.SelectedValue = savedControllerType;
            }

            //通讯协议
            opTransProtocal.SelectedValue = StringTable.GetString174();

            // A brand default path is applied only the first time a brand is chosen in this
            // dialog.
            if (!filePathByBrand.Keys.Contains(controllerBrand))
            {
                opFilePath.Text = StringTable.GetString135();
            }
        }
        else if (controllerBrand == ((int)ControllerBrandEnum.三菱).ToString())
        {
            opControllerType.Enabled = true;
            BindEnumItems(opControllerType, MeldasModels.MELDAS6x5L, true);
            //显示正确的信息
            if (!string.IsNullOrEmpty(savedControllerType))
            {
                opControllerType.SelectedValue = savedControllerType;
            }

            //通讯协议
            opTransProtocal.SelectedValue = StringTable.GetString175();
            if (!filePathByBrand.Keys.Contains(controllerBrand))
            {
                opFilePath.Text = StringTable.GetString176();
            }

        }
        else if (controllerBrand == ((int)ControllerBrandEnum.凯恩帝).ToString())
        {
            // No type list and no default path are set, so the box keeps the remembered or cleared
            // text from above.
            opTransProtocal.SelectedValue = StringTable.GetString177();
        }
        else if (controllerBrand == ((int)ControllerBrandEnum.马扎克).ToString())
        {
            opControllerType.Enabled = true;
            BindEnumItems(opControllerType, MAZAKModels.Smooth, true);
            //显示正确的信息
            if (!string.IsNullOrEmpty(savedControllerType))
            {
                opControllerType.SelectedValue = savedControllerType;
            }

            // These brands force data collection off. Turning it off here also changes what the
            // licence check in OnOk sees.
            opDataAc.Active = false;
            opDataAc.Enabled = false;
            // opIP_TextChanged checks this text before rewriting. No default path is written here,
            // so the path gets its IP prefix on the next IP edit.
            lb_prefix.Text = StringTable.GetString136();

            //通讯协议
            opTransProtocal.SelectedValue = StringTable.GetString178();
        }
        else if (controllerBrand == ((int)ControllerBrandEnum.大隈).ToString())
        {
            opControllerType.Enabled = true;
            BindEnumItems(opControllerType, OKUMAModels.P200, true);
            //显示正确的信息
            if (!string.IsNullOrEmpty(savedControllerType))
            {
                opControllerType.SelectedValue = savedControllerType;
            }

            // Same locking as under ControllerBrandEnum.马扎克; the record's switch state is
            // reapplied only by the Device setter.
            opDataAc.Active = false;
            opDataAc.Enabled = false;
            lb_prefix.Text = StringTable.GetString136();

            //通讯协议
            opTransProtocal.SelectedValue = StringTable.GetString178();
        }
        else if (controllerBrand == ((int)ControllerBrandEnum.海德汉).ToString())
        {
            opControllerType.Enabled = true;
            BindEnumItems(opControllerType, HEIDENHAINModels.iTNC530, true);
            //显示正确的信息
            if (!string.IsNullOrEmpty(savedControllerType))
            {
                opControllerType.SelectedValue = savedControllerType;
            }

            // ControllerBrandEnum.海德汉 also locks data collection but leaves lb_prefix at its
            // default, so IP edits do not touch its path.
            opDataAc.Active = false;
            opDataAc.Enabled = false;

            //通讯协议
            opTransProtocal.SelectedValue = StringTable.GetString179();

            //维护路径

            if (!filePathByBrand.Keys.Contains(controllerBrand))
            {
                opFilePath.Text = StringTable.GetString180();
            }

        }

    }
}
