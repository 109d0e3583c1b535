/*
 * Page-level tests: navigation between the four main pages, the notice board charts, saving and
 * validating settings, and one acquisition pass. To make a page run Init again, a test shows
 * another page and then that page. The notice board and acquisition tests refresh the static
 * device list before the pass.
 */
using Autofac;
using BriveVel.Entities;
using EVVEZO.Common;
using EVVEZO_Interface.Device;
using Sunny.UI;
using TelraRen.NoticeBoard;
using TelraRen.QRManage;
using TelraRen.Setting;

[Collection("app")]
public class PagesTests
{
    private readonly App app;
    public PagesTests(App app) => this.app = app;

    [Fact]
    public async Task MainWindowReachesTheFourPages()
    {
        await app.Ui(() =>
        {
            // The first four buttons of the single flow panel are the page buttons.
            var buttons = app.Main.Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<Button>().Take(4).ToList();
            Assert.Equal(new[] { "设备列表", "看板", "二维码管理", "设置" }, buttons.Select(b => b.Text));
            foreach (var b in buttons.AsEnumerable().Reverse())
            {
                // Each click must make that page current and visible, with its title equal to the
                // button text.
                b.PerformClick();
                Assert.True(app.Main.CurrentPage.Visible);
                Assert.Equal(b.Text, app.Main.CurrentPage.Text);
            }
        });
    }

    [Fact]
    public async Task NoticeBoardDrawsTheSevenDayStatistics()
    {
        // Removes all status rows so the charts hold only this device's data.
        app.Db.Deleteable<DeviceStatus>().Where(s => true).ExecuteCommand();
        var d = DeviceListTests.Device(app, "看板机", ac: true);
        app.Db.Insertable(new DeviceStatus { DeviceId = d.Id, Ac_Date = DateTime.Today, CurrentOEE = 0.8, CurrentProductCount = 10 }).ExecuteCommand();
        app.Db.Insertable(new DeviceStatus { DeviceId = d.Id, Ac_Date = DateTime.Today.AddDays(-3), CurrentOEE = 0.4, CurrentProductCount = 5 }).ExecuteCommand();
        // The notice board reads this static list, so it is refreshed to include the new device.
        AcquisitionDataUtil.DeviceDataList = await app.Container.Resolve<IDeviceService>().GetDeviceDataForAcqList();
        var page = app.Page<NBPage>();
        await app.Ui(() => { app.Main.ShowPage(app.Page<QRMPage>()); app.Main.ShowPage(page); });
        // The meter shows OEE as a percentage: 0.8 gives 80.
        await app.Until(() => page.F<UIAnalogMeter>("uiAnalogMeter").Value == 80);
        await app.Ui(() =>
        {
            Assert.Equal(new[] { "看板机" }, page.F<UIBarChart>("barChart").F<UIBarOption>("option").XAxis.Data);
            List<double> Y(string chart) => page.F<UILineChart>(chart).F<UILineOption>("option").Series[0].F<List<double>>("YData");
            // Eight daily points with today last at index 7; the row from three days ago lands at
            // index 4, and 0.4 is shown as 40.
            Assert.Equal(new double[] { 0, 0, 0, 0, 40, 0, 0, 80 }, Y("lineChartCurrentOEE"));
            Assert.Equal(new double[] { 0, 0, 0, 0, 5, 0, 0, 10 }, Y("lineChartCurrentProductCount"));
            string Hover(string chart)
            {
                var c = page.F<UILineChart>(chart);
                // Converts the last point's data coordinates to screen space and hit-tests there
                // to get its tooltip text.
                var p = (PointF)c.Call("ToScreen", c.F<UILineOption>("option").Series[0].F<List<double>>("XData")[7], Y(chart)[7]);
                return (string)c.Call("HitTest", Point.Round(p));
            }
            Assert.EndsWith("开机率：80%", Hover("lineChartCurrentOEE"));
            Assert.EndsWith("产量：10", Hover("lineChartCurrentProductCount"));
        });
    }

    [Fact]
    public async Task SettingsAreSavedReadBackAndShownByTheQRPage()
    {
        var page = app.Page<SPage>();
        await app.Ui(() => { app.Main.ShowPage(app.Page<QRMPage>()); app.Main.ShowPage(page); });
        // Init fills every box from the stored row (the designer's placeholder text is gone)
        await app.Until(() => page.F<UITextBox>("uitxtNCDrawingSuffix").Text != "uitxtNCDrawingSuffix");
        await app.Ui(() =>
        {
            // A refresh period of 0 is refused with the message below, and nothing is saved.
            page.F<UIIntegerUpDown>("uiIntegerUpDown1").Value = 0;
            page.F<UIButton>("uibtnCreateQRCode").PerformClick();
        });
        await app.Saw("设置的状态刷新周期不能为0分钟!");
        Assert.Null(app.Db.Queryable<NCSetting>().FirstAsync().Result.DeviceStatusFreshMin);
        await app.Ui(() =>
        {
            page.F<UIIntegerUpDown>("uiIntegerUpDown1").Value = 5;
            page.F<UITextBox>("uitxtIP").Text = "127.0.0.1";
            page.F<UITextBox>("uitxtlocalDirectory").Text = "/srv/nc/";
            page.F<UITextBox>("uitxt_NCQRLocalPath").Text = "/srv/qr/";
            // Stored lower-cased, as the read-back shows ".nc;.txt".
            page.F<UITextBox>("uitxtNCFileSuffix").Text = ".NC;.txt";
            // Stored as PROMPT; the combo box later shows 提示 for it.
            page.F<UIComboBox>("uicbNCFileNameDupli").SelectedValue = "PROMPT";
            page.F<UIButton>("uibtnCreateQRCode").PerformClick();
        });
        await app.Saw("设置保存成功");
        var s = app.Db.Queryable<NCSetting>().FirstAsync().Result;
        Assert.Equal((5, "127.0.0.1", "/srv/nc/", "/srv/qr/", ".nc;.txt", "PROMPT"), (s.DeviceStatusFreshMin, s.RemoteTransIp, s.NCLocalPath, s.NCQRLocalPath, s.NCFileSuffix, s.NCFileNameDupli));
        // Saving also updates the acquisition's static refresh period.
        Assert.Equal(5, AcquisitionDataUtil.FreshMin);
        var qrm = app.Page<QRMPage>();
        // Showing both pages again makes them reload what was saved.
        await app.Ui(() => { app.Main.ShowPage(qrm); app.Main.ShowPage(page); });
        await app.Until(() => page.F<UIComboBox>("uicbNCFileNameDupli").Text == "提示" && qrm.F<UILabel>("uiLabel4").Text == "/srv/qr/");
        await app.Ui(() =>
        {
            Assert.Equal("/srv/nc/", page.F<UITextBox>("uitxtlocalDirectory").Text);
            Assert.Equal(".nc;.txt", page.F<UITextBox>("uitxtNCFileSuffix").Text);
            Assert.Equal("/srv/nc/", qrm.F<UILabel>("uiLabel3").Text);
        });
    }

    [Fact]
    public async Task SettingsRefuseAPortThatIsNoShortNumber()
    {
        var page = app.Page<SPage>();
        await app.Ui(() => { app.Main.ShowPage(app.Page<QRMPage>()); app.Main.ShowPage(page); });
        await app.Until(() => page.F<UITextBox>("uitxtNCDrawingSuffix").Text != "uitxtNCDrawingSuffix");
        var before = app.Db.Queryable<NCSetting>().FirstAsync().Result.DeviceStatusFreshMin;
        await app.Ui(() =>
        {
            page.F<UIIntegerUpDown>("uiIntegerUpDown1").Value = 7;
            // 40000 is above 32767, so it does not fit a short.
            page.F<UITextBox>("uitxtHttpPort").Text = "40000";
            page.F<UIButton>("uibtnCreateQRCode").PerformClick();
        });
        await app.Saw("端口格式不正确!");
        // The refused save leaves the stored period unchanged.
        Assert.Equal(before, app.Db.Queryable<NCSetting>().FirstAsync().Result.DeviceStatusFreshMin);
    }

    /// <summary>One acquisition pass as the timer runs it, with the clock in a time zone where it is now the given hour.</summary>
    private static async Task Pass(int localHour)
    {
        // The offset puts the wanted hour in range -12..11. Example: UTC hour 15 and local hour 0
        // give (0-15+36)%24-12 = 9.
        int offset = (localHour - DateTime.UtcNow.Hour + 36) % 24 - 12;
        // Etc zone names invert the sign: Etc/GMT-9 is UTC+9, so 15 UTC becomes hour 0.
        Environment.SetEnvironmentVariable("TZ", offset <= 0 ? "Etc/GMT+" + -offset : "Etc/GMT-" + offset);
        // Drops the cached local zone so the next read uses the changed variable.
        TimeZoneInfo.ClearCachedData();
        try
        {
            // Runs off the UI thread with a null state, as the timer callback would.
            await Task.Run(() => AcquisitionDataUtil.AcquisitionData(null));
            // Waits up to about 10 s for the pass's running count to reach zero.
            for (int i = 0; i < 100 && AcquisitionDataUtil.TimerExcutingCount > 0; i++) await Task.Delay(100);
            Assert.Equal(0, AcquisitionDataUtil.TimerExcutingCount);
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", null);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public async Task AcquisitionPassPurgesMonthOldRowsOnlyAfterMidnight()
    {
        var d = DeviceListTests.Device(app, "采集", ac: true);
        // One row 40 days old and one 2 days old: only the first should be purged.
        app.Db.Insertable(new DeviceStatus { DeviceId = d.Id, Ac_Date = DateTime.Today.AddDays(-40) }).ExecuteCommand();
        app.Db.Insertable(new DeviceStatus { DeviceId = d.Id, Ac_Date = DateTime.Today.AddDays(-2) }).ExecuteCommand();
        AcquisitionDataUtil.DeviceDataList = await app.Container.Resolve<IDeviceService>().GetDeviceDataForAcqList();
        List<DeviceStatus> Rows() => app.Db.Queryable<DeviceStatus>().Where(s => s.DeviceId == d.Id).ToListAsync().Result;
        int freshMin = AcquisitionDataUtil.FreshMin;
        // The period is restored in finally because FreshMin is static and other tests read it.
        AcquisitionDataUtil.FreshMin = 60;
        try
        {
            // At noon nothing is purged.
            await Pass(12);
            Assert.Equal(2, Rows().Count);
            // At hour 0 the pass removes the row older than a month.
            await Pass(0);
        }
        finally { AcquisitionDataUtil.FreshMin = freshMin; }
        Assert.Equal(new[] { DateTime.Today.AddDays(-2) }, Rows().Select(s => s.Ac_Date));
    }
}
