// Stand-in for the SunnyUI control library (not obtainable here), written from the calls in EVVEZO:
// message dialogs and self-closing tips, the input dialog, file and folder pickers, colours and enums.
namespace Sunny.UI
{
    /// <summary>
    /// Dialogs are message boxes owned by the form (the form may be null); tips are small windows that close
    /// themselves after delay milliseconds. showMask and delay of the dialogs are accepted and not used.
    /// </summary>
    public static class FormEx
    {
        private static T OnUi<T>(Form form, Func<T> show) =>
            form != null && form.InvokeRequired ? (T)form.Invoke(show) : show();

        private static bool Box(Form form, string title, string message, MessageBoxIcon icon, bool ask = false,
            UIMessageDialogButtons defaultButton = UIMessageDialogButtons.Ok) =>
            OnUi(form, () => MessageBox.Show(form, message, title, ask ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK, icon,
                defaultButton == UIMessageDialogButtons.Cancel ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1) == DialogResult.OK);

        public static void ShowWarningDialog(this Form form, string message, bool showMask = false, int delay = 0) =>
            Box(form, "警告", message, MessageBoxIcon.Warning);

        public static void ShowWarningDialog2(this Form form, string message, bool showMask = false, int delay = 0) =>
            Box(form, "警告", message, MessageBoxIcon.Warning);

        public static void ShowErrorDialog2(this Form form, string message, bool showMask = false, int delay = 0) =>
            Box(form, "错误", message, MessageBoxIcon.Error);

        public static void ShowErrorDialog2(this Form form, string title, string message, bool showMask = false, int delay = 0) =>
            Box(form, title, message, MessageBoxIcon.Error);

        public static void ShowSuccessDialog2(this Form form, string message, bool showMask = false, int delay = 0) =>
            Box(form, "成功", message, MessageBoxIcon.Information);

        public static void ShowInfoDialog2(this Form form, string message, bool showMask = false, int delay = 0) =>
            Box(form, "提示", message, MessageBoxIcon.Information);

        /// <summary>True when the user answers OK.</summary>
        public static bool ShowAskDialog2(this Form form, string message, bool showMask = false,
            UIMessageDialogButtons defaultButton = UIMessageDialogButtons.Ok) =>
            Box(form, "询问", message, MessageBoxIcon.Question, true, defaultButton);

        /// <summary>
        /// No mask is drawn over the owner here, unlike SunnyUI, which dims the owner while the
        /// dialog is open.
        /// </summary>
        public static DialogResult ShowDialogWithMask(this Form form) => form.ShowDialog();

        public static void ShowSuccessTip(this Form form, string text, int delay = 1000, bool floating = true) =>
            Tip(form, text, Color.FromArgb(110, 190, 40), delay);

        public static void ShowWarningTip(this Form form, string text, int delay = 1000, bool floating = true) =>
            Tip(form, text, Color.FromArgb(220, 155, 40), delay);

        public static void ShowErrorTip(this Form form, string text, int delay = 1000, bool floating = true) =>
            Tip(form, text, Color.FromArgb(230, 80, 80), delay);

        /// <summary>
        /// The floating argument is ignored here. The tip is always centred on the form's client
        /// area, or on the primary screen when the form has no handle.
        /// </summary>
        private static void Tip(Form form, string text, Color color, int delay) => OnUi(form, () =>
        {
            var tip = new Form
            {
                FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, TopMost = true,
                StartPosition = FormStartPosition.Manual, BackColor = color,
            };
            var label = new Label { Text = text, AutoSize = true, ForeColor = Color.White, Padding = new Padding(12), Font = form?.Font ?? Control.DefaultFont };
            tip.Controls.Add(label);
            tip.ClientSize = label.PreferredSize;
            var area = form != null && form.IsHandleCreated ? form.RectangleToScreen(form.ClientRectangle) : Screen.PrimaryScreen.WorkingArea;
            tip.Location = new Point(area.X + (area.Width - tip.Width) / 2, area.Y + (area.Height - tip.Height) / 2);
            var timer = new System.Windows.Forms.Timer { Interval = Math.Max(delay, 1) };
            timer.Tick += (s, e) => { timer.Dispose(); tip.Close(); };
            tip.Show();
            timer.Start();
            return true;
        });
    }

    public static class UIInputDialog
    {
        /// <summary>Asks for a string; true and the new value when the user confirms.</summary>
        public static bool ShowInputStringDialog(Form owner, ref string value, bool checkEmpty = true, string desc = "请输入字符串：",
            bool showMask = false, int maxLength = 1000)
        {
            using var form = new Form
            {
                Text = "输入", FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false,
                ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(400, 130),
            };
            var label = new Label { Text = desc, Location = new Point(12, 12), AutoSize = true };
            var box = new TextBox { Text = value, MaxLength = maxLength, Location = new Point(12, 40), Width = 376 };
            var ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(212, 85), Size = new Size(85, 32) };
            var cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(303, 85), Size = new Size(85, 32) };
            form.Controls.AddRange(new Control[] { label, box, ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            while (form.ShowDialog() == DialogResult.OK)
            {
                if (checkEmpty && string.IsNullOrEmpty(box.Text))
                {
                    form.ShowWarningDialog("不能为空");
                    continue;
                }
                value = box.Text;
                return true;
            }
            return false;
        }
    }

    public static class DirEx
    {
        /// <summary>Picks a folder, starting at dir; true and the new path when the user confirms.</summary>
        public static bool SelectDirEx(string desc, ref string dir)
        {
            using var dialog = new FolderBrowserDialog { Description = desc, SelectedPath = dir ?? string.Empty };
            if (dialog.ShowDialog() != DialogResult.OK) return false;
            dir = dialog.SelectedPath;
            return true;
        }
    }

    public static class FileEx
    {
        /// <summary>Picks a file to open; true and the new path when the user confirms. An unusable filter shows all files.</summary>
        public static bool OpenDialog(ref string filename, string filter = "", string defaultExt = "")
        {
            using var dialog = new OpenFileDialog { FileName = filename, DefaultExt = defaultExt };
            try { dialog.Filter = filter; } catch (ArgumentException) { }
            if (dialog.ShowDialog() != DialogResult.OK) return false;
            filename = dialog.FileName;
            return true;
        }
    }

    public static class UIColor
    {
        public static readonly Color LayuiBlue = Color.FromArgb(30, 159, 255);
        public static readonly Color White = Color.White;
    }

    public static class UIStyles
    {
        public static UIResources CurrentResources { get; } = new UIResources();
    }

    /// <summary>Captions of the built-in dialogs.</summary>
    public class UIResources
    {
        public string Save { get; set; } = "保存";
    }

    public enum UIMessageDialogButtons { Ok, Cancel }
    public enum UIDropDownStyle { DropDown, DropDownList }
    public enum UIOrient { Horizontal, Vertical }
    public enum UITopAlignment { Top, Bottom }
    public enum UILeftAlignment { Left, Right }
    public enum UIChartStyleType { Default, Custom }
    public enum UIAxisPointerType { Line, Shadow }
    public enum UIAxisType { Value, Time }
    public enum UILinePointSymbol { None, RectRound }
    public enum UILineChartMouseDownType { None, Zoom }
}
