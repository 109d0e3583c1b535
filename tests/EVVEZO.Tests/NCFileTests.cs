/*
 * One long test of the NC file page. It creates fresh local and QR folders beside the tests,
 * points the stored NCSetting at them and adds an FTP device. It opens the page from the card's
 * Read menu, then checks local browsing, preview, saving, editing and QR output, and finally the
 * machine-side refusals.
 */
using BriveVel.Entities;
using Sunny.UI;
using TelraRen.Pages.DeviceList;

[Collection("app")]
public class NCFileTests
{
    private readonly App app;
    public NCFileTests(App app) => this.app = app;

    [Fact]
    public async Task NCFilePageBrowsesOpensSavesAndMakesQRThenStopsAtTheMachine()
    {
        // Folder paths end in a slash and the file path is built by concatenation, so it equals
        // the tree node's Tag exactly.
        string dir = Path.Combine(AppContext.BaseDirectory, "nc") + "/", qr = Path.Combine(AppContext.BaseDirectory, "qr") + "/", file = dir + "O1234.nc";
        // Deleting and recreating both folders leaves only this test's files.
        foreach (var d0 in new[] { dir, qr }) { if (Directory.Exists(d0)) Directory.Delete(d0, true); Directory.CreateDirectory(d0); }
        File.WriteAllText(file, "G00 X0\nM30");
        var setting = app.Db.Queryable<NCSetting>().FirstAsync().Result;
        // The .nc suffix makes the file listed; COVER lets the save overwrite it.
        setting.NCLocalPath = dir; setting.NCQRLocalPath = qr; setting.NCFileSuffix = ".nc"; setting.NCFileNameDupli = "COVER";
        app.Db.Updateable(setting).ExecuteCommand();
        // a protocol without a keyed handler gets HandlerUtil's default, the FANUC handler (its library is the stand-in)
        var d = DeviceListTests.Device(app, "程序", nc: true, protocol: "FTP");
        // The controller type is changed after the insert, so the row is updated.
        d.ControllerType = "0i3"; app.Db.Updateable(d).ExecuteCommand();
        var page = await DeviceListTests.Reload(app);
        await app.Until(() => DeviceListTests.Card(page, d.Id) != null);
        var open = DeviceListTests.Menu(app, page, d.Id, "Read");
        NCFilePage nc = null;
        // Depth-first search of the tree by Tag; returns null when no node matches.
        TreeNode Find(TreeNodeCollection nodes, string tag) => nodes.Cast<TreeNode>().Select(n => (string)n.Tag == tag ? n : Find(n.Nodes, tag)).FirstOrDefault(n => n != null);
        await app.Until(() => (nc = Application.OpenForms.OfType<NCFilePage>().FirstOrDefault()) != null
            && Find(nc.F<TreeView>("tv_LocalFileList").Nodes, file) != null && nc.F<UILabel>("lb_NCDisConnect").Text.StartsWith("LoadString718"));
        // the machine side stops at FocasHandler's hidden connection timeout g.ce.aih(), which is no number
        await app.Ui(() => Assert.Equal("LoadString718Input string was not in a correct format.", nc.F<UILabel>("lb_NCDisConnect").Text));
        await app.Ui(() =>
        {
            var tree = nc.F<TreeView>("tv_LocalFileList");
            // Selecting the node fills the path label and the preview image.
            tree.SelectedNode = Find(tree.Nodes, file);
            Assert.Equal(file, nc.F<UILabel>("lb_LPath").Text);
            Assert.NotNull(nc.F<PictureBox>("pic_NCPrintInfo").Image);
            // Saves the preview into the QR folder, checked further down.
            nc.F<UIButton>("btn_SavePrintResult").PerformClick();
            nc.F<UIButton>("btn_LoadLocalFile").PerformClick();
            Assert.Equal("G00 X0\nM30", nc.F<UIRichTextBox>("rtb_NCEdit").Text);
            nc.F<UIRichTextBox>("rtb_NCEdit").Text = "G01 X5\nM30";
            // Writes the edited text back to the local file; the check below trims surrounding
            // whitespace.
            nc.F<UIButton>("btn_UploadNC").PerformClick();
        });
        Assert.Equal("G01 X5\nM30", File.ReadAllText(file).Trim());
        Assert.NotEmpty(Directory.GetFiles(qr));
        // Sending to the machine is refused because its file list never loaded.
        await app.Ui(() => nc.F<UIButton>("btn_UploadMemoryNC").PerformClick());
        await app.Saw("NC文件列表未成功加载！");
        // The node still points at the deleted file, so the local upload fails with this message.
        File.Delete(file);
        await app.Ui(() =>
        {
            var tree = nc.F<TreeView>("tv_LocalFileList");
            tree.SelectedNode = Find(tree.Nodes, file);
            nc.F<UIButton>("btn_UploadLocalNC").PerformClick();
        });
        await app.Saw("LoadString929");
        await app.Ui(() => nc.Close());
        await open;
    }
}
