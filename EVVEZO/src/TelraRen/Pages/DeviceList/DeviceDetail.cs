/*
 * Shows one device's stored data for today beside live data read from its controller, refreshing
 * every five seconds and whenever acquisition finishes. Both refresh paths run GetDataAsync on the
 * UI thread, and the _loading flag makes a call that arrives while another is still awaiting
 * return at once. The constructor picks the controller handler from protocol and brand. If that
 * fails, the form still opens and shows the error in the live panel on each refresh. Closing or
 * disposing the form stops the timer and removes the acquisition event subscription.
 */
using BriveVel.Commons;
using BriveVel.Entities;
using Commons;
using EVVEZO.Common;
using EVVEZO_Interface.NC;
using Sunny.UI;

namespace TelraRen.Pages.DeviceList
{
    /// <summary>
    /// 设备详情：当日采集数据和机床实时数据，定时刷新，采集完成后也刷新
    /// </summary>
    public class DeviceDetail : UIEditForm
    {
        private readonly IDeviceStatusService _deviceStatusService;
        private readonly IDNCHandler _handler;
        private readonly string _handlerError;
        private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread; 5000 ms is the refresh period once
        /// AddTimer starts it.
        /// </summary>
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 5000 };
        private DeviceInfo _device;
        private bool _loading;
        private UILabel lblDevice;
        private UILabel lblData;
        private UILabel lblRealTime;

        public DeviceDetail(IDeviceStatusService deviceStatusService, string transProtocal, string controllerBrand)
        {
            InitializeComponent();
            _deviceStatusService = deviceStatusService;
            try
            {
                _handler = HandlerUtil.GetHandler(transProtocal, controllerBrand);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "获取设备处理程序失败");
                _handlerError = ex.Message;
            }
            _timer.Tick += async (s, e) => await GetDataAsync();
        }

        public DeviceInfo Device
        {
            get => _device;
            set
            {
                _device = value;
                // The setter reads members of the value, so setting null throws here; a device
                // must be set before GetDataAsync does anything.
                lblDevice.Text = value.MachineNumber + "：" + value.DeviceName + "    " + value.Brand + "：" + value.DeviceMode + "    IP：" + value.IP;
            }
        }

        /// <summary>
        /// 读取当日采集数据和机床实时数据
        /// </summary>
        public async Task GetDataAsync()
        {
            if (_device == null || _loading || IsDisposed)
                return;
            _loading = true;
            try
            {
                var detail = await _deviceStatusService.GetDeviceDetailAsync(_device.Id);
                // CurrentOEE prints as a percent with up to two decimals: 0.8567 shows 85.67% and
                // 0.5 shows 50%.
                lblData.Text = detail == null ? "当日采集数据\n\n暂无数据" :
                    $"当日采集数据\n\n状态：{StatusText(detail.Status)}\n当前程序：{detail.CurrentNCFile}\n当前件数：{detail.CurrentProductCount}\n当日件数：{detail.ProductCount}\n开机率：{detail.CurrentOEE:0.##%}";

                if (_handler == null)
                {
                    ShowRealTimeError(_handlerError);
                    // Returning inside try still runs finally, so _loading is cleared on this path
                    // too.
                    return;
                }
                var rt = await _handler.GetRealTimeDetailInfo(_device.IP, _device.Port, _device.ControllerType);
                // Resets the colour that an earlier failure may have set to red.
                lblRealTime.ForeColor = Color.FromArgb(48, 48, 48);
                lblRealTime.Text = $"实时数据\n\n状态：{StatusText(rt.Status)}\n当前程序：{rt.CurrentNCFile}\n当日件数：{rt.ProductCount}" +
                    $"\n绝对坐标：{Xyz(rt.AbsoluteCoordinate_X, rt.AbsoluteCoordinate_Y, rt.AbsoluteCoordinate_Z)}" +
                    $"\n相对坐标：{Xyz(rt.RelativeCoordinate_X, rt.RelativeCoordinate_Y, rt.RelativeCoordinate_Z)}" +
                    $"\n机械坐标：{Xyz(rt.MachineCoordinate_X, rt.MachineCoordinate_Y, rt.MachineCoordinate_Z)}" +
                    $"\n主轴转速：{rt.SpindleSpeed}  主轴倍率：{rt.SpindleOverride}\n进给速度：{rt.Feed}  快速进给：{rt.RapidFeed}" +
                    $"\n负载 S1/X/Y/Z：{rt.Load_S1} / {rt.Load_X} / {rt.Load_Y} / {rt.Load_Z}" +
                    $"\n上电时间：{Hms(rt.PowerOnDuration_Hour, rt.PowerOnDuration_Minite, rt.PowerOnDuration_Second)}" +
                    $"\n运行时间：{Hms(rt.RunDuration_Hour, rt.RunDuration_Minite, rt.RunDuration_Second)}" +
                    $"\n切削时间：{Hms(rt.CuttingDuration_Hour, rt.CuttingDuration_Minite, rt.CuttingDuration_Second)}" +
                    $"\n加工周期：{Hms(rt.CycleDuration_Hour, rt.CycleDuration_Minite, rt.CycleDuration_Second)}";
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "读取设备详情失败");
                // A failure in either read is shown in the live panel; the today panel keeps
                // whatever text it last received.
                ShowRealTimeError(ex.Message);
            }
            finally
            {
                _loading = false;
            }
        }

        private void ShowRealTimeError(string message)
        {
            lblRealTime.ForeColor = Color.Red;
            lblRealTime.Text = "实时数据\n\n读取失败：" + message;
        }

        private static string StatusText(short status) =>
            Enum.IsDefined(typeof(DeviceStatusEnum), (int)status) ? ((DeviceStatusEnum)status).GetEnumText() : "未知";

        /// <summary>
        /// Null coordinates print as empty text, so (1.5, null, 3) gives X 1.5  Y   Z 3.
        /// </summary>
        private static string Xyz(double? x, double? y, double? z) => $"X {x}  Y {y}  Z {z}";

        /// <summary>
        /// If all three are null the result is an empty string; otherwise missing parts become 0,
        /// so (2, null, 5) gives 2时0分5秒.
        /// </summary>
        private static string Hms(int? h, short? m, short? s) => h == null && m == null && s == null ? "" : $"{h ?? 0}时{m ?? 0}分{s ?? 0}秒";

        /// <summary>
        /// 定时刷新
        /// </summary>
        public void AddTimer() => _timer.Start();

        /// <summary>
        /// 数据采集完成后刷新
        /// </summary>
        public void AddFreshEvent() => AcquisitionDataUtil.FreshEvent += Fresh;

        private Task Fresh()
        {
            // 采集在其他线程完成，转到界面线程刷新
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Func<Task>(GetDataAsync));
            return Task.CompletedTask;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            AcquisitionDataUtil.FreshEvent -= Fresh;
            _timer.Stop();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing a handler that is no longer subscribed has no effect, so repeating it
                // after OnFormClosed changes nothing.
                AcquisitionDataUtil.FreshEvent -= Fresh;
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblDevice = new UILabel();
            lblData = new UILabel();
            lblRealTime = new UILabel();
            pnlBtm.SuspendLayout();
            SuspendLayout();
            // 
            // pnlBtm
            // 
            pnlBtm.Location = new Point(1, 505);
            pnlBtm.Size = new Size(798, 55);
            // 
            // btnOK
            // 
            btnOK.Visible = false;
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(683, 12);
            btnCancel.Text = "关闭";
            // 
            // lblDevice
            // 
            lblDevice.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            lblDevice.ForeColor = Color.FromArgb(48, 48, 48);
            lblDevice.Location = new Point(20, 45);
            lblDevice.Name = "lblDevice";
            lblDevice.Size = new Size(760, 30);
            // 
            // lblData
            // 
            lblData.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblData.ForeColor = Color.FromArgb(48, 48, 48);
            lblData.Location = new Point(20, 85);
            lblData.Name = "lblData";
            lblData.Size = new Size(300, 410);
            // 
            // lblRealTime
            // 
            lblRealTime.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblRealTime.ForeColor = Color.FromArgb(48, 48, 48);
            lblRealTime.Location = new Point(330, 85);
            lblRealTime.Name = "lblRealTime";
            lblRealTime.Size = new Size(450, 410);
            // 
            // DeviceDetail
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(800, 561);
            Controls.Add(lblDevice);
            Controls.Add(lblData);
            Controls.Add(lblRealTime);
            Name = "DeviceDetail";
            Text = "详情";
            TopMost = false;
            Controls.SetChildIndex(pnlBtm, 0);
            pnlBtm.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
