namespace TelraRen.NoticeBoard
{
    partial class NBPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            uiLabel1 = new Sunny.UI.UILabel();
            uiAnalogMeter = new Sunny.UI.UIAnalogMeter();
            pieChart = new Sunny.UI.UIPieChart();
            uiLabel2 = new Sunny.UI.UILabel();
            barChart = new Sunny.UI.UIBarChart();
            lineChartCurrentOEE = new Sunny.UI.UILineChart();
            lineChartCurrentProductCount = new Sunny.UI.UILineChart();
            SuspendLayout();
            // 
            // uiLabel1
            // 
            uiLabel1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
            uiLabel1.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            uiLabel1.Location = new System.Drawing.Point(266, 363);
            uiLabel1.Name = "uiLabel1";
            uiLabel1.Size = new System.Drawing.Size(187, 28);
            uiLabel1.TabIndex = 1;
            uiLabel1.Text = "当日开机率";
            // 
            // uiAnalogMeter
            // 
            uiAnalogMeter.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            uiAnalogMeter.Location = new System.Drawing.Point(203, 75);
            uiAnalogMeter.MaxValue = 100D;
            uiAnalogMeter.MinimumSize = new System.Drawing.Size(1, 1);
            uiAnalogMeter.MinValue = 0D;
            uiAnalogMeter.Name = "uiAnalogMeter";
            uiAnalogMeter.Renderer = null;
            uiAnalogMeter.Size = new System.Drawing.Size(270, 270);
            uiAnalogMeter.TabIndex = 2;
            uiAnalogMeter.Text = "uiAnalogMeter";
            uiAnalogMeter.Value = 0D;
            // 
            // pieChart
            // 
            pieChart.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            pieChart.LegendFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            pieChart.Location = new System.Drawing.Point(724, 65);
            pieChart.MinimumSize = new System.Drawing.Size(1, 1);
            pieChart.Name = "pieChart";
            pieChart.Size = new System.Drawing.Size(379, 280);
            pieChart.SubFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            pieChart.TabIndex = 3;
            pieChart.Text = "pieChart";
            // 
            // uiLabel2
            // 
            uiLabel2.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
            uiLabel2.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            uiLabel2.Location = new System.Drawing.Point(832, 363);
            uiLabel2.Name = "uiLabel2";
            uiLabel2.Size = new System.Drawing.Size(111, 28);
            uiLabel2.TabIndex = 4;
            uiLabel2.Text = "设备状态";
            // 
            // barChart
            // 
            barChart.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            barChart.LegendFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            barChart.Location = new System.Drawing.Point(21, 445);
            barChart.MinimumSize = new System.Drawing.Size(1, 1);
            barChart.Name = "barChart";
            barChart.Size = new System.Drawing.Size(390, 300);
            barChart.SubFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            barChart.TabIndex = 5;
            barChart.Text = "barChart";
            // 
            // lineChartCurrentOEE
            // 
            lineChartCurrentOEE.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lineChartCurrentOEE.LegendFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lineChartCurrentOEE.Location = new System.Drawing.Point(453, 445);
            lineChartCurrentOEE.MinimumSize = new System.Drawing.Size(1, 1);
            lineChartCurrentOEE.MouseDownType = Sunny.UI.UILineChartMouseDownType.Zoom;
            lineChartCurrentOEE.Name = "lineChartCurrentOEE";
            lineChartCurrentOEE.Size = new System.Drawing.Size(390, 300);
            lineChartCurrentOEE.SubFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lineChartCurrentOEE.TabIndex = 6;
            lineChartCurrentOEE.Text = "lineChartCurrentOEE";
            // 
            // lineChartCurrentProductCount
            // 
            lineChartCurrentProductCount.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lineChartCurrentProductCount.LegendFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lineChartCurrentProductCount.Location = new System.Drawing.Point(878, 445);
            lineChartCurrentProductCount.MinimumSize = new System.Drawing.Size(1, 1);
            lineChartCurrentProductCount.MouseDownType = Sunny.UI.UILineChartMouseDownType.Zoom;
            lineChartCurrentProductCount.Name = "lineChartCurrentProductCount";
            lineChartCurrentProductCount.Size = new System.Drawing.Size(390, 300);
            lineChartCurrentProductCount.SubFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lineChartCurrentProductCount.TabIndex = 7;
            lineChartCurrentProductCount.Text = "lineChartCurrentProductCount";
            // 
            // NBPage
            // 
            AllowShowTitle = true;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(1290, 780);
            Controls.Add(lineChartCurrentProductCount);
            Controls.Add(lineChartCurrentOEE);
            Controls.Add(barChart);
            Controls.Add(uiLabel2);
            Controls.Add(pieChart);
            Controls.Add(uiAnalogMeter);
            Controls.Add(uiLabel1);
            Name = "NBPage";
            Padding = new System.Windows.Forms.Padding(0, 35, 0, 0);
            ShowTitle = true;
            Symbol = 357357;
            Text = "看板";
            ResumeLayout(false);
        }

        private Sunny.UI.UILabel uiLabel1;
        private Sunny.UI.UIAnalogMeter uiAnalogMeter;
        private Sunny.UI.UIPieChart pieChart;
        private Sunny.UI.UILabel uiLabel2;
        private Sunny.UI.UIBarChart barChart;
        private Sunny.UI.UILineChart lineChartCurrentOEE;
        private Sunny.UI.UILineChart lineChartCurrentProductCount;
    }
}
