/*
 * Hosts the web app in memory through WebApplicationFactory and drives its pages and JSON
 * endpoints over HttpClient. The WebApp fixture removes the old database file, writes a local NC
 * folder, and seeds settings and three machines through the app's own services. One fixture
 * instance serves every test in WebAppTests. The tests cover the start page flags, machine
 * selection, paging and search of local NC files, previews and drawing streams, upload and
 * download calls that fail at handler lookup, and the HTML and JSON error pages.
 */
using System.Net;
using System.Text.Json;
using BriveVel.Entities;
using EVVEZO_Interface.Device;
using EVVEZO_Interface.NC;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using MiteRa.Sugar;
using SqlSugar;
using Xunit;

namespace Program.Tests.Web
{
    /// <summary>
    /// The web app with its own container, on the DNC.db beside the test binaries (where MyApplicationModule puts it),
    /// which the fixture lays anew: three machines (NC on; NC off; NC on but deleted) and a local NC folder.
    /// </summary>
    public class WebApp : WebApplicationFactory<DraraLin.Controllers.HomeController>
    {
        /// <summary>
        /// Ends with the separator, so file names are appended by plain concatenation, and the
        /// tests build expected paths the same way.
        /// </summary>
        public readonly string NcDir = Directory.CreateTempSubdirectory("nc").FullName + Path.DirectorySeparatorChar;
        /// <summary>
        /// Ids of M1, M2 and M3, filled in by Seed.
        /// </summary>
        public int On, Off, Deleted;

        public WebApp()
        {
            // This runs before Seed first touches Services, which builds the host, so the app does
            // not open a database left by an earlier run.
            File.Delete(Path.Combine(AppContext.BaseDirectory, DatabaseInitializer.DbFileName));
            Directory.CreateDirectory(NcDir + "sub");
            // O0001.NC and sub/O0002.NC match "*.nc", and O0001.pdf is the drawing for O0001.
            // A.txt matches no pattern, and 图纸.png is a drawing with no program of that name.
            File.WriteAllText(NcDir + "O0001.NC", "%\nO0001\nM30\n%");
            File.WriteAllText(NcDir + "O0001.pdf", "pdf");
            File.WriteAllText(NcDir + "A.txt", "not NC");
            File.WriteAllText(NcDir + "sub/O0002.NC", "O0002");
            File.WriteAllText(NcDir + "图纸.png", "png");
            // The constructor cannot await, so it blocks until seeding is done.
            Seed().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Each call opens a new scope, which lets scoped services resolve outside a request.
        /// </summary>
        public T Service<T>() => Services.CreateScope().ServiceProvider.GetRequiredService<T>();

        private async Task Seed()
        {
            var ncSetting = Service<INCSettingService>();
            var setting = await ncSetting.GetFirstAsync();
            (setting.NCLocalPath, setting.NCFileSuffix, setting.NCDrawingFileSuffix, setting.IsOpenESOP) = (NcDir, "*.nc", "*.pdf;*.png", true);
            await ncSetting.SaveAsync(setting, 0, "");
            var devices = Service<IDeviceService>();
            foreach (var (name, nc) in new[] { ("M1", true), ("M2", false), ("M3", true) })
                await devices.Insert(new DeviceInfo { DeviceName = name, MachineNumber = "A-" + name, ControllerBrand = "1", ControllerType = "0i4", TransProtocal = "FOCAS", IP = "127.0.0.1", Port = "8193", IsOpenNC = nc, CreateTime = DateTime.Now }, 0, "");
            var ids = (await devices.GetDeviceInfoListAsync()).ToDictionary(d => d.DeviceName, d => d.Id);
            (On, Off, Deleted) = (ids["M1"], ids["M2"], ids["M3"]);
            // M3 is deleted after its id is read, which leaves a deleted machine that still has NC
            // on.
            await devices.Delete(Deleted, 0, "");
        }
    }

    /// <summary>
    /// One WebApp fixture serves the whole class, and each test instance gets its own client. Tests
    /// that change shared rows put them back.
    /// </summary>
    public class WebAppTests : IClassFixture<WebApp>
    {
        private readonly WebApp app;
        private readonly HttpClient client;

        public WebAppTests(WebApp app)
        {
            this.app = app;
            client = app.CreateClient();
        }

        /// <summary>
        /// Escapes the path twice, so "/" becomes "%2F" and then "%252F". ShowNCPage and
        /// ShowFileStream are called this way, while DrawingShow takes a single escape.
        /// </summary>
        private static string Twice(string path) => Uri.EscapeDataString(Uri.EscapeDataString(path));

        private async Task<JsonElement> Json(string url, params (string, string)[] form)
        {
            // Posts the pairs as form fields and parses the body as JSON, whatever the status
            // code.
            var response = await client.PostAsync(url, new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }

        [Fact]
        public async Task Start_page_offers_upload_download_and_drawings_by_its_two_flags()
        {
            string page = await client.GetStringAsync("/");
            Assert.Contains("/DNC/DeviceSelect?type=Upload", page);
            Assert.Contains("/DNC/DrawingShow", page);
            foreach (var script in new[] { "/lib/jquery/dist/jquery.min.js", "/lib/bootstrap/dist/js/bootstrap.bundle.min.js", "/js/site.js" })
            {
                Assert.Contains(script, page);
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(script)).StatusCode);
            }

            var devices = app.Service<IDeviceService>();
            var ncSetting = app.Service<INCSettingService>();
            var device = await devices.GetDeviceInfoByIdAsync(app.On);
            var setting = await ncSetting.GetFirstAsync();
            async Task Save()
            {
                // Only the IsOpenNC column is written for the device, so its other columns keep
                // their seeded values.
                await app.Service<SqlSugarClient>().Updateable(device).UpdateColumns(new[] { "IsOpenNC" }).ExecuteCommandAsync();
                await ncSetting.SaveAsync(setting, 0, "");
            }
            (device.IsOpenNC, setting.IsOpenESOP) = (false, false);
            // With M1's NC flag and ESOP both off, no NC machine remains, so the page shows its
            // notice and neither link.
            await Save();
            try
            {
                page = await client.GetStringAsync("/");
                Assert.Contains("没有开启NC传输的设备!", page);
                Assert.DoesNotContain("DeviceSelect", page);
                Assert.DoesNotContain("DrawingShow", page);
            }
            finally
            {
                (device.IsOpenNC, setting.IsOpenESOP) = (true, true);
                // Restores M1 and ESOP even after a failed assertion, because the other tests
                // share this database.
                await Save();
            }
        }

        [Fact]
        public async Task Device_select_lists_only_NC_enabled_undeleted_machines()
        {
            string page = await client.GetStringAsync("/DNC/DeviceSelect?type=Upload");
            // M2 has NC off and M3 is deleted, so only M1's id appears as an option.
            Assert.Contains($"value=\"{app.On}\"", page);
            Assert.DoesNotContain($"value=\"{app.Off}\"", page);
            Assert.DoesNotContain($"value=\"{app.Deleted}\"", page);
            Assert.Contains("1-A-M1-M1", page);
        }

        [Fact]
        public async Task Local_NC_files_page_through_the_folder_and_search_by_name()
        {
            var names = new List<string>();
            string query = "searchtxt=&pageSize=1";
            // With pageSize=1 each page holds one file, and the last path and name go back as the
            // cursor until hasMore is false.
            for (JsonElement page; ; query = $"searchtxt=&pageSize=1&lastFilePath={Uri.EscapeDataString(page.GetProperty("lastFilePath").GetString())}&lastFileName={Uri.EscapeDataString(page.GetProperty("lastFileName").GetString())}")
            {
                page = JsonDocument.Parse(await client.GetStringAsync("/DNC/GetLocalNCFileList?" + query)).RootElement;
                names.AddRange(page.GetProperty("dataList").EnumerateArray().Select(f => f.GetProperty("fileFullPath").GetString() + f.GetProperty("fileName").GetString()));
                if (!page.GetProperty("hasMore").GetBoolean()) break;
            }
            // Only the two "*.nc" files appear, the root one before the one in sub. fileFullPath
            // is the folder with its trailing separator.
            Assert.Equal(new[] { app.NcDir + "O0001.NC", app.NcDir + "sub/O0002.NC" }, names);

            var first = JsonDocument.Parse(await client.GetStringAsync("/DNC/GetLocalNCFileList?searchtxt=O0001")).RootElement.GetProperty("dataList")[0];
            // O0001.pdf attaches to O0001.NC through their shared base name, while 图纸.png attaches
            // to no program.
            var drawing = Assert.Single(first.GetProperty("drawingFileList").EnumerateArray());
            Assert.Equal((app.NcDir + "O0001.pdf", "pdf"), (drawing.GetProperty("fileFullPath").GetString(), drawing.GetProperty("fileType").GetString()));
            var found = JsonDocument.Parse(await client.GetStringAsync("/DNC/GetLocalNCFileList?searchtxt=O0002")).RootElement;
            Assert.Equal("O0002.NC", Assert.Single(found.GetProperty("dataList").EnumerateArray()).GetProperty("fileName").GetString());
        }

        [Fact]
        public async Task Preview_of_a_local_NC_file_is_a_modal_fragment_with_its_text()
        {
            string html = await client.GetStringAsync("/DNC/ShowNCPage?filePath=" + Twice(app.NcDir + "O0001.NC"));
            Assert.Contains("id=\"ncModal\"", html);
            Assert.Contains(app.NcDir + "O0001.NC", html);
            // The line break is HTML-encoded as &#xA; in the rendered text, and the missing
            // "<html" shows the fragment comes without a layout.
            Assert.Contains("O0001&#xA;M30", html);
            Assert.DoesNotContain("<html", html);

            string outside = Path.GetTempFileName();
            File.WriteAllText(outside, "O0003");
            // A file outside NcDir gets a 500 instead of its content.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync("/DNC/ShowNCPage?filePath=" + Twice(outside))).StatusCode);
        }

        [Fact]
        public async Task Drawing_stream_sends_the_file_inline_under_an_encoded_name()
        {
            // DrawingShow renders a page that points at ShowFileStream for the file.
            Assert.Contains("ShowFileStream", await client.GetStringAsync("/DNC/DrawingShow?filePath=" + Uri.EscapeDataString(app.NcDir + "图纸.png")));
            var response = await client.GetAsync("/DNC/ShowFileStream?filePath=" + Twice(app.NcDir + "图纸.png"));
            Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
            // filename* carries the UTF-8 bytes of 图纸 percent-encoded, in the RFC 5987 form; the
            // values are joined in case the header comes split.
            Assert.Equal("inline; filename*=UTF-8''%E5%9B%BE%E7%BA%B8.png", string.Join("", response.Content.Headers.GetValues("Content-Disposition")));
            Assert.Equal("png", await response.Content.ReadAsStringAsync());
            // A path outside NcDir again gives a 500.
            Assert.Equal(HttpStatusCode.InternalServerError, (await client.GetAsync("/DNC/ShowFileStream?filePath=" + Twice(Path.GetTempFileName()))).StatusCode);
        }

        // Every machine job stops in HandlerUtil: the handler keys are hidden strings (g.ce.aao() for FOCAS), no handler is registered under them.
        [Fact]
        public async Task Upload_page_lists_the_NC_machines_and_an_upload_stops_at_the_hidden_handler_key()
        {
            // Both ids are passed, split by '|', and M2 is left out because its NC flag is off.
            string page = await client.GetStringAsync($"/DNC/UpLoadPage?devIds={app.On}|{app.Off}");
            Assert.Contains("A-M1-M1", page);
            Assert.DoesNotContain("A-M2-M2", page);
            Assert.Contains("id=\"pathTree\"", page);

            // These form fields describe the device directly rather than by a lookup of its row.
            var device = new[] { ("Id", app.On.ToString()), ("IP", "127.0.0.1"), ("Port", "8193"), ("TransProtocal", "FOCAS"), ("ControllerBrand", "1"), ("ControllerType", "0i4") };
            var tree = await Json("/DNC/GetNCPathList", device);
            Assert.Contains("读取文件目录失败!The requested service 'aao", tree.GetProperty("message").GetString());
            var result = await Json("/DNC/UpLoadFiles", ("devIdList", app.On.ToString()), ("filePathList", app.NcDir + "O0001.NC"), ("isOverWrite", "true"), ("upLoadPath", "//CNC_MEM/USER/"), ("controllerBrandForUpLoadPath", "1"));
            // There is one result per device id, and its data holds the device label.
            var failed = Assert.Single(result.GetProperty("data").EnumerateArray());
            Assert.Equal((false, "A-M1-M1"), (failed.GetProperty("isSuccess").GetBoolean(), failed.GetProperty("data").GetString()));
            Assert.StartsWith("上传出错:The requested service 'aao", failed.GetProperty("message").GetString());
            // A source file outside NcDir is refused with the not-under-the-local-NC-path message
            // instead of the handler error.
            result = await Json("/DNC/UpLoadFiles", ("devIdList", app.On.ToString()), ("filePathList", Path.GetTempFileName()), ("isOverWrite", "true"), ("upLoadPath", ""), ("controllerBrandForUpLoadPath", ""));
            Assert.Contains("不在本机NC程序路径下", result.GetProperty("message").GetString());
        }

        [Fact]
        public async Task Download_page_its_tree_and_a_download_stop_at_the_hidden_handler_key()
        {
            Assert.Contains("id=\"fileTree\"", await client.GetStringAsync($"/DNC/DownLoadPage?devId={app.On}"));
            var device = new[] { ("Id", app.On.ToString()), ("IP", "127.0.0.1"), ("Port", "8193"), ("TransProtocal", "FOCAS"), ("ControllerBrand", "1"), ("ControllerType", "0i4") };
            Assert.Contains("读取文件目录失败!The requested service 'aao", (await Json("/DNC/GetNCFileList", device)).GetProperty("message").GetString());
            // Downloading from the machine fails at the same container lookup and reports it after
            // the download-failure prefix.
            var result = await Json("/DNC/DownLoadFiles", ("devId", app.On.ToString()), ("filePathList", "//CNC_MEM/USER/O0001"), ("isOverWrite", "false"));
            Assert.StartsWith("文件下载失败:The requested service 'aao", result.GetProperty("message").GetString());
        }

        [Fact]
        public async Task An_exception_and_a_missing_page_are_rendered_by_the_error_pages()
        {
            // The missing O9999.NC raises an exception, and the HTML error page shows the request
            // path and the exception text with the file name.
            var response = await client.GetAsync("/DNC/ShowNCPage?filePath=" + Twice(app.NcDir + "O9999.NC"));
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            string page = await response.Content.ReadAsStringAsync();
            Assert.Contains("处理请求时出错: /DNC/ShowNCPage", page);
            Assert.Contains("O9999.NC", page);

            // A route that matches nothing gets a 404, rendered by the status code page.
            response = await client.GetAsync("/DNC/Nothing");
            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            Assert.Contains("状态码 404", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task An_AJAX_error_is_answered_as_JSON()
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "/DNC/ShowNCPage?filePath=" + Twice(app.NcDir + "O9999.NC"));
            // With the XMLHttpRequest header, the same failure comes back as JSON with success set
            // to false.
            request.Headers.Add("X-Requested-With", "XMLHttpRequest");
            var response = await client.SendAsync(request);
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
            Assert.False(json.GetProperty("success").GetBoolean());
            Assert.Contains("O9999.NC", json.GetProperty("message").GetString());
        }
    }
}
