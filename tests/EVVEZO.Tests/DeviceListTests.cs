/*
 * Helpers that other test classes reuse, plus tests of the device list page. Device inserts a row
 * straight into the database. Reload makes the page build its cards again, and Card finds a card
 * by device id. Menu right-clicks a card and picks a context-menu item. Cards are built
 * asynchronously, so tests wait with Until before touching them.
 */
using BriveVel.Entities;
using Sunny.UI;
using TelraRen.DeviceList;
using TelraRen.NoticeBoard;
using TelraRen.Pages.DeviceList;

[Collection("app")]
public class DeviceListTests
{
    private readonly App app;
    public DeviceListTests(App app) => this.app = app;

    public static DeviceInfo Device(App app, string name, bool ac = false, bool nc = false, string protocol = "FOCAS")
    {
        var d = new DeviceInfo { DeviceName = name, MachineNumber = "M-" + name, Brand = "牌", DeviceMode = "型", ControllerBrand = "1", ControllerType = "",
            TransProtocal = protocol, IP = "127.0.0.1", Port = "8193", FilePath = "//CNC_MEM/USER/PATH1/", IsOpenDataAc = ac, IsOpenNC = nc };
        d.Id = app.Db.Insertable(d).ExecuteReturnIdentityAsync().Result;
        return d;
    }

    /// <summary>Shows the list page again, which reloads its cards (Init).</summary>
    public static async Task<DLPage> Reload(App app)
    {
        var page = app.Page<DLPage>();
        await app.Ui(() => { app.Main.ShowPage(app.Page<NBPage>()); app.Main.ShowPage(page); });
        return page;
    }

    /// <summary>
    /// Returns null while the card is not built yet, which the Until conditions rely on.
    /// </summary>
    public static DItemPage Card(DLPage page, int id) =>
        page.F<UIFlowLayoutPanel>("uiFlowLayoutPanel1").Controls.OfType<DItemPage>().FirstOrDefault(c => c.DeviceId == id);

    [Fact]
    public async Task ListShowsACardPerDeviceWithItsStatus()
    {
        var on = Device(app, "采集中", ac: true);
        var off = Device(app, "未采集");
        // Only the first device gets status rows; the second checks the card of a device that is
        // not collecting.
        app.Db.Insertable(new DeviceStatus { DeviceId = on.Id, Ac_Date = DateTime.Today, Ac_Time = DateTime.Now, CurrentOEE = 0.5, CurrentProductCount = 7 }).ExecuteCommand();
        app.Db.Insertable(new DeviceStatus_RealTime { DeviceId = on.Id, Status = 3, CurrentNCFile = "//CNC_MEM/O1001" }).ExecuteCommand();
        var page = await Reload(app);
        await app.Until(() => Card(page, on.Id) != null && Card(page, off.Id) != null);
        await app.Ui(() =>
        {
            var card = Card(page, on.Id);
            // The name label joins machine number and device name with a space.
            Assert.Equal("M-采集中 采集中", card.F<UILabel>("lblNoName").Text);
            // Only the last path segment of the current NC file is shown.
            Assert.Equal("O1001", card.F<UILabel>("lblFile").Text);
            Assert.Equal("7", card.F<UILabel>("lblProduction").Text);
            // A real-time status of 3 is drawn as a red light.
            Assert.Equal(Color.Red, card.F<UILight>("ulStatus").OnColor);
            Assert.True(card.F<UILight>("ulStatus").Visible);
            Assert.False(Card(page, off.Id).F<UILight>("ulStatus").Visible);
        });
    }

    [Fact]
    public async Task APhotoThatFailsToLoadLeavesNoDisposedImageToPaint()
    {
        string dir = Environment.CurrentDirectory;
        // Relative file names below resolve in temp; the directory is restored in finally.
        Environment.CurrentDirectory = Path.GetTempPath();
        try
        {
            using (var photo = new Bitmap(8, 8)) photo.Save("photo.png");
            // A file with a .png name that is not an image, so the second load throws.
            File.WriteAllText("broken.png", "no image");
            await app.Ui(() =>
            {
                using var box = new UIImageButton { Size = new Size(20, 20) };
                EVVEZO.Common.Common.LoadImage(box, "photo.png");
                // After the failed load the button is still painted; the drawing call must not
                // throw.
                Assert.ThrowsAny<Exception>(() => EVVEZO.Common.Common.LoadImage(box, "broken.png"));
                using var shot = new Bitmap(20, 20);
                box.DrawToBitmap(shot, new Rectangle(0, 0, 20, 20));
            });
        }
        finally { Environment.CurrentDirectory = dir; }
    }

    public static Task Menu(App app, DLPage page, int id, string tag) => app.Ui(() =>
    {
        // a right click on the card opens its menu with the card as SourceControl
        var card = Card(page, id);
        // 0x0205 is the Win32 WM_RBUTTONUP message; the lParam packs the point x=10, y=10 in its
        // low and high words.
        card.GetType().GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(card, new object[] { Message.Create(card.Handle, 0x0205, IntPtr.Zero, (IntPtr)0x000A000A) });
        // Items are matched by Tag, not by their display text.
        page.F<UIContextMenuStrip>("contextMenuStrip").Items.Cast<ToolStripItem>().First(i => (string)i.Tag == tag).PerformClick();
    });

    [Fact]
    public async Task DeleteRemovesTheDeviceAndItsCard()
    {
        var d = Device(app, "删除");
        var page = await Reload(app);
        await app.Until(() => Card(page, d.Id) != null);
        // App's timer answers the delete confirmation with its accept button.
        await Menu(app, page, d.Id, "Delete");
        await app.Until(() => Card(page, d.Id) == null);
        Assert.Contains("确定要删除该设备吗？", app.Shown);
        await app.Saw("删除成功！");
        // The row stays in the table with IsDelete set; only the card disappears.
        Assert.True(app.Db.Queryable<DeviceInfo>().Where(x => x.Id == d.Id).FirstAsync().Result.IsDelete);
    }

    [Fact]
    public async Task DetailShowsTheDayAndStopsAtTheHiddenHandlerKey()
    {
        var d = Device(app, "详情", ac: true);
        app.Db.Insertable(new DeviceStatus { DeviceId = d.Id, Ac_Date = DateTime.Today, Ac_Time = DateTime.Now, CurrentOEE = 0.25, CurrentProductCount = 4 }).ExecuteCommand();
        var page = await Reload(app);
        await app.Until(() => Card(page, d.Id) != null);
        var open = Menu(app, page, d.Id, "Detail");
        DeviceDetail detail = null;
        // The real-time label ends with a container resolution error, while the daily figures are
        // still filled in.
        await app.Until(() => (detail = Application.OpenForms.OfType<DeviceDetail>().FirstOrDefault()) != null
            && detail.F<UILabel>("lblRealTime").Text.Contains("'aao (Commons.IDNCHandler)' has not been registered"));
        await app.Ui(() =>
        {
            Assert.Contains("当前件数：4", detail.F<UILabel>("lblData").Text);
            // OEE 0.25 is shown as 25%.
            Assert.Contains("开机率：25%", detail.F<UILabel>("lblData").Text);
            detail.Close();
        });
        await open;
    }
}
