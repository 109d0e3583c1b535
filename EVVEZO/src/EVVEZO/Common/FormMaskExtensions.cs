/*
 * Shows a translucent mask form over a window while a sync or async action runs, and optionally
 * starts the loading spinner window through ProcessFormHelper. All calls share one static mask and
 * a nesting counter. Nested or overlapping calls reuse the first mask, and only the last one to
 * finish hides the spinner and closes the mask. Also holds a save-file dialog helper and the two
 * form classes used here.
 */
using Commons.Utils;
using Sunny.UI;

namespace EVVEZO.Common;

public static class FormMaskExtensions
{
    #region UseWaitCursor多次调用异步问题

    /// <summary>
    /// Counts the mask calls still running. It goes up on entry and down in each finally block, and
    /// the mask is torn down only when it reaches zero.
    /// </summary>
    static int count = 0;
    static MaskForm _form = null;
    /// <summary>
    /// 仅显示遮罩，不显示加载标识
    /// </summary>
    /// <param name="form"></param>
    /// <param name="action"></param>
    /// <param name="rec">可以自定义遮罩显示位置</param>
    public static void ShowMaskOnly(this Form form, Action action,Rectangle? rec=default)
    {
        // The default passed for isShowProcess is false, so only the mask appears and no spinner
        // is started.
        form.ShowMask(action, default, rec,200,string.Empty);
    }

    /// <summary>
    /// 仅显示遮罩，不显示加载标识
    /// </summary>
    /// <param name="form"></param>
    /// <param name="action"></param>
    /// <param name="rec">可以自定义遮罩显示位置</param>
    public async static Task ShowMaskOnlyAsync(this Form form, Func<Task> action, Rectangle? rec = default)
    {
        await form.ShowMaskAsync(action, false, rec,200,string.Empty);
    }

    /// <summary>
    /// 遮罩异步方法
    /// </summary>
    /// <param name="form"></param>
    /// <param name="action"></param>
    /// <param name="rec">可以自定义遮罩显示位置</param>
    /// <param name="text">加载标识下方提示文本,为空时只显示加载指示器</param>
    /// <returns></returns>
    public async static Task ShowMaskAsync(this Form form, Func<Task> action
        ,bool isShowProcess=true,Rectangle? rec=default,int size=200 ,string text = "")
    {
        try
        {
            count++;
            // An inner call finds the mask already up and ignores its own rectangle, so the first
            // caller decides where the mask sits.
            if (_form == null)
            {
                Rectangle rectangle;
                if (rec !=null && rec.HasValue)
                {
                    rectangle = rec.Value;
                }
                else
                {
                    Point p = form.Location;
                    Size s = form.Size;
                    // A form still at (0,0) is treated as not yet placed, so the mask is centered
                    // on the primary screen. For a 1920x1080 screen and an 800x600 form, p becomes
                    // (560, 240).
                    if (p.X == 0 && p.Y == 0)
                    {
                        var main = Screen.PrimaryScreen;
                        if (main != null)
                        {
                            int x = main.Bounds.Width;
                            int y = main.Bounds.Height;
                            p.X = x / 2 - s.Width / 2;
                            p.Y = y / 2 - s.Height / 2;
                        }
                    }

                    rectangle = new Rectangle(p, s);
                }

                _form = new MaskForm(rectangle);
                _form.Show();
            }

            if (isShowProcess)
            {
                // The mask form is passed as the receiver. ShowProcessForm starts a spinner only
                // if none is running, otherwise it cancels a pending hide.
                ProcessFormHelper.ShowProcessForm(_form, size, text, true);
            }
            await action();
        }
        finally
        {
            count--;
            if (count <= 0)
            {
                // Hiding only sets a flag. The spinner window closes itself on its own thread the
                // next time its indicator ticks.
                ProcessFormHelper.HideProcessForm(form);
                if (_form != null)
                {
                    _form.Close();
                    _form = null;
                }

                // Adding this key makes GlobalClickListener swallow left-button presses and double
                // clicks while the key is cached. Clicks that arrive just after the mask closes
                // therefore do not reach the window. The value 500 is handed to MCache as given.
                MCache.AddCache(FxKey.GlobalClickListener,string.Empty, 500);
            }

        }
    }

    /// <summary>
    /// 遮罩方法
    /// </summary>
    /// <param name="form"></param>
    /// <param name="action"></param>
    /// <param name="rec">可以自定义遮罩显示位置</param>
    /// <param name="text">加载标识下方提示文本,为空时只显示加载指示器</param>
    /// <returns></returns>
    public static void ShowMask(
        this Form form, Action action
        , bool isShowProcess = true, Rectangle? rec = default,int size=200, string text = "")
    {
        // Works the same way as ShowMaskAsync, but runs the action synchronously on the calling
        // thread. The counter and shared mask follow the same rules.
        try
        {
            count++;
            if (_form == null)
            {
                Rectangle rectangle;
                if (rec != null && rec.HasValue)
                {
                    rectangle = rec.Value;
                }
                else
                {
                    Point p = form.Location;
                    Size s = form.Size;
                    if (p.X == 0 && p.Y == 0)
                    {
                        var main = Screen.PrimaryScreen;
                        if (main != null)
                        {
                            int x = main.Bounds.Width;
                            int y = main.Bounds.Height;
                            p.X = x / 2 - s.Width / 2;
                            p.Y = y / 2 - s.Height / 2;
                        }
                    }

                    rectangle = new Rectangle(p, s);
                }

                _form = new MaskForm(rectangle);
                _form.Show();
            }
            if (isShowProcess)
            {
                ProcessFormHelper.ShowProcessForm(_form, size, text, true);
            }

            action();
        }
        finally
        {
            count--;
            if (count <= 0)
            {
                ProcessFormHelper.HideProcessForm(form);
                if (_form != null)
                {
                    _form.Close();
                    _form = null;
                }
                MCache.AddCache(FxKey.GlobalClickListener, string.Empty, 500);
            }
        }
    }
    #endregion


    /// <summary>
    /// 文件另存为
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="filter"></param>
    /// <param name="defaultExt"></param>
    /// <returns></returns>
    public static bool SaveDialog(ref string filename, string filter = "", string defaultExt = "", string initialDirectory = "")
    {
        using SaveFileDialog dialog = new SaveFileDialog();
        // All three settings are inside the try block. If any of them throws, the filter falls
        // back to FxKey.EmptyChar, and settings after the failing one are skipped.
        dialog.Title = UIStyles.CurrentResources.Save;
        try
        {
            dialog.FileName = filename;
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                dialog.InitialDirectory = initialDirectory;
            }
            dialog.Filter = filter;
        }
        catch
        {
            dialog.Filter = FxKey.EmptyChar;
        }

        dialog.DefaultExt = defaultExt;
        // The ref filename is changed only when the user confirms. On cancel, the caller's value
        // stays as it was.
        var confirmed = dialog.ShowDialog() == DialogResult.OK;
        if (confirmed)
        {
            filename = dialog.FileName;
        }
        return confirmed;
    }

    /// <summary>
    /// A borderless, topmost black form at 10% opacity. It covers the given bounds exactly, so the
    /// area behind it shows dimmed.
    /// </summary>
    internal class MaskForm : Form
    {
        private System.ComponentModel.IContainer components;

        public MaskForm(Rectangle rec)
        {
            this.SuspendLayout();
            // 
            // WaitCursorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.Bounds = rec;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WaitCursorForm";
            this.Opacity = 0.1D;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "WaitCursorForm";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private void WaitCursorForm_Click(object? sender, MouseEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The spinner window, run by its own message loop on the thread that ProcessFormService
    /// starts. It reads ProcessFormHelper's static fields, which other threads write.
    /// </summary>
    internal class ProcessForm : UIForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 代码

        private UIProgressIndicator uiprogress;
        private UILabel uiLabel;
        private System.Windows.Forms.Timer timer;

        public ProcessForm(int size)
        {
            InitializeComponent(size);
            timer.Start();
            uiprogress.Active = true;
        }

        /// <summary>
        /// 隐藏加载窗口
        /// </summary>
        private void UIWaitForm_Tick(object? sender, EventArgs e)
        {
            // This handler is attached to the progress indicator's Tick, so each tick polls for a
            // hide request. Clearing the flag before closing means the next ShowProcessForm starts
            // clean. Closing the form ends Application.Run on that thread.
            if (ProcessFormHelper.IsHideRequested)
            {
                ProcessFormHelper.IsHideRequested = false;
                uiprogress.Active = false;
                this.Close();
            }
            else
            {
                // The label is added to the form only when the text was non-empty at creation.
                // Text set later on a form created without text is stored on the label but never
                // shown.
                if (uiLabel.Text != ProcessFormHelper.ProcessFormText)
                {
                    uiLabel.Text = ProcessFormHelper.ProcessFormText;
                }
            }
        }

        /// <summary>
        /// With text, the indicator takes the top 80% and the label the bottom 20%, and the label
        /// is at least 200 wide. For size 300 this gives a 290x240 indicator and a 300x60 label at
        /// y 240 in a 12-point font. Without text, the indicator is a (size-10) square.
        /// </summary>
        private void InitializeComponent(int size)
        {
            this.components = new System.ComponentModel.Container();
            this.uiprogress = new UIProgressIndicator();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.uiLabel = new UILabel();
            this.SuspendLayout();
            // 
            // uiprogress
            // 
            this.uiprogress.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
            this.uiprogress.Font = new System.Drawing.Font("Courier New", 12F);
            this.uiprogress.Location = new System.Drawing.Point(5, 5);
            this.uiprogress.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiprogress.Name = "uiprogress";
            this.uiprogress.TabIndex = 0;
            this.uiprogress.Text = "uiprogress";
            this.uiprogress.Tick += UIWaitForm_Tick;
            var max = size < 200 ? 200 : size;
            if (!string.IsNullOrEmpty(ProcessFormHelper.ProcessFormText))
            {
                #region
                this.uiprogress.Size = new System.Drawing.Size(size - 10, Convert.ToInt32(size * 0.8));//进度环大小
                this.uiLabel.Font = new System.Drawing.Font("宋体", max * 0.04f);
                this.uiLabel.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
                this.uiLabel.Location = new System.Drawing.Point(0, Convert.ToInt32(size * 0.8));//label位置
                this.uiLabel.Name = "uiLabel";
                this.uiLabel.Size = new System.Drawing.Size(max, Convert.ToInt32(size * 0.2));//label 显示大小
                this.uiLabel.TabIndex = 1;
                this.uiLabel.Text = ProcessFormHelper.ProcessFormText;
                this.uiLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.Controls.Add(this.uiLabel);
                this.ClientSize = new System.Drawing.Size(size, size);
                #endregion
            }
            else
            {
                this.uiprogress.Size = new System.Drawing.Size(size - 10, size - 10);
                this.ClientSize = new System.Drawing.Size(size, size);
            }
            this.AllowShowTitle = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.uiprogress);
            this.Name = "WaitForm";
            this.Padding = new System.Windows.Forms.Padding(2, 0, 2, 2);
            this.ShowTitle = false;
            this.Text = "WaitForm";
            this.ZoomScaleRect = new System.Drawing.Rectangle(15, 15, 800, 450);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
