/*
 * A WinForms tile, built on Sunny.UI controls, showing one device: its name, type, image,
 * production count, current file name, OEE gauge and a colored status light. The constructor lays
 * out the controls, fills in the fixed text and image, then passes the first live values through
 * FreshAcData. Later refreshes can call FreshAcData from any thread, and it moves itself onto the
 * UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App;
using Sunny.UI;

namespace TelraRen.Pages.DeviceList
{
    public class DItemPage: UIUserControl
    {
        private readonly int deviceId;
        private IContainer components;
        private UILabel lblNoName;
        private UIAnalogMeter ulOEE;
        private UILabel lblDType;
        private UILabel lblProductionTitle;
        private UILabel lblProduction;
        private UILabel lblFile;
        private UIImageButton pbImage;
        private UILabel lblFileTitle;
        private UILight ulStatus;
        public int DeviceId => deviceId;
        /// <summary>
        /// Refreshes the live fields. When isUnKnown is true, it blanks both text labels, sets the
        /// gauge to zero and hides the status light.
        /// </summary>
        public void FreshAcData(int production, string file, double oee,short status, bool isUnKnown)
        {
            if (lblProduction.InvokeRequired)
            {
                // 如果在非UI线程上，则需要调用BeginInvoke来安全地更新UI
                lblProduction.BeginInvoke(new Action<int, string, double,short, bool>(FreshAcData), production, file, oee, status, isUnKnown);
                return;
            }
            if (isUnKnown)
            {
                lblFile.Text = lblProduction.Text = string.Empty;
                ulOEE.Value = 0;
                ulStatus.Visible = false;
                return;
            }
            ulStatus.Visible = true;
            lblProduction.Text = production.ToString();
            if (file != null)
            {
                // Keeps only the last path segment. A backslash is checked first, and a forward
                // slash only when there is none: "C:\jobs\a.nc" becomes "a.nc". A separator at
                // index 0 is left in place.
                int index = file.LastIndexOf("\\");
                if (index > 0)
                {
                    file = file.Substring(index + 1);
                }
                else
                {
                    index = file.LastIndexOf("/");
                    if (index > 0)
                    {
                        file = file.Substring(index + 1);
                    }
                }
            }

            lblFile.Text = file ?? string.Empty;
            // The gauge runs from 0 to 100, so oee is taken as a fraction: 0.85 shows as 85.
            ulOEE.Value = oee * 100;
            // 1 is green, 2 is orange and 3 is red; -1 and any other value are gray.
            switch (status)
            {
                case 1:
                    ulStatus.OnColor = Color.Green;
                    break;
                case 2:
                    ulStatus.OnColor = Color.Orange;
                    break;
                case -1:
                    ulStatus.OnColor = Color.Gray;
                    break;
                case 3:
                    ulStatus.OnColor = Color.Red;
                    break;
                default:
                    ulStatus.OnColor = Color.Gray;
                    break;
            }
        }
        public DItemPage(string noName, string dType, int production, string file, double oee, string image,int deviceId, short status, bool isOpenDataAc)
        {
            InitializeComponent();
            try
            {
                this.deviceId = deviceId;
                lblNoName.Text = noName;
                lblDType.Text = dType;
                EVVEZO.Common.Common.LoadImage(pbImage, image);
                // When isOpenDataAc is false, the tile starts in the unknown state.
                FreshAcData(production, file, oee, status, !isOpenDataAc);
            }
            catch (Exception)
            {

            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (pbImage.Image != null)
                {
                    pbImage.Image.Dispose();
                    pbImage = null;
                }
                if(components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fixed 300×182 tile with absolute positions and autoscaling turned off.
        /// </summary>
        private void InitializeComponent()
        {
            lblNoName = new UILabel();
            ulOEE = new UIAnalogMeter();
            lblDType = new UILabel();
            lblProductionTitle = new UILabel();
            lblProduction = new UILabel();
            lblFile = new UILabel();
            pbImage = new UIImageButton();
            lblFileTitle = new UILabel();
            ulStatus = new UILight();
            ((ISupportInitialize)pbImage).BeginInit();
            SuspendLayout();
            // 
            // lblNoName
            // 
            lblNoName.BackColor = Color.Transparent;
            lblNoName.Font = new Font(StringTable.GetString93(), 6.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblNoName.ForeColor = Color.FromArgb(48, 48, 48);
            lblNoName.Location = new Point(23, 120);
            lblNoName.Name = StringTable.GetString186();
            lblNoName.Size = new Size(107, 30);
            lblNoName.TabIndex = 1;
            lblNoName.Text = StringTable.GetString186();
            lblNoName.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ulOEE
            // 
            ulOEE.BackColor = Color.Transparent;
            ulOEE.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            ulOEE.Location = new Point(172, 3);
            ulOEE.MaxValue = 100D;
            ulOEE.MinimumSize = new Size(1, 1);
            ulOEE.MinValue = 0D;
            ulOEE.Name = StringTable.GetString284();
            ulOEE.Renderer = null;
            ulOEE.Size = new Size(111, 111);
            ulOEE.TabIndex = 3;
            ulOEE.Text = StringTable.GetString96();
            ulOEE.Value = 0D;
            // 
            // lblDType
            // 
            lblDType.BackColor = Color.Transparent;
            lblDType.Font = new Font(StringTable.GetString93(), 6.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblDType.ForeColor = Color.FromArgb(48, 48, 48);
            lblDType.Location = new Point(23, 152);
            lblDType.Name = StringTable.GetString187();
            lblDType.Size = new Size(107, 36);
            lblDType.TabIndex = 4;
            lblDType.Text = StringTable.GetString187();
            lblDType.TextAlign = ContentAlignment.TopCenter;
            // 
            // lblProductionTitle
            // 
            lblProductionTitle.BackColor = Color.Transparent;
            lblProductionTitle.Font = new Font(StringTable.GetString93(), 6.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblProductionTitle.ForeColor = Color.FromArgb(48, 48, 48);
            lblProductionTitle.Location = new Point(156, 127);
            lblProductionTitle.Name = StringTable.GetString48();
            lblProductionTitle.Size = new Size(73, 18);
            lblProductionTitle.TabIndex = 5;
            lblProductionTitle.Text = StringTable.GetString285();
            lblProductionTitle.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblProduction
            // 
            lblProduction.BackColor = Color.Transparent;
            lblProduction.Font = new Font(StringTable.GetString93(), 6.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblProduction.ForeColor = Color.FromArgb(48, 48, 48);
            lblProduction.Location = new Point(229, 123);
            lblProduction.Name = StringTable.GetString286();
            lblProduction.Size = new Size(54, 27);
            lblProduction.TabIndex = 7;
            lblProduction.Text = StringTable.GetString286();
            lblProduction.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblFile
            // 
            lblFile.BackColor = Color.Transparent;
            lblFile.Font = new Font(StringTable.GetString93(), 6.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblFile.ForeColor = Color.FromArgb(48, 48, 48);
            lblFile.Location = new Point(229, 146);
            lblFile.Name = StringTable.GetString287();
            lblFile.Size = new Size(72, 27);
            lblFile.TabIndex = 8;
            lblFile.Text = StringTable.GetString287();
            lblFile.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbImage
            // 
            pbImage.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            pbImage.Location = new Point(14, 4);
            pbImage.Name = StringTable.GetString288();
            pbImage.Size = new Size(111, 111);
            pbImage.TabIndex = 9;
            pbImage.TabStop = false;
            pbImage.Text = null;
            // 
            // lblFileTitle
            // 
            lblFileTitle.BackColor = Color.Transparent;
            lblFileTitle.Font = new Font(StringTable.GetString93(), 6.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblFileTitle.ForeColor = Color.FromArgb(48, 48, 48);
            lblFileTitle.Location = new Point(131, 146);
            lblFileTitle.Name = StringTable.GetString32();
            lblFileTitle.Size = new Size(99, 27);
            lblFileTitle.TabIndex = 10;
            lblFileTitle.Text = StringTable.GetString289();
            lblFileTitle.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ulStatus
            // 
            ulStatus.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            ulStatus.Location = new Point(4, 122);
            ulStatus.MinimumSize = new Size(1, 1);
            ulStatus.Name = StringTable.GetString281();
            ulStatus.Radius = 23;
            ulStatus.Size = new Size(23, 23);
            ulStatus.TabIndex = 11;
            ulStatus.Text = StringTable.GetString281();
            // 
            // DItemPage
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(ulStatus);
            Controls.Add(lblFileTitle);
            Controls.Add(pbImage);
            Controls.Add(lblFile);
            Controls.Add(lblProduction);
            Controls.Add(lblProductionTitle);
            Controls.Add(lblDType);
            Controls.Add(ulOEE);
            Controls.Add(lblNoName);
            Name = StringTable.GetString290();
            Size = new Size(300, 182);
            Text = StringTable.GetString290();
            ((ISupportInitialize)pbImage).EndInit();
            ResumeLayout(false);
        }
    }

}
