/*
 * Shows device authorization records in a read-only grid inside an edit-form dialog whose OK and
 * Cancel buttons are hidden. The constructor runs InitializeComponent, which creates nine text
 * columns whose Name and DataPropertyName are both TpDevAuth constants. SetGridData must come
 * after it, because it binds a DataTable with the same column names and then hides columns by
 * those names. The product kind passed to SetGridData picks the dialog title and which columns
 * stay visible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text.Json;
using System.Windows.Forms;
using App;
using Sunny.UI;
using EVVEZO.Common;
using EVVEZO.Common.HardCode;
using BriveVel.Commons;
using BriveVel.Entities;

namespace EVVEZO.Pages.Auth
{
    public class DevAuthPage : UIEditForm
    {
        private System.ComponentModel.IContainer components;
        private UIDataGridView uiDataGridView1;
        /// <summary>
        /// These column fields are used only while the grid is built; SetGridData reaches the same
        /// columns through the Columns indexer by name.
        /// </summary>
        private DataGridViewTextBoxColumn colProductNo;
        private DataGridViewTextBoxColumn colProductName;
        private DataGridViewTextBoxColumn colPurchasePoints;
        private DataGridViewTextBoxColumn colAdjustPoints;
        private DataGridViewTextBoxColumn colAuthPoints;
        private DataGridViewTextBoxColumn colValidityBeginTime;
        private DataGridViewTextBoxColumn colValidityEndTime;
        private DataGridViewTextBoxColumn colIsEnabled;
        private DataGridViewTextBoxColumn colCreateTime;

        public DevAuthPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the grid with one row per licence and hides the columns that do not apply to the
        /// product kind. A null list leaves the grid and title unchanged; an empty list gives an
        /// empty grid. Other product kinds show every column and keep the default title.
        /// </summary>
        public void SetGridData(List<TP_DevAuthorization> devAuthList, ProductTypeEnum pt)
        {
            // Columns hidden here are never made visible again, so calling this twice with
            // different kinds keeps both sets hidden.
            if (devAuthList != null)
            {
                // A new table is built on each call, so binding it replaces every row shown before
                // rather than adding to them.
                DataTable data = new DataTable();
                // Point columns are typed int so the null-to-0 values stay numeric; time and
                // status columns are strings because their values are formatted before they are
                // added.
                Type intType = typeof(int);
                Type strType = typeof(string);
                data.Columns.Add(TpDevAuth.PRODUCTNO, strType);
                data.Columns.Add(TpDevAuth.PRODUCTNAME, strType);
                data.Columns.Add(TpDevAuth.PURCHASEPOINTS, intType);
                data.Columns.Add(TpDevAuth.ADJUSTPOINTS, intType);
                data.Columns.Add(TpDevAuth.AUTHPOINTS, intType);
                data.Columns.Add(TpDevAuth.AUTHORIZATIONVALIDITYBEGINTIME, strType);
                data.Columns.Add(TpDevAuth.AUTHORIZATIONVALIDITYENDTIME, strType);
                data.Columns.Add(TpDevAuth.ISENABLED, strType);
                data.Columns.Add(TpDevAuth.CREATETIME, strType);
                foreach (var item in devAuthList)
                {
                    // Values must follow the DataTable column order above. Null point counts show
                    // as 0, null validity times leave the cell empty, and any IsEnabled other than
                    // 1, including null, shows as invalid.
                    data.Rows.Add(item.ProductNo,
                        item.ProductName,
                        item.PurchasePoints ?? 0,
                        item.AdjustPoints ?? 0,
                        item.AuthPoints ?? 0,
                        item.AuthorizationValidityBeginTime?.ToString(StrFormat.DateTimeFormat),
                        item.AuthorizationValidityEndTime?.ToString(StrFormat.DateTimeFormat),
                        (item.IsEnabled ?? 0) == 1 ? StrFormat.NormalTxt : StrFormat.InvalidTxt,
                        item.CreateTime.ToString(StrFormat.TimeFormat));
                }
                // The DataTable column names match each designer column's DataPropertyName, so
                // rows bind to the predefined columns instead of generating new ones; renaming a
                // TpDevAuth constant on one side only leaves that column empty.
                uiDataGridView1.DataSource = data;
                uiDataGridView1.AutoGenerateColumns = false;
                if (pt == ProductTypeEnum.CountSale)
                {
                    // For CountSale six columns stay visible: number, name, the three point
                    // columns and create time.
                    this.Text = $"{OperInterface.AuthSMTRobotText}";
                    // Columns are looked up by Name, which the designer sets to the same TpDevAuth
                    // constants; a missing name makes the indexer return null and this line throw.
                    uiDataGridView1.Columns[TpDevAuth.AUTHORIZATIONVALIDITYBEGINTIME].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.AUTHORIZATIONVALIDITYENDTIME].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.ISENABLED].Visible = false;
                }
                else if (pt == ProductTypeEnum.DurationSale)
                {
                    this.Text = $"{OperInterface.AuthLaserText}";
                    // For DurationSale five columns stay visible: number, name, both validity
                    // times and create time.
                    uiDataGridView1.Columns[TpDevAuth.PURCHASEPOINTS].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.ADJUSTPOINTS].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.AUTHPOINTS].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.ISENABLED].Visible = false;
                }
                else if (pt == ProductTypeEnum.FeatureSale)
                {
                    // For FeatureSale four columns stay visible: number, name, status and create
                    // time; setting the title after the columns are hidden changes nothing.
                    uiDataGridView1.Columns[TpDevAuth.PURCHASEPOINTS].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.ADJUSTPOINTS].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.AUTHPOINTS].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.AUTHORIZATIONVALIDITYBEGINTIME].Visible = false;
                    uiDataGridView1.Columns[TpDevAuth.AUTHORIZATIONVALIDITYENDTIME].Visible = false;
                    this.Text = $"{OperInterface.AuthRobotText}";
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on a disposing call and only when it is set;
            // base.Dispose runs in every case, so the grid and the base form's controls are still
            // released.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended, and the grid is held in BeginInit, while styles and columns are
        /// set; both are resumed at the end. The grid forbids adding rows, deleting rows and
        /// editing cells, but lets the user reorder columns. The base form's bottom panel and its
        /// buttons are hidden, so the dialog has no confirm action.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();
            uiDataGridView1 = new UIDataGridView();
            colProductNo = new DataGridViewTextBoxColumn();
            colProductName = new DataGridViewTextBoxColumn();
            colPurchasePoints = new DataGridViewTextBoxColumn();
            colAdjustPoints = new DataGridViewTextBoxColumn();
            colAuthPoints = new DataGridViewTextBoxColumn();
            colValidityBeginTime = new DataGridViewTextBoxColumn();
            colValidityEndTime = new DataGridViewTextBoxColumn();
            colIsEnabled = new DataGridViewTextBoxColumn();
            colCreateTime = new DataGridViewTextBoxColumn();
            pnlBtm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)uiDataGridView1).BeginInit();
            SuspendLayout();
            // 
            // pnlBtm
            // 
            pnlBtm.Location = new Point(1, 194);
            pnlBtm.Size = new Size(921, 10);
            pnlBtm.Visible = false;
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(793, 12);
            btnCancel.Visible = false;
            // 
            // btnOK
            // 
            btnOK.Location = new Point(678, 12);
            btnOK.Visible = false;
            // 
            // uiDataGridView1
            // 
            uiDataGridView1.AllowUserToAddRows = false;
            uiDataGridView1.AllowUserToDeleteRows = false;
            uiDataGridView1.AllowUserToOrderColumns = true;
            alternatingStyle.BackColor = Color.FromArgb(235, 243, 255);
            uiDataGridView1.AlternatingRowsDefaultCellStyle = alternatingStyle;
            uiDataGridView1.BackgroundColor = Color.White;
            uiDataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.FromArgb(80, 160, 255);
            headerStyle.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            headerStyle.ForeColor = Color.White;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            uiDataGridView1.ColumnHeadersDefaultCellStyle = headerStyle;
            uiDataGridView1.ColumnHeadersHeight = 32;
            uiDataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            uiDataGridView1.Columns.AddRange(new DataGridViewColumn[] { colProductNo, colProductName, colPurchasePoints, colAdjustPoints, colAuthPoints, colValidityBeginTime, colValidityEndTime, colIsEnabled, colCreateTime });
            defaultStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultStyle.BackColor = SystemColors.Window;
            defaultStyle.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            defaultStyle.ForeColor = Color.FromArgb(48, 48, 48);
            defaultStyle.SelectionBackColor = SystemColors.Highlight;
            defaultStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultStyle.WrapMode = DataGridViewTriState.False;
            uiDataGridView1.DefaultCellStyle = defaultStyle;
            uiDataGridView1.EnableHeadersVisualStyles = false;
            uiDataGridView1.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiDataGridView1.GridColor = Color.FromArgb(80, 160, 255);
            uiDataGridView1.Location = new Point(4, 47);
            uiDataGridView1.Name = StringTable.DevAuthGridName();
            uiDataGridView1.ReadOnly = true;
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(235, 243, 255);
            rowHeaderStyle.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            rowHeaderStyle.ForeColor = Color.FromArgb(48, 48, 48);
            rowHeaderStyle.SelectionBackColor = Color.FromArgb(80, 160, 255);
            rowHeaderStyle.SelectionForeColor = Color.White;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            uiDataGridView1.RowHeadersDefaultCellStyle = rowHeaderStyle;
            uiDataGridView1.RowHeadersVisible = false;
            uiDataGridView1.RowHeadersWidth = 62;
            rowsStyle.BackColor = Color.White;
            rowsStyle.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiDataGridView1.RowsDefaultCellStyle = rowsStyle;
            uiDataGridView1.SelectedIndex = -1;
            uiDataGridView1.Size = new Size(915, 149);
            uiDataGridView1.StripeOddColor = Color.FromArgb(235, 243, 255);
            uiDataGridView1.TabIndex = 2;
            // 
            // colProductNo
            // 
            colProductNo.DataPropertyName = TpDevAuth.PRODUCTNO;
            colProductNo.HeaderText = StringTable.ProductNoHeader();
            colProductNo.MinimumWidth = 8;
            colProductNo.Name = TpDevAuth.PRODUCTNO;
            colProductNo.ReadOnly = true;
            colProductNo.Width = 120;
            // 
            // colProductName
            // 
            colProductName.DataPropertyName = TpDevAuth.PRODUCTNAME;
            colProductName.HeaderText = StringTable.ProductNameHeader();
            colProductName.MinimumWidth = 8;
            colProductName.Name = TpDevAuth.PRODUCTNAME;
            colProductName.ReadOnly = true;
            colProductName.Width = 130;
            // 
            // colPurchasePoints
            // 
            colPurchasePoints.DataPropertyName = TpDevAuth.PURCHASEPOINTS;
            colPurchasePoints.HeaderText = StringTable.PurchasePointsHeader();
            colPurchasePoints.MinimumWidth = 8;
            colPurchasePoints.Name = TpDevAuth.PURCHASEPOINTS;
            colPurchasePoints.ReadOnly = true;
            colPurchasePoints.Width = 150;
            // 
            // colAdjustPoints
            // 
            colAdjustPoints.DataPropertyName = TpDevAuth.ADJUSTPOINTS;
            colAdjustPoints.HeaderText = StringTable.AdjustPointsHeader();
            colAdjustPoints.MinimumWidth = 8;
            colAdjustPoints.Name = TpDevAuth.ADJUSTPOINTS;
            colAdjustPoints.ReadOnly = true;
            colAdjustPoints.Width = 150;
            // 
            // colAuthPoints
            // 
            colAuthPoints.DataPropertyName = TpDevAuth.AUTHPOINTS;
            colAuthPoints.HeaderText = StringTable.AuthPointsHeader();
            colAuthPoints.MinimumWidth = 8;
            colAuthPoints.Name = TpDevAuth.AUTHPOINTS;
            colAuthPoints.ReadOnly = true;
            colAuthPoints.Width = 150;
            // 
            // colValidityBeginTime
            // 
            colValidityBeginTime.DataPropertyName = TpDevAuth.AUTHORIZATIONVALIDITYBEGINTIME;
            colValidityBeginTime.HeaderText = StringTable.ValidityBeginTimeHeader();
            colValidityBeginTime.MinimumWidth = 8;
            colValidityBeginTime.Name = TpDevAuth.AUTHORIZATIONVALIDITYBEGINTIME;
            colValidityBeginTime.ReadOnly = true;
            colValidityBeginTime.Width = 180;
            // 
            // colValidityEndTime
            // 
            colValidityEndTime.DataPropertyName = TpDevAuth.AUTHORIZATIONVALIDITYENDTIME;
            colValidityEndTime.HeaderText = StringTable.ValidityEndTimeHeader();
            colValidityEndTime.MinimumWidth = 8;
            colValidityEndTime.Name = TpDevAuth.AUTHORIZATIONVALIDITYENDTIME;
            colValidityEndTime.ReadOnly = true;
            colValidityEndTime.Width = 180;
            // 
            // colIsEnabled
            // 
            colIsEnabled.DataPropertyName = TpDevAuth.ISENABLED;
            colIsEnabled.HeaderText = StringTable.IsEnabledHeader();
            colIsEnabled.MinimumWidth = 8;
            colIsEnabled.Name = TpDevAuth.ISENABLED;
            colIsEnabled.ReadOnly = true;
            colIsEnabled.Width = 150;
            // 
            // colCreateTime
            // 
            colCreateTime.DataPropertyName = TpDevAuth.CREATETIME;
            colCreateTime.HeaderText = StringTable.CreateTimeHeader();
            colCreateTime.MinimumWidth = 8;
            colCreateTime.Name = TpDevAuth.CREATETIME;
            colCreateTime.ReadOnly = true;
            colCreateTime.Width = 170;
            // 
            // DevAuthPage
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(923, 207);
            Controls.Add(uiDataGridView1);
            Name = StringTable.DevAuthFormName();
            Text = StringTable.DevAuthFormText();
            Controls.SetChildIndex(pnlBtm, 0);
            Controls.SetChildIndex(uiDataGridView1, 0);
            pnlBtm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)uiDataGridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
