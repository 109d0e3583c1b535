using Sunny.UI;

namespace EVVEZO.Pages.Auth
{
    partial class ShowDiscountPage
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
            DataGridViewCellStyle UIDataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle UIDataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle UIDataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle UIDataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle UIDataGridViewCellStyle8 = new DataGridViewCellStyle();
            this.uiDataGridView1 = new UIDataGridView();
            taskNameColumn = new DataGridViewTextBoxColumn();
            ruleNameColumn = new DataGridViewTextBoxColumn();
            ruleUVColumn = new DataGridViewTextBoxColumn();
            this.pnlBtm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.uiDataGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBtm
            // 
            this.pnlBtm.Location = new System.Drawing.Point(1, 245);
            this.pnlBtm.Size = new System.Drawing.Size(524, 10);
            this.pnlBtm.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(396, 12);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(281, 12);
            // 
            // uiDataGridView1
            // 
            this.uiDataGridView1.AllowUserToAddRows = false;
            this.uiDataGridView1.AllowUserToDeleteRows = false;
            this.uiDataGridView1.AllowUserToOrderColumns = true;
            UIDataGridViewCellStyle4.BackColor = Color.FromArgb(235, 243, 255);
            this.uiDataGridView1.AlternatingRowsDefaultCellStyle = UIDataGridViewCellStyle4;
            this.uiDataGridView1.BackgroundColor = Color.White;
            this.uiDataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            UIDataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            UIDataGridViewCellStyle5.BackColor = Color.FromArgb(80, 160, 255);
            UIDataGridViewCellStyle5.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            UIDataGridViewCellStyle5.ForeColor = Color.White;
            UIDataGridViewCellStyle5.SelectionBackColor = SystemColors.Highlight;
            UIDataGridViewCellStyle5.SelectionForeColor = SystemColors.HighlightText;
            UIDataGridViewCellStyle5.WrapMode = DataGridViewTriState.True;
            this.uiDataGridView1.ColumnHeadersDefaultCellStyle = UIDataGridViewCellStyle5;
            this.uiDataGridView1.ColumnHeadersHeight = 32;
            this.uiDataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uiDataGridView1.Columns.AddRange(new DataGridViewColumn[] { taskNameColumn, ruleNameColumn, ruleUVColumn });
            UIDataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            UIDataGridViewCellStyle6.BackColor = SystemColors.Window;
            UIDataGridViewCellStyle6.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            UIDataGridViewCellStyle6.ForeColor = Color.FromArgb(48, 48, 48);
            UIDataGridViewCellStyle6.SelectionBackColor = SystemColors.Highlight;
            UIDataGridViewCellStyle6.SelectionForeColor = SystemColors.HighlightText;
            UIDataGridViewCellStyle6.WrapMode = DataGridViewTriState.False;
            this.uiDataGridView1.DefaultCellStyle = UIDataGridViewCellStyle6;
            this.uiDataGridView1.EnableHeadersVisualStyles = false;
            this.uiDataGridView1.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.uiDataGridView1.GridColor = Color.FromArgb(80, 160, 255);
            this.uiDataGridView1.Location = new Point(22, 38);
            this.uiDataGridView1.Name = "uiDataGridView1";
            this.uiDataGridView1.ReadOnly = true;
            UIDataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
            UIDataGridViewCellStyle7.BackColor = Color.FromArgb(235, 243, 255);
            UIDataGridViewCellStyle7.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            UIDataGridViewCellStyle7.ForeColor = Color.FromArgb(48, 48, 48);
            UIDataGridViewCellStyle7.SelectionBackColor = Color.FromArgb(80, 160, 255);
            UIDataGridViewCellStyle7.SelectionForeColor = Color.White;
            UIDataGridViewCellStyle7.WrapMode = DataGridViewTriState.True;
            this.uiDataGridView1.RowHeadersDefaultCellStyle = UIDataGridViewCellStyle7;
            this.uiDataGridView1.RowHeadersVisible = false;
            this.uiDataGridView1.RowHeadersWidth = 62;
            UIDataGridViewCellStyle8.BackColor = Color.White;
            UIDataGridViewCellStyle8.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.uiDataGridView1.RowsDefaultCellStyle = UIDataGridViewCellStyle8;
            this.uiDataGridView1.SelectedIndex = -1;
            this.uiDataGridView1.Size = new Size(483, 204);
            this.uiDataGridView1.StripeOddColor = Color.FromArgb(235, 243, 255);
            this.uiDataGridView1.TabIndex = 3;
            // 
            // taskNameColumn
            // 
            taskNameColumn.DataPropertyName = "taskName";
            taskNameColumn.HeaderText = "购买数量";
            taskNameColumn.MinimumWidth = 8;
            taskNameColumn.Name = "taskName";
            taskNameColumn.ReadOnly = true;
            taskNameColumn.Width = 200;
            // 
            // ruleNameColumn
            // 
            ruleNameColumn.DataPropertyName = "ruleName";
            ruleNameColumn.HeaderText = "优惠折扣";
            ruleNameColumn.MinimumWidth = 8;
            ruleNameColumn.Name = "ruleName";
            ruleNameColumn.ReadOnly = true;
            ruleNameColumn.Width = 130;
            // 
            // ruleUVColumn
            // 
            ruleUVColumn.DataPropertyName = "sendDays";
            ruleUVColumn.HeaderText = "赠送月数";
            ruleUVColumn.MinimumWidth = 8;
            ruleUVColumn.Name = "sendDays";
            ruleUVColumn.ReadOnly = true;
            ruleUVColumn.Width = 150;
            // 
            // ShowDiscountPage
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(526, 258);
            this.Controls.Add(this.uiDataGridView1);
            this.Name = "ShowDiscountPage";
            this.Text = "优惠明细";
            this.Controls.SetChildIndex(this.pnlBtm, 0);
            this.Controls.SetChildIndex(this.uiDataGridView1, 0);
            this.pnlBtm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.uiDataGridView1).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Sunny.UI.UIDataGridView uiDataGridView1;
        private DataGridViewTextBoxColumn taskNameColumn;
        private DataGridViewTextBoxColumn ruleNameColumn;
        private DataGridViewTextBoxColumn ruleUVColumn;
    }
}
