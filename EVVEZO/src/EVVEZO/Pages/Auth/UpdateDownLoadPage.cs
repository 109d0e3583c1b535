/*
 * Downloads a client update package as soon as the form loads, showing progress on a bar, then
 * closes the form. OnLoad makes sure a ClientUpgrade folder exists under the working directory and
 * sets FilePath inside it. It then awaits DownloadFileAsync with the UpdateDownLoadUrl app
 * setting, or a built-in address when that setting is absent. The download streams the response
 * body to FilePath in 8 KB chunks and advances the bar by the bytes written. The result is left in
 * IsOK, with ErrorMsg set on failure.
 */
using NLog;
using Sunny.UI;
using System.Net.Http;
using BriveVel.Commons;

namespace EVVEZO.Pages.Auth
{
    public partial class UpdateDownLoadPage : UIEditForm
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Each download asks this factory for its own client.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// 下载文件本地保存路径
        /// </summary>
        public string FilePath;
        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrorMsg;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UpdateDownLoadPage(IHttpClientFactory httpClientFactory)
        {
            InitializeComponent();
            this._httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// DownloadFileAsync catches its own exceptions, so the form closes after the download
        /// finishes whether it succeeded or failed.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string clientUpgradePath = Path.Combine(Environment.CurrentDirectory, "ClientUpgrade");
            if (!Directory.Exists(clientUpgradePath))
            {
                Directory.CreateDirectory(clientUpgradePath);
            }

            //软件更新包下载保存位置
            FilePath = Path.Combine(clientUpgradePath, "update.msp");

            //调用方法下载文件（地址取 App.config 的 UpdateDownLoadUrl）
            await DownloadFileAsync(System.Configuration.ConfigurationManager.AppSettings["UpdateDownLoadUrl"] ?? "https://download.example/client/update.msp");

            // This keeps the finished bar on screen for half a second before closing and blocks
            // the UI thread meanwhile.
            Thread.Sleep(500);
            this.Close();
        }

        /// <summary>
        /// 下载文件方法，根据url和指定存储路径下载文件
        /// </summary>
        /// <param name="url">原始地址</param>
        public async Task DownloadFileAsync(string url)
        {
            // Failures in deleting, requesting or writing all land in the catch, so this method
            // does not throw back to OnLoad.
            try
            {
                //如果文件存在则删除
                if (File.Exists(FilePath))
                {
                    // The old package is removed before the request, so a failure before writing
                    // starts leaves no file at FilePath.
                    File.Delete(FilePath);
                }

                // With ResponseHeadersRead the call returns once the headers arrive, so the body
                // can be streamed rather than buffered whole. EnsureSuccessStatusCode throws on a
                // non-success status, which sends control to the catch.
                using (var httpClient = _httpClientFactory.CreateClient())
                using (var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    // 检查是否成功获取文件
                    response.EnsureSuccessStatusCode();

                    // The bar's Maximum comes from Content-Length; without that header it becomes
                    // int.MaxValue and the bar barely moves.
                    using (var contentStream = await response.Content.ReadAsStreamAsync())
                    {
                        // 设置文件大小
                        uiProcessBar1.Maximum = response.Content.Headers.ContentLength.HasValue ? (int)response.Content.Headers.ContentLength.Value : int.MaxValue;

                        using (var fileStream = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            int totalBytesRead = 0;
                            byte[] buffer = new byte[8192];
                            int bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length);

                            // The loop ends when a read returns 0 at the end of the stream. Each
                            // pass writes the chunk and then sets the bar to the running total, so
                            // after three full chunks Value is 24576.
                            while (bytesRead > 0)
                            {
                                totalBytesRead += bytesRead;
                                // DoEvents lets the form repaint the bar between chunks.
                                Application.DoEvents();
                                await fileStream.WriteAsync(buffer, 0, bytesRead);
                                //设置进度条进度
                                uiProcessBar1.Value = totalBytesRead;
                                bytesRead = contentStream.Read(buffer, 0, buffer.Length);
                                Application.DoEvents();
                            }
                        }
                    }
                }

                // IsOK becomes true only after the whole body is written and the file is closed.
                IsOK = true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "更新：【UpdateDownLoadPage-DownloadFileAsync】");
                // The message is a fixed prefix followed by the exception text.
                ErrorMsg = "下载更新包失败：" + ex.Message;
                IsOK = false;
            }
        }
    }
}
