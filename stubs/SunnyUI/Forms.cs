// Stand-in for the SunnyUI control library (not obtainable here), written from the calls in EVVEZO:
// forms, pages, the edit dialog base and the form service, on plain Windows Forms.
namespace Sunny.UI
{
    /// <summary>A window with the native caption; ShowTitle=false makes it borderless, ShowDragStretch sizable.</summary>
    public class UIForm : Form
    {
        private bool showTitle = true, dragStretch;

        public UIForm()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.White;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ApplyBorder();
        }

        public bool ShowTitle { get => showTitle; set { showTitle = value; ApplyBorder(); } }
        public bool AllowShowTitle { get; set; } = true;
        /// <summary>Draws a one-pixel frame round the client area.</summary>
        public bool ShowRect { get; set; } = true;
        public Rectangle ZoomScaleRect { get; set; }
        /// <summary>Lets the window be resized by its edges; ResizeEnd is raised when a resize ends.</summary>
        public bool ShowDragStretch { get => dragStretch; set { dragStretch = value; ApplyBorder(); } }

        private void ApplyBorder() =>
            FormBorderStyle = !showTitle ? FormBorderStyle.None : dragStretch ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;

        public void Render() => Invalidate(true);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ShowRect && !showTitle)
                e.Graphics.DrawRectangle(Pens.SteelBlue, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }

    /// <summary>
    /// A page shown inside a frame's panel (TopLevel=false, borderless). Init() runs when the page first loads,
    /// Final() when it is closed; a frame that shows a page again may call Init() itself.
    /// </summary>
    public class UIPage : Form
    {
        public UIPage()
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.White;
        }

        public bool ShowTitle { get; set; }
        public bool AllowShowTitle { get; set; }
        /// <summary>Icon number of the page in a frame's menu (not drawn here).</summary>
        public int Symbol { get; set; }

        public virtual void Init() { }
        public virtual void Final() { }
        public void Render() => Invalidate(true);

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Init();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Final();
            base.OnFormClosed(e);
        }

        /// <summary>The title band in the top padding.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!ShowTitle || !AllowShowTitle || Padding.Top <= 0) return;
            var band = new Rectangle(0, 0, ClientSize.Width, Padding.Top);
            using var brush = new SolidBrush(UIColor.LayuiBlue);
            e.Graphics.FillRectangle(brush, band);
            TextRenderer.DrawText(e.Graphics, Text, Font, band, Color.White,
                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
        }
    }

    /// <summary>
    /// A dialog with OK/Cancel in a bottom strip. The base OK handler is subscribed first and sets IsOK=true;
    /// a subclass handler runs after it and may set DialogResult=None, IsOK=false to keep the dialog open.
    /// </summary>
    public class UIEditForm : UIForm
    {
        protected UIPanel pnlBtm;
        protected UISymbolButton btnOK;
        protected UISymbolButton btnCancel;

        public UIEditForm()
        {
            pnlBtm = new UIPanel { Dock = DockStyle.Bottom, Height = 55, Name = "pnlBtm" };
            btnOK = new UISymbolButton { Name = "btnOK", Text = "确定", Size = new Size(100, 35), Location = new Point(10, 12) };
            btnCancel = new UISymbolButton { Name = "btnCancel", Text = "取消", Size = new Size(100, 35), Location = new Point(120, 12) };
            btnOK.Click += btnOK_Click;
            btnCancel.Click += btnCancel_Click;
            pnlBtm.Controls.Add(btnOK);
            pnlBtm.Controls.Add(btnCancel);
            Controls.Add(pnlBtm);
            ShowInTaskbar = false;
            TopMost = true;
        }

        public bool IsOK { get; protected set; }

        /// <summary>
        /// Runs before the subclass's handlers. The dialog closes with OK once the click has been handled, unless a
        /// handler set IsOK=false (Mono closes a modal form as soon as DialogResult is set, so it is set afterwards).
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            IsOK = true;
            BeginInvoke(new Action(() => { if (IsOK) DialogResult = DialogResult.OK; }));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            IsOK = false;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>Warns with desc, focuses the box and returns false when the box is empty.</summary>
        protected bool CheckEmpty(UITextBox box, string desc)
        {
            if (!string.IsNullOrEmpty(box.Text)) return true;
            this.ShowWarningDialog(desc);
            box.Focus();
            return false;
        }
    }

    public class UIUserControl : UserControl
    {
        /// <summary>Hook for scaling to the screen's DPI; the controls here keep their designer sizes.</summary>
        public virtual void SetDPIScale() { }
    }

    public class UIPanel : Panel
    {
        /// <summary>Colour of the frame drawn round the panel; Transparent draws none.</summary>
        public Color RectColor { get; set; } = Color.FromArgb(80, 160, 255);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (RectColor.A == 0) return;
            using var pen = new Pen(RectColor);
            e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }

    /// <summary>Base of a service that shows a form on its own thread.</summary>
    public class UIFormService
    {
        protected Thread thread;
        public bool IsRun => thread != null && thread.IsAlive;
    }
}
