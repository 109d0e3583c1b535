/*
 * Shows one image in a resizable Sunny.UI dialog, taken from a file path or from a passed Image.
 * The constructor builds the controls, fits the picture box to the form, then picks the source: a
 * non-empty path wins and the image argument is ignored. After a resize ends, the handler refits
 * the box. Dispose frees the shown image only when it was loaded from a file, so a passed Image
 * stays the caller's to dispose.
 */
using Sunny.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TelraRen.Pages.DeviceList
{
    public class ShowPicture : UIEditForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pctPic;
        private Sunny.UI.UISymbolButton btnDelete;
        /// <summary>
        /// The constructor replaces this value. Dispose reads a non-empty value as a sign that the
        /// form loaded the image and owns it.
        /// </summary>
        private string filePath = App.StringTable.GetString5(); // 添加文件路径的私有变量

        /// <summary>
        /// 构造函数，接受图片文件路径或图片
        /// </summary>
        public ShowPicture(string imageFilePath = "", Image image = null)
        {
            this.InitializeComponent();
            pctPic.Left = 5;
            pctPic.Top = 40;
            // Sized from the designer's form size before ShowDragStretch is enabled; 5/40 offsets
            // match the 10/45 margins here.
            resizePictureBox();

            // 如果提供了图片文件路径，则加载该图片
            filePath = imageFilePath;
            if (!string.IsNullOrEmpty(imageFilePath))
            {
                // A leading separator marks a path relative to the working directory; it is
                // stripped because Path.Combine would otherwise return the rooted second argument
                // unchanged.
                if (imageFilePath.StartsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    filePath = Path.Combine(Environment.CurrentDirectory, imageFilePath.TrimStart(Path.DirectorySeparatorChar));
                }
                // A missing file leaves the box empty, with no error, and the image argument is
                // not used instead.
                if (File.Exists(filePath))
                {
                    // Image.FromFile keeps the file locked until the image is disposed, which
                    // Dispose does when the dialog closes.
                    pctPic.Image = System.Drawing.Image.FromFile(filePath);
                }
            }
            else
            {
                // The image is shown as passed. When it is null, the box stays empty.
                pctPic.Image = image;
            }
            ShowDragStretch = true;
        }

        private void resizePictureBox()
        {
            // Keeps 5 pixels each side and 40 above plus 5 below, e.g. 812x831 gives 802x786.
            pctPic.Width = Width - 10;
            pctPic.Height = Height - 45;
        }

        // 窗体调整大小结束后重新调整图片框大小
        private void ShowPicture_ResizeEnd(object sender, EventArgs e)
        {
            // ResizeEnd fires once when a drag finishes, so the box does not follow the form while
            // it is being dragged.
            resizePictureBox();
        }

        // 释放相关的对象
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    System.Drawing.Image pictureImage = pctPic.Image;
                    if (pictureImage != null)
                    {
                        pictureImage.Dispose();
                        pctPic = null;
                    }
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 初始化控件
        /// <summary>
        /// The constructor overrides the pctPic location and size set here. OK is hidden, which
        /// leaves Cancel as the button that closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.pctPic = new System.Windows.Forms.PictureBox();
            this.pnlBtm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctPic)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBtm
            // 
            this.pnlBtm.Location = new System.Drawing.Point(1, 818);
            this.pnlBtm.RectColor = System.Drawing.Color.Transparent;
            this.pnlBtm.Size = new System.Drawing.Size(810, 10);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(682, 15);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(567, 15);
            this.btnOK.Visible = false;
            // 
            // pctPic
            // 
            this.pctPic.Location = new System.Drawing.Point(28, 53);
            this.pctPic.Name = App.StringTable.byl();
            this.pctPic.Size = new System.Drawing.Size(746, 634);
            this.pctPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pctPic.TabIndex = 2;
            this.pctPic.TabStop = false;
            // 
            // ShowPicture
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.ClientSize = new System.Drawing.Size(812, 831);
            this.Controls.Add(this.pctPic);
            this.Name = App.StringTable.bym();
            this.Text = App.StringTable.GetString5();
            this.ResizeEnd += new System.EventHandler(ShowPicture_ResizeEnd);
            this.Controls.SetChildIndex(this.pnlBtm, 0);
            this.Controls.SetChildIndex(this.pctPic, 0);
            this.pnlBtm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctPic)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
