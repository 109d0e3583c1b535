using Sunny.UI;

namespace EVVEZO.Pages.Auth
{
    partial class UpdateDownLoadPage
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            uiProcessBar1 = new UIProcessBar();
            this.pnlBtm.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBtm
            // 
            this.pnlBtm.Location = new System.Drawing.Point(1, 141);
            this.pnlBtm.Size = new System.Drawing.Size(560, 10);
            this.pnlBtm.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(432, 12);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(317, 12);
            // 
            // uiProcessBar1
            // 
            uiProcessBar1.FillColor = Color.FromArgb(235, 243, 255);
            uiProcessBar1.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiProcessBar1.Location = new Point(44, 72);
            uiProcessBar1.MinimumSize = new Size(3, 3);
            uiProcessBar1.Name = "uiProcessBar1";
            uiProcessBar1.Size = new Size(474, 44);
            uiProcessBar1.TabIndex = 0;
            uiProcessBar1.Text = "uiProcessBar1";
            // 
            // UpdateDownLoadPage
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(562, 154);
            this.Controls.Add(uiProcessBar1);
            this.Name = "UpdateDownLoadPage";
            this.Text = "软件更新";
            this.ZoomScaleRect = new Rectangle(22, 22, 800, 450);
            this.Controls.SetChildIndex(uiProcessBar1, 0);
            this.Controls.SetChildIndex(this.pnlBtm, 0);
            this.pnlBtm.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private UIProcessBar uiProcessBar1;
    }
}
