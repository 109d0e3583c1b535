/*
 * Tests of the licence, purchase, pending-order and update menus of the shared App. Where a server
 * is involved, each test starts its own AuthServer process. AuthServer's constructor returns only
 * after the server answers a request, and Dispose ends the process. Each test seeds or clears the
 * licence tables through app.Db, then runs the start check or clicks a menu item on the UI thread.
 * It then asserts on the texts App collected in Shown and on the rows left behind. Dialog handlers
 * set on the shared App are reset in finally blocks so they cannot answer another class's dialogs.
 */
using System.Diagnostics;
using System.Net.Http;
using Autofac;
using BriveVel.Entities;
using EVVEZO;
using EVVEZO.Common;
using EVVEZO.Language;
using EVVEZO.Pages.Auth;
using Sunny.UI;

/// <summary>The licence and pay server stand-in on 127.0.0.1:5091 (this assembly's App.config), with its catalogue or the given one.</summary>
public sealed class AuthServer : IDisposable
{
    /// <summary>
    /// Owned by this instance and ended in Dispose.
    /// </summary>
    private readonly Process process;

    public AuthServer(string catalogue = "")
    {
        // Climbs five directories from the test output folder to the repository's stubs folder, so
        // the server must have been built in Debug before the tests run.
        var dll = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/AuthServer/bin/Debug/net10.0/AuthServer.dll");
        // Arguments are the quoted DLL path, the port and the catalogue path; with the default
        // empty catalogue only the port follows the DLL.
        var start = new ProcessStartInfo("dotnet", $"\"{dll}\" 5091 {catalogue}") { UseShellExecute = false };
        // In .NET configuration's environment naming, double underscores stand for the
        // Logging:LogLevel:Default key.
        start.EnvironmentVariables["Logging__LogLevel__Default"] = "Warning";
        process = Process.Start(start);
        // Polls the update file as a readiness probe: up to 101 tries 200 ms apart, about 20 s.
        // The filter lets the last failure escape the constructor instead of looping forever.
        using var client = new HttpClient();
        for (int i = 0; ; i++)
            try { client.GetStringAsync("http://127.0.0.1:5091/client/update.msp").Wait(); return; }
            catch when (i < 100) { Thread.Sleep(200); }
    }

    /// <summary>
    /// Waiting for exit frees port 5091 before the next test starts another server.
    /// </summary>
    public void Dispose() { process.Kill(); process.WaitForExit(); }
}

/// <summary>
/// The shared collection gives every test the single App fixture, and xUnit runs tests of one
/// collection one after another.
/// </summary>
[Collection("app")]
public class AuthTests
{
    private readonly App app;
    /// <summary>
    /// The DeviceId the app writes for this machine, so seeded rows and assertions match what
    /// Authorize looks up.
    /// </summary>
    private readonly string number = new HardwareInfo().GetAuthorizationNumber;
    public AuthTests(App app) => this.app = app;

    /// <summary>
    /// Calls Program.Authorize again on the UI thread, as a program start would, so any dialog it
    /// opens is answered by App's timer.
    /// </summary>
    private Task<bool> Start() => app.Ui(() => Task.FromResult(Program.Authorize(app.Container.Resolve<AuthorizationUtil>())));

    /// <summary>
    /// The menu item is found by its visible text. When the click opens a modal form, the returned
    /// task completes only after that form closes, so tests keep it and await it after closing the
    /// form.
    /// </summary>
    private Task Menu(string item) =>
        app.Ui(() => app.Main.F<AuthMenu>("authMenu").Items.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick());

    private async Task<T> Opened<T>() where T : Form
    {
        T form = null;
        // The condition assigns the form it finds, so the instance returned is the one seen when
        // the wait ended; Until fails the test after about 10 s.
        await app.Until(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault()) != null && form.Visible && form.Modal);
        return form;
    }

    /// <summary>What the pay pages show: every pay request stops in ApiUtil.Post at the hidden media type ce.agu().</summary>
    private const string Agu = "报错异常：The format of value 'agu' is invalid.";
    /// <summary>
    /// Shown is never cleared during the fixture's life, so callers compare against a count taken
    /// beforehand.
    /// </summary>
    private int Agus() => app.Shown.Count(t => t == Agu);

    /// <summary>
    /// Runs from the test thread straight on the database, so the next Start or page sees empty
    /// licence tables.
    /// </summary>
    private void Clear()
    {
        app.Db.Deleteable<TP_DevInfo>().Where(d => true).ExecuteCommand();
        app.Db.Deleteable<TP_DevAuthorization>().Where(d => true).ExecuteCommand();
        app.Db.Deleteable<PayRecord>().Where(d => true).ExecuteCommand();
    }

    [Fact]
    public async Task FirstStartWritesTheOfflineTrialThenLaterStartsAndManualSyncsAreRefused()
    {
        using var server = new AuthServer();
        Clear();
        // With empty tables this is a first start. It writes one TP_DevInfo row with no sync time,
        // status 失败 and 0 points; the ?? -1 tells a null from 0.
        Assert.True(await Start());
        var trial = app.Db.Queryable<TP_DevInfo>().FirstAsync().Result;
        Assert.Equal((number, false, CommonData.失败, 0), (trial.DeviceId, trial.LastSynchronizeTime.HasValue, trial.ExtSyncStatus, trial.RemainingPoints ?? -1));
        // the seeded AuthSetting allows 0 offline days: the next start is refused
        Assert.False(await Start());
        // The message template's {count} placeholder is filled with 0 to match the shown text
        // exactly.
        Assert.Contains(ModelMsg.脱机授权校验结果1.Replace("{count}", "0"), app.Shown);
        await Menu("立即同步");
        // The two tip texts appear concatenated as a single shown message.
        Assert.Contains(TipInfo.失败_授权异常 + TipInfo.失败_检测到无网络连接无法正常授权, app.Shown);
    }

    [Fact]
    public async Task StartAfterTheOfflineGraceRefusesAndDowngradesASyncedLicence()
    {
        using var server = new AuthServer();
        Clear();
        // Three days back is past the 0-day offline grace, so the next start must refuse.
        var past = DateTime.Now.AddDays(-3);
        // AllPoints 105 is GiftPoints 5 plus AuthPoints 100; after the downgrade only the 5 gift
        // points remain, as checked at the end.
        app.Db.Insertable(new TP_DevInfo { DeviceId = number, GiftPoints = 5, AuthPoints = 100, AllPoints = 105, RemainingPoints = 95, ClientUsedPoints = 10,
            LastSynchronizeTime = past, ExtLastExecClientTime = past, CreateTime = past, ExtSyncStatus = CommonData.成功 }).ExecuteCommand();
        app.Db.Insertable(new TP_DevAuthorization { DeviceId = number, ProductNo = "POINTS", ProductType = 1, ProductName = "设备点数", PurchasePoints = 100, CreateTime = past }).ExecuteCommand();
        // Both switches are on so the downgrade can be seen turning them off.
        var d = DeviceListTests.Device(app, "降级", ac: true, nc: true);
        Assert.False(await Start());
        Assert.Contains(ModelMsg.脱机授权校验结果4.Replace("{count}", "0"), app.Shown);
        var device = app.Db.Queryable<DeviceInfo>().Where(x => x.Id == d.Id).FirstAsync().Result;
        Assert.False(device.IsOpenNC || device.IsOpenDataAc);
        // The downgrade also deletes every purchased licence row.
        Assert.Empty(app.Db.Queryable<TP_DevAuthorization>().ToListAsync().Result);
        Assert.Equal(5, app.Db.Queryable<TP_DevInfo>().FirstAsync().Result.AllPoints);
    }

    [Fact]
    public async Task AuthorizationDetailShowsTheLicencesOfOneKind()
    {
        Clear();
        // Only the type 1 row should appear under 点数授权; the type 2 row checks the filter.
        app.Db.Insertable(new TP_DevAuthorization { DeviceId = number, ProductNo = "POINTS", ProductType = 1, ProductName = "设备点数", PurchasePoints = 100, AuthPoints = 90, IsEnabled = 1, CreateTime = DateTime.Now }).ExecuteCommand();
        app.Db.Insertable(new TP_DevAuthorization { DeviceId = number, ProductNo = "DURATION", ProductType = 2, ProductName = "时长授权", CreateTime = DateTime.Now }).ExecuteCommand();
        // Left pending until the page closes inside the UI call below.
        var open = Menu("点数授权");
        var page = await Opened<DevAuthPage>();
        await app.Ui(() =>
        {
            var grid = page.F<UIDataGridView>("uiDataGridView1");
            Assert.Equal("点数授权", page.Text);
            // Expects product number, name, 100 purchased, a zero in the fourth cell and 90
            // authorised points.
            Assert.Equal(new object[] { "POINTS", "设备点数", 100, 0, 90 }, grid.Rows.Cast<DataGridViewRow>().Single().Cells.Cast<DataGridViewCell>().Take(5).Select(c => c.Value));
            Assert.False(grid.Columns["AuthorizationValidityEndTime"].Visible);
            page.Close();
        });
        await open;
    }

    [Fact]
    public async Task PurchaseListsTheCatalogueChecksTheCountAndEndsUnpaidWithNothingApplied()
    {
        using var server = new AuthServer();
        Clear();
        // The confirm page is accepted and the pay page is left open for the test to inspect. Both
        // are reported as handled; any other dialog, such as the range warning, falls back to its
        // accept button.
        app.Dialog = f =>
        {
            if (f is ConfirmPurchasePage) f.F<UISymbolButton>("btnOK").PerformClick();
            return f is ConfirmPurchasePage || f is WXPayCodePage;
        };
        try
        {
            var open = Menu("购买");
            var page = await Opened<PurchasePage>();
            var list = page.F<UIComboDataGridView>("cbeMainList").DataGridView;
            await app.Ui(() =>
            {
                // Rows follow the server catalogue's order.
                Assert.Equal(new[] { "POINTS", "DURATION", "ESOP" }, list.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                // Calls the selection handler directly with the first row, as choosing it in the
                // drop-down would.
                page.Call("cbeMainList_ValueChanged", null, list.Rows[0]);
                // 200 lies outside the allowed 1 to 100, so the warning below is expected.
                page.F<UITextBox>("txtBuyNumber").Text = "200";
                page.F<UISymbolButton>("btnPurchase").PerformClick();
            });
            await app.Saw("购买数量范围为：1至100个");
            // the warning is seen before it is answered; until then the page ignores another click
            await app.Until(() => !page.F<bool>("isSubmitting"));
            // not awaited before the pay page is closed: when the server answers at once, the click only returns then
            var click = app.Ui(() =>
            {
                page.F<UITextBox>("txtBuyNumber").Text = "10";
                page.F<UISymbolButton>("btnPurchase").PerformClick();
            });
            var pay = await Opened<WXPayCodePage>();
            await app.Ui(() => { Assert.Equal(Agu, pay.F<UILabel>("uiLabel2").Text); pay.Close(); });
            await click;
            await app.Until(() => !page.F<bool>("isSubmitting"));
            // a one-time function has no count to check: it goes to the pay page too
            await app.Ui(() => page.Call("cbeMainList_ValueChanged", null, list.Rows[2]));
            // Waits until the third product's price is on the label before clicking, so the click
            // uses that product.
            await app.Until(() => page.F<UILabel>("uiLblActualPayPrice").Text.StartsWith("500"));
            click = app.Ui(() => page.F<UISymbolButton>("btnPurchase").PerformClick());
            pay = await Opened<WXPayCodePage>();
            await app.Ui(() => { Assert.Equal(Agu, pay.F<UILabel>("uiLabel2").Text); pay.Close(); });
            await click;
            // The page stays open with no pay status, because the pay pages were closed without
            // paying.
            await app.Ui(() => { Assert.True(page.Visible); Assert.Null(page.PayStatus); page.Close(); });
            await open;
        }
        finally { app.Dialog = null; }
        // An unpaid purchase leaves no pay record and no licence row.
        Assert.Empty(app.Db.Queryable<PayRecord>().ToListAsync().Result);
        Assert.Empty(app.Db.Queryable<TP_DevAuthorization>().ToListAsync().Result);
    }

    [Fact]
    public async Task UnpaidOrderIsContinuedAndClosedButStaysPending()
    {
        using var server = new AuthServer();
        Clear();
        // An unpaid order with a stored QR code, which 待支付订单 offers to continue or close.
        app.Db.Insertable(new PayRecord { Id = "order1", DeviceId = number, ProductNo = "POINTS", ProductType = 1, ProductName = "设备点数", PurchaseAllPoints = 10,
            ActualPayPrice = 100, OrderNo = "WX1", PayQRCode = "weixin://wxpay/WX1", CreateTime = DateTime.Now }).ExecuteCommand();
        // Read by the handler at each dialog, so reassigning it below switches the next round from
        // continuing to closing.
        string button = "btnContinuePay";
        // Picks the current button on the select page, closes the continue page, and confirms the
        // 询问 box by setting OK. It returns false for anything else, so App clicks that dialog's
        // accept button.
        app.Dialog = f =>
        {
            if (f is SelectPayPage) f.F<UIButton>(button).PerformClick();
            else if (f is WXPayCodeContinuePage) f.Close();
            else if (f.Text == "询问") f.DialogResult = DialogResult.OK;
            else return false;
            return true;
        };
        // Baseline, since earlier tests may already have shown the same text.
        int agus = Agus();
        try
        {
            // the page's own query, the query of 继续支付, then the stored QR code
            var open = Menu("待支付订单");
            await app.Until(() => Agus() == agus + 2 && !Application.OpenForms.OfType<SelectPayPage>().Any());
            await open;
            Assert.Contains("微信扫码支付", app.Shown);
            // Closing the order produces two more of the same error, for four in total.
            button = "btnCloseOrder";
            open = Menu("待支付订单");
            await app.Saw("确定要关闭该订单吗？");
            await app.Until(() => Agus() == agus + 4 && !Application.OpenForms.OfType<SelectPayPage>().Any());
            await open;
        }
        finally { app.Dialog = null; }
        // Neither round changes the stored row: its status is still 0.
        Assert.Equal(0, app.Db.Queryable<PayRecord>().FirstAsync().Result.PayStatus);
    }

    [Fact]
    public async Task UpdateIsDownloadedFromTheConfiguredAddress()
    {
        var dir = Environment.CurrentDirectory;
        // The download goes under the current directory, so temp is used and the folder is removed
        // afterwards.
        Environment.CurrentDirectory = Path.GetTempPath();
        try
        {
            using (new AuthServer())
            {
                await Menu("下载更新");
                await app.Saw(Path.Combine(Path.GetTempPath(), "ClientUpgrade", "update.msp"));
            }
            // The downloaded file must match the server's file byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/AuthServer/update.msp")),
                File.ReadAllBytes(Path.Combine(Path.GetTempPath(), "ClientUpgrade", "update.msp")));
        }
        finally
        {
            Environment.CurrentDirectory = dir;
            Directory.Delete(Path.Combine(Path.GetTempPath(), "ClientUpgrade"), true);
        }
    }

    [Fact]
    public async Task EmptyCatalogueAndUnreachableServer()
    {
        var empty = Path.GetTempFileName();
        // A catalogue with both lists empty, so the purchase page has no rows to select.
        File.WriteAllText(empty, "{\"productSettingList\":[],\"productDiscountSettingList\":[]}");
        using (new AuthServer(empty))
        {
            var open = Menu("购买");
            var page = await Opened<PurchasePage>();
            await app.Ui(() =>
            {
                Assert.Equal(0, page.F<UIComboDataGridView>("cbeMainList").DataGridView.Rows.Count);
                page.F<UISymbolButton>("btnPurchase").PerformClick();
            });
            // Clicking buy with nothing selected is refused with this message.
            await app.Saw("请选择产品");
            await app.Ui(() => page.Close());
            await open;
        }
        File.Delete(empty);
        // The server is gone here, so the download fails; only the prefix is matched because the
        // error detail follows it.
        await Menu("下载更新");
        await app.Until(() => app.Shown.Any(t => t.StartsWith("下载更新包失败：")));
    }
}
