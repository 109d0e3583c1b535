using Sunny.UI;

namespace TelraRen.QRManage;

partial class QRMPage
{
  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  #region Windows Form Designer generated code

  private void InitializeComponent()
  {
    uiLabel1 = new UILabel();
    uiLabel2 = new UILabel();
    uiLabel3 = new UILabel();
    uiLabel4 = new UILabel();
    appCompatButton1 = new UIButton();
    appCompatButton2 = new UIButton();
    uiLabel5 = new UILabel();
    uiIntegerUpDown1 = new UIIntegerUpDown();
    SuspendLayout();
    // 

    // uiLabel1
    // 
    uiLabel1.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
    uiLabel1.ForeColor = Color.FromArgb(48, 48, 48);
    uiLabel1.Location = new Point(144, 118);
    uiLabel1.Name = "uiLabel1";
    uiLabel1.Size = new Size(204, 34);
    uiLabel1.TabIndex = 0;
    uiLabel1.Text = "机床程序路径:";
    uiLabel1.TextAlign = ContentAlignment.MiddleRight;
    uiLabel1.Visible = false;
    // 
    // uiLabel2
    // 
    uiLabel2.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
    uiLabel2.ForeColor = Color.FromArgb(48, 48, 48);
    uiLabel2.Location = new Point(144, 199);
    uiLabel2.Name = "uiLabel2";
    uiLabel2.Size = new Size(204, 34);
    uiLabel2.TabIndex = 1;
    uiLabel2.Text = "二维码路径:";
    uiLabel2.TextAlign = ContentAlignment.MiddleRight;
    uiLabel2.Visible = false;
    // 
    // uiLabel3
    // 
    uiLabel3.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
    uiLabel3.ForeColor = Color.FromArgb(48, 48, 48);
    uiLabel3.Location = new Point(354, 118);
    uiLabel3.Name = "uiLabel3";
    uiLabel3.Size = new Size(552, 34);
    uiLabel3.TabIndex = 2;
    uiLabel3.Text = "uiLabel3";
    uiLabel3.TextAlign = ContentAlignment.MiddleLeft;
    uiLabel3.Visible = false;
    // 
    // uiLabel4
    // 
    uiLabel4.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
    uiLabel4.ForeColor = Color.FromArgb(48, 48, 48);
    uiLabel4.Location = new Point(354, 199);
    uiLabel4.Name = "uiLabel4";
    uiLabel4.Size = new Size(552, 34);
    uiLabel4.TabIndex = 3;
    uiLabel4.Text = "uiLabel4";
    uiLabel4.TextAlign = ContentAlignment.MiddleLeft;
    uiLabel4.Visible = false;
    // 
    // 
    // appCompatButton1
    // 
    appCompatButton1.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
    appCompatButton1.Location = new Point(144, 329);
    appCompatButton1.MinimumSize = new Size(1, 1);
    appCompatButton1.Name = "appCompatButton1";
    appCompatButton1.Size = new Size(220, 52);
    appCompatButton1.TabIndex = 4;
    appCompatButton1.Text = "清除所有二维码图片文件";
    appCompatButton1.TipsFont = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
    appCompatButton1.Visible = false;

    // 
    // appCompatButton2
    // 
    appCompatButton2.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
    appCompatButton2.Location = new Point(456, 329);
    appCompatButton2.MinimumSize = new Size(1, 1);
    appCompatButton2.Name = "appCompatButton2";
    appCompatButton2.Size = new Size(220, 52);
    appCompatButton2.TabIndex = 5;
    appCompatButton2.Text = "生成选择行二维码文件";
    appCompatButton2.TipsFont = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
    appCompatButton2.Visible = false;
    // 
    // uiLabel5
    // 
    uiLabel5.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
    uiLabel5.ForeColor = Color.FromArgb(48, 48, 48);
    uiLabel5.Location = new Point(482, 292);
    uiLabel5.Name = "uiLabel5";
    uiLabel5.Size = new Size(99, 34);
    uiLabel5.TabIndex = 6;
    uiLabel5.Text = "生成数量 :";
    uiLabel5.TextAlign = ContentAlignment.MiddleRight;
    uiLabel5.Visible = false;
    // 
    // uiIntegerUpDown1
    // 
    uiIntegerUpDown1.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
    uiIntegerUpDown1.Location = new Point(576, 295);
    uiIntegerUpDown1.Margin = new Padding(4, 5, 4, 5);
    uiIntegerUpDown1.MinimumSize = new Size(100, 0);
    uiIntegerUpDown1.Name = "uiIntegerUpDown1";
    uiIntegerUpDown1.ShowText = false;
    uiIntegerUpDown1.Size = new Size(100, 26);
    uiIntegerUpDown1.TabIndex = 7;
    uiIntegerUpDown1.Text = "uiIntegerUpDown1";
    uiIntegerUpDown1.TextAlignment = ContentAlignment.MiddleCenter;
    uiIntegerUpDown1.Value = 1;
    uiIntegerUpDown1.Visible = false;
    // 
    // QRMPage
    // 
    AllowShowTitle = true;
    AutoScaleMode = AutoScaleMode.None;
    ClientSize = new Size(1290, 780);
    Controls.Add(uiIntegerUpDown1);
    Controls.Add(uiLabel5);
    Controls.Add(appCompatButton2);
    Controls.Add(appCompatButton1);
    Controls.Add(uiLabel4);
    Controls.Add(uiLabel3);
    Controls.Add(uiLabel2);
    Controls.Add(uiLabel1);
    Name = "QRMPage";
    Padding = new Padding(0, 35, 0, 0);
    ShowTitle = true;
    Symbol = 61481;
    Text = "二维码管理";
    ResumeLayout(false);
  }

  #endregion
}
