/*
 * Main desktop window that switches between the device list, dashboard, QR code and settings pages
 * from a left button column; the authorization button opens a popup menu instead of a page. Only
 * one page is visible at a time, and CurrentPage tracks it. Each page is added to the form lazily
 * on its first display, and only pages added that way are finalized when the form closes, before
 * the acquisition timer is disposed and the remote transfer process is killed.
 */
using Commons.Utils;
using EVVEZO.Common;
using EVVEZO.Pages.Auth;
using Sunny.UI;
using TelraRen.DeviceList;
using TelraRen.NoticeBoard;
using TelraRen.QRManage;
using TelraRen.Setting;

namespace EVVEZO
{
    /// <summary>
    /// 主窗口：左侧一列按钮切换页面，最后的“授权”按钮打开授权菜单。页面第一次显示时自己调用 Init()，再次显示时由这里调用；关闭时调用各页 Final()，停止采集定时器和远程转发程序
    /// </summary>
    public class MainForm : UIForm
    {
        /// <summary>
        /// Width 170 fits a 150-pixel button plus 10 pixels of padding on each side.
        /// </summary>
        private readonly FlowLayoutPanel menu = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 170, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
        private readonly Panel body = new Panel { Dock = DockStyle.Fill };
        private readonly List<UIPage> pages = new List<UIPage>();

        public UIPage CurrentPage { get; private set; }

        private readonly AuthMenu authMenu;

        public MainForm(DLPage dLPage, NBPage nBPage, QRMPage qRMPage, SPage sPage, AuthMenu authMenu)
        {
            Text = "DNC";
            ClientSize = new Size(1460, 810);
            // The Fill body is added before the Left menu, so WinForms docks the menu first and
            // the body takes the remaining space.
            Controls.Add(body);
            Controls.Add(menu);
            AddPage(dLPage, "设备列表");
            AddPage(nBPage, "看板");
            AddPage(qRMPage, "二维码管理");
            AddPage(sPage, "设置");
            this.authMenu = authMenu;
            // Pops the menu at the button's right edge, level with its top.
            AddButton("授权", (s, e) => authMenu.Show((Control)s, ((Control)s).Width, 0));
            // Shows the device list first, which also adds it to the body.
            ShowPage(dLPage);
        }

        public UISymbolButton AddButton(string text, EventHandler click)
        {
            var button = new UISymbolButton { Text = text, Size = new Size(150, 45), Margin = new Padding(0, 0, 0, 10), Font = new Font("微软雅黑", 12F) };
            button.Click += click;
            menu.Controls.Add(button);
            return button;
        }

        private void AddPage(UIPage page, string text)
        {
            pages.Add(page);
            // The button takes the page's Symbol, so it shows the page's icon.
            AddButton(text, (s, e) => ShowPage(page)).Symbol = page.Symbol;
        }

        public void ShowPage(UIPage page)
        {
            // Clicking the current page's button again does nothing, so Init is not re-run.
            if (page == CurrentPage) return;
            CurrentPage?.Hide();
            CurrentPage = page;
            // No parent means the page has never been shown; adding it to the body displays it
            // without calling Init here.
            if (page.Parent == null)
            {
                page.Dock = DockStyle.Fill;
                body.Controls.Add(page);
                page.Show();
            }
            else
            {
                page.Show();
                page.Init();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Pages never shown have no parent and are skipped, so Final runs only on pages that
            // were added.
            foreach (var page in pages.Where(p => p.Parent != null))
                page.Final();
            // Stops the shared acquisition timer before the form is torn down.
            AcquisitionDataUtil.TimerCommon.Dispose();
            // Kills the remote transfer program by its name without the .exe extension.
            CommonUtil.KillExeProcess(GlobalVars.RemoteTransExeName);
            base.OnFormClosed(e);
        }
    }
}
