/*
 * Fills a read-only grid with the discount tiers of one product. SetGridData turns each
 * ProductDiscountSettingModel into one row of three text cells: the quantity range, the discount
 * as a percentage, and the gift amount with its unit. The rows go into a DataTable whose column
 * names match the DataPropertyName of the designer's grid columns. A null list leaves the grid
 * untouched.
 */
using System.Data;
using Sunny.UI;
using BriveVel.Authorization;
using BriveVel.Commons;

namespace EVVEZO.Pages.Auth
{
    public partial class ShowDiscountPage : UIEditForm
    {
        public ShowDiscountPage()
        {
            InitializeComponent();
        }

        public void SetGridData(List<ProductDiscountSettingModel> discountList, ProductTypeEnum productType)
        {
            if (discountList != null)
            {
                string productTypeName = string.Empty;

                // This label is put into every row's range text; for any other product type it
                // stays empty.
                if (productType == ProductTypeEnum.CountSale)
                    productTypeName = $"保护点";
                else if (productType == ProductTypeEnum.DurationSale)
                    productTypeName = $"数控系统";

                DataTable dataTable = new DataTable();
                var colType = typeof(string);
                dataTable.Columns.Add("taskName", colType);
                dataTable.Columns.Add("ruleName", colType);
                dataTable.Columns.Add("sendDays", colType);

                foreach (var item in discountList)
                {
                    string sendDurationTypeName = string.Empty;

                    // The gift unit depends on the product type. For count sales, PointType 1
                    // means months and 2 means percent. For duration sales, DurationType picks one
                    // of four suffixes. Any other code leaves the cell empty.
                    if (productType == ProductTypeEnum.CountSale)
                    {
                        if (item.PointType == 1)
                            sendDurationTypeName = $"{item.GiftCount}月";
                        else if (item.PointType == 2)
                            sendDurationTypeName = $"{item.GiftCount}%";
                    }
                    else if (productType == ProductTypeEnum.DurationSale)
                    {
                        if (item.DurationType == 1)
                            sendDurationTypeName = $"{item.GiftCount}月";
                        else if (item.DurationType == 2)
                            sendDurationTypeName = $"{item.GiftCount}年";
                        else if (item.DurationType == 3)
                            sendDurationTypeName = $"{item.GiftCount}月试用";
                        else if (item.DurationType == 4)
                            sendDurationTypeName = $"{item.GiftCount}小试用";
                    }

                    // The end of the range falls back to an infinity label when EndCount is null.
                    // The discount is multiplied by 100 and rounded to two decimals, so BeginCount
                    // 10, EndCount null and Discount 0.85 give a range from 10 to the infinity
                    // label and the text "85%".
                    dataTable.Rows.Add($"{item.BeginCount}个{productTypeName}至{(item.EndCount == null ? "正无穷" : item.EndCount.Value.ToString())}",
                        $"{Math.Round(item.Discount * 100, 2)}%", sendDurationTypeName);
                }

                // The grid matches cells to columns by DataPropertyName, so the three column names
                // added above must stay in step with the designer.
                uiDataGridView1.DataSource = dataTable;
                uiDataGridView1.AutoGenerateColumns = false;
            }
        }
    }
}
