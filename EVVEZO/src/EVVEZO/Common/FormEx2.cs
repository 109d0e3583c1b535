using AppSetup;
using Commons.Utils;
using Sunny.UI;
using EVVEZO.Common;

#region 自定义进度条

namespace EVVEZO.Common
{
    /// <summary>
    /// While the cache key is present, left-button down and double-click messages are consumed
    /// application-wide.
    /// </summary>
    public class GlobalClickListener : IMessageFilter
    {
        public const int WM_LBUTTONDOWN = 0x0201;//鼠标左键按下的消息
        public const int WM_LBUTTONDBLCLK = 0x0203;//鼠标双击的消息

        public bool PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK)
            {
                if (MCache.IsContainKey(FxKey.GlobalClickListener))
                {
                    return true; // 返回true表示已处理该消息
                }
            }
            return false; // 返回false表示未处理该消息
        }

    }
    public static class ProcessFormHelper
    {
        private static ProcessFormService formService = new ProcessFormService();

        internal static bool IsHideRequested;
        internal static string ProcessFormText;
        /// <summary>
        /// 显示加载窗口
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="size">大小</param>
        /// <param name="text">标识</param>
        /// <param name="showrect">是否显示遮罩，颜色</param>
        public static void ShowProcessForm(this Form owner, int size = 200, string text = "",bool showrect=true)
        {
            // Only one loading form runs at a time. A call made while one is running only
            // withdraws a hide request it has not yet acted on, so that form stays for this call.
            IsHideRequested = false;
            if (!formService.IsRun)
            {
                ProcessFormText = text;
                formService.ShowCover(size,showrect);
            }
        }

        public static void HideProcessForm(this Form owner)
        {
            // Only raises a flag. The loading form closes itself on its own thread during its next
            // tick.
            IsHideRequested = true;
        }

        /// <summary>
        /// 设置进度提示文字
        /// </summary>
        /// <param name="text"></param>
        public static void SetMaskFormText(this System.Windows.Forms.Form owner, string text)
        {
            ProcessFormText = text;
        }
    }
}

namespace AppSetup
{
    internal class ProcessFormService : UIFormService
    {
        private FormMaskExtensions.ProcessForm processForm;
        public void ShowCover(int size = 200,bool showrect= true)
        {
            // Under Mono the X11 driver shares one display connection between UI threads: this second
            // message loop takes X events the first one waits for (it hangs in XIfEvent when a TreeView
            // scrolls), so there is no spinner there; the mask still shows.
            if (Type.GetType("Mono.Runtime") != null)
                return;
            // The loading form runs on a separate thread with its own message loop, so it keeps
            // spinning while the UI thread is busy with the masked action.
            base.thread = new Thread(() =>
            {
                processForm = new FormMaskExtensions.ProcessForm(size);
                processForm.ShowRect = showrect;
                processForm.Size = new Size(size, size);
                processForm.ShowInTaskbar = false;
                processForm.TopMost = true;
                processForm.Render();
                global::System.Windows.Forms.Application.Run(processForm);
            });
            base.thread.Start();
        }

        public ProcessFormService()
        {
        }
    }
}

#endregion
