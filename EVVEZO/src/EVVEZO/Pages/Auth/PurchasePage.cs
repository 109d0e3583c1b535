/*
 * A modal purchase form that lists the products in productModel and lets the user pick one and a
 * quantity. It shows the computed price, gifts and validity period, then runs the confirmation and
 * payment dialogs. Choosing a row in cbeMainList fills the detail labels and writes a default
 * quantity into txtBuyNumber, which fires txtBuyNumber_TextChanged. That handler recomputes every
 * price label from the unit price and the first matching discount tier. btnOK_Click rechecks the
 * product against the authorization service, reads the numbers back out of those labels, builds a
 * PostPayModel and hands it to the payment dialog. On success PayStatus and PayRecordId are set
 * and the form closes with DialogResult.OK.
 */
using System.Data;
using Autofac;
using NLog;
using Sunny.UI;
using App;
using EVVEZO.Pages;
using EVVEZO.Common;
using static EVVEZO.Pages.Auth.ChangeMacPage;
using EVVEZO_Interface.Authorization;
using BriveVel.Authorization;
using BriveVel.Commons;

namespace EVVEZO.Pages.Auth
{

    /// <summary>
    /// 购买
    /// </summary>
    public class PurchasePage : UIEditForm
    {
        /// <summary>
        /// Source of the product list and its discount tiers, read by the constructor and by the
        /// selection, price and submit handlers.
        /// </summary>
        private readonly ProductModel productModel;
        /// <summary>
        /// Supplies the latest duration end date and whether a one-time product's function is
        /// already open.
        /// </summary>
        private readonly ITP_DevAuthorizationService devAuthorizationService;
        /// <summary>
        /// Used for pending-order counts and the last contact info, and passed on to the payment
        /// dialog.
        /// </summary>
        private readonly IPayRecordService payRecordService;
        /// <summary>
        /// Fetches the server's current copy of a product before submitting, and is also passed to
        /// the payment dialog.
        /// </summary>
        private readonly AuthorizationApiUtil authorizationApiUtil;
        /// <summary>
        /// Runs the authorization sync in SyncAuth.
        /// </summary>
        private readonly AuthorizationUtil authorizationUtil;
        /// <summary>
        /// Copied into the DeviceId of each pay record built in btnOK_Click.
        /// </summary>
        private readonly string deviceId;
        
        /// <summary>
        /// 支付状态
        /// </summary>
        public PayStatusEnum? PayStatus { get; protected set; } = null;

        /// <summary>
        /// 支付记录ID
        /// </summary>
        public string PayRecordId { get; protected set; } = null;

        /// <summary>
        /// Cached start date for duration products. GetMaxDurationEndTime computes it once and then
        /// reuses it for the page's lifetime, even if a different product is selected later.
        /// </summary>
        DateTime? beginDate = null;

        /// <summary>
        /// Set for the whole of btnOK_Click, so a second click while the first is still awaiting is
        /// ignored.
        /// </summary>
        private bool isSubmitting = false;

        /// <summary>
        /// 最大时长
        /// </summary>
        /// <returns></returns>
        async Task<DateTime> GetMaxDurationEndTime()
        {
            // Only the first call queries the service; later calls return the cached value. The
            // begin date is the day after the latest existing end date, unless the current date is
            // already past that day, in which case the current date is used.
            if (!beginDate.HasValue)
            {
                var maxDurationEndTime = await devAuthorizationService.GetMaxDurationEndTimeAsync();
                // productModel.currentDate takes precedence over the local clock. Time of day is
                // dropped so the comparisons and the yyyy-MM-dd display work on whole days.
                DateTime currentDate = productModel.currentDate.HasValue ? productModel.currentDate.Value.Date : DateTime.Now.Date;
                // Example: latest end on day D with current date D+1 gives D+1, because D+1 is not
                // later than D+1. Current date D+3 is later, so the begin date becomes D+3.
                if(!maxDurationEndTime.HasValue)
                {
                    // No earlier duration authorization exists, so the period starts on the
                    // current date.
                    beginDate = currentDate;
                }
                else if (currentDate.Date > maxDurationEndTime.Value.AddDays(1))
                {
                    beginDate = currentDate;
                }
                else
                {
                    beginDate = maxDurationEndTime.Value.AddDays(1);
                }
            }
            return beginDate.Value;
        }

        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Product number of the current selection, or empty when nothing valid is selected. The
        /// filter, price and submit handlers look the product up by this value with First(), which
        /// throws if it is absent from productSettingList.
        /// </summary>
        public string SelectedProductNo = string.Empty;
        /// <summary>
        /// In the shown code only ResetPrice writes this, setting it back to its initial -1.
        /// </summary>
        public int beginToEndDays = -1;

        /// <summary>
        /// 购买
        /// </summary>
        /// <param name="productModel"></param>
        /// <param name="devAuthorizationService"></param>
        /// <param name="payRecordService"></param>
        /// <param name="authorizationApiUtil"></param>
        /// <param name="authorizationUtil"></param>
        /// <param name="deviceId"></param>
        public PurchasePage(ProductModel productModel, ITP_DevAuthorizationService devAuthorizationService, IPayRecordService payRecordService, AuthorizationApiUtil authorizationApiUtil, AuthorizationUtil authorizationUtil, string deviceId)
        {
            // Designer setup must run first so the controls exist before DefaultBindValue and the
            // grid setup touch them.
            InitializeComponent();

            this.productModel = productModel;
            this.devAuthorizationService = devAuthorizationService;
            this.payRecordService = payRecordService;
            this.authorizationApiUtil = authorizationApiUtil;
            this.authorizationUtil = authorizationUtil;
            this.deviceId = deviceId;

            //绑定默认数据
            DefaultBindValue();

            // The second argument of each AddColumn is the DataTable column name bound below, so
            // the two sets of names must stay in step. The first argument is the grid column name
            // that cbeMainList_ValueChanged reads cells by.
            cbeMainList.DataGridView.Init();
            cbeMainList.ItemSize = new Size(600, 240);
            cbeMainList.DataGridView.AddColumn(TextConst.PRODUCT_NO, TextConst.PRODUCT_NO_TIP, 120);
            cbeMainList.DataGridView.AddColumn(TextConst.PRODUCT_NAME, TextConst.PRODUCT_NAME_TIP, 100);
            cbeMainList.DataGridView.AddColumn(TextConst.PRODUCT_TYPE, TextConst.PRODUCT_TYPE_TIP, 100);
            cbeMainList.DataGridView.AddColumn(TextConst.PRODUCT_DESCRIBE, TextConst.PRODUCT_DESCRIBE_TIP, 160);
            cbeMainList.DataGridView.AddColumn(TextConst.UNIT_PRICE, TextConst.UNIT_PRICE_TIP, 120);
            cbeMainList.DataGridView.ReadOnly = true;

            // All columns are strings, so the price column holds the formatted text from
            // GetPriceText rather than a number.
            DataTable dt = new DataTable();
            Type type = typeof(string);
            dt.Columns.Add(TextConst.PRODUCT_NO_TIP, type);
            dt.Columns.Add(TextConst.PRODUCT_NAME_TIP, type);
            dt.Columns.Add(TextConst.PRODUCT_TYPE_TIP, type);
            dt.Columns.Add(TextConst.PRODUCT_DESCRIBE_TIP, type);
            dt.Columns.Add(TextConst.UNIT_PRICE_TIP, type);

            // With no model or no product list the grid is bound to an empty table.
            if (productModel != null && productModel.productSettingList != null)
            {
                //产品类型 1点数、2时长、3一次性
                Dictionary<int, string> productTypeStyle = new Dictionary<int, string>();
                productTypeStyle.Add(1, TextConst.PRODUCT_TYPE_POINT);
                productTypeStyle.Add(2, TextConst.PRODUCT_TYPE_TIME);
                productTypeStyle.Add(3, TextConst.PRODUCT_TYPE_ONCE);

                foreach (var item in productModel.productSettingList)
                {
                    // Product types other than 1, 2 and 3 show an empty type cell.
                    dt.Rows.Add(item.ProductNo, item.ProductName, (productTypeStyle.Keys.Contains(item.ProductType) ? productTypeStyle[item.ProductType] : string.Empty),
                        item.ProductDescribe, GetPriceText(item));
                }
            }
            cbeMainList.DataGridView.DataSource = dt;
            // Makes the product-name column the one the drop-down filters on.
            cbeMainList.FilterColumnName = TextConst.PRODUCT_NAME;
        }

        /// <summary>
        /// 同步授权
        /// </summary>
        public async Task SyncAuth()
        {
            // Each returned tip is shown as its own dialog, one after another. Serial-number
            // generation failures are shown as warnings and all other tips as errors. An empty
            // list shows nothing.
            List<TipModel> list = await authorizationUtil.Authorization(StringTable.GetString5());

            foreach (var item in list)
            {
                if(item.TipCode == TipCodeEnum.FailedGenerateSerialNumber)
                {
                    FormEx.ShowWarningDialog2(this, item.TipInfo);
                }
                else
                {
                    FormEx.ShowErrorDialog2(this, item.TipInfo);
                }
            }
        }

        /// <summary>
        /// 价格
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private string GetPriceText(ProductSettingModel item)
        {
            // Builds the price text for the grid and the payment-ratio label. Point products give
            // unit price plus the point unit. Duration products give unit price, the per-unit
            // text, the duration count and its unit. One-time products give price plus the
            // currency unit. Unknown product or duration types give an empty string. Example:
            // UnitPrice 30, DurationOfEffect 1, DurationType 3 yields 30, PRODUCT_YUAN_PER_DAY, 1
            // and MONTH_ON joined together.
            string shopCustomerPrice = string.Empty;
            //产品类型 1点数、2时长、3一次性
            if (item.ProductType == 1)
            {
                shopCustomerPrice = item.UnitPrice.ToString() + TextConst.POINT;
            }
            else if (item.ProductType == 2)
            {
                if (item.DurationType == 1)
                {
                    shopCustomerPrice = $"{item.UnitPrice}{TextConst.PRODUCT_YUAN_PER_DAY}{item.DurationOfEffect}{TextConst.DAY}";
                }
                else if (item.DurationType == 2)
                {
                    shopCustomerPrice = $"{item.UnitPrice}{TextConst.PRODUCT_YUAN_PER_DAY}{item.DurationOfEffect}{TextConst.WEEK}";
                }
                else if (item.DurationType == 3)
                {
                    shopCustomerPrice = $"{item.UnitPrice}{TextConst.PRODUCT_YUAN_PER_DAY}{item.DurationOfEffect}{TextConst.MONTH_ON}";
                }
                else if (item.DurationType == 4)
                {
                    shopCustomerPrice = $"{item.UnitPrice}{TextConst.PRODUCT_YUAN_PER_DAY}{item.DurationOfEffect}{TextConst.YEAR}";
                }
            }
            else if (item.ProductType == 3)
            {
                shopCustomerPrice = item.UnitPrice.ToString() + TextConst.PRODUCT_YUAN;
            }
            return shopCustomerPrice;
        }

        /// <summary>
        /// 绑定默认数据
        /// </summary>
        private void DefaultBindValue()
        {
            // Clears every detail and price label and hides the tags that apply only to some
            // product types, so the page opens with nothing selected.
            this.btnFilterProduct.Visible = false;

            uiLblProductName.Text = string.Empty;
            uiLblProductType.Text = string.Empty;
            uiLblPaymentRatio.Text = string.Empty;
            uiLblProductDescribe.Text = string.Empty;
            txtBuyNumber.Text = string.Empty;
            lblValidityNumber.Text = string.Empty;
            uiLblGiftPoints.Text = string.Empty;
            uiStartTime.Text = string.Empty;
            uiLblEndTime.Text = string.Empty;
            uiLblPayablePrice.Text = string.Empty;
            uiLblDiscountAmount.Text = string.Empty;
            uiLblActualPayPrice.Text = string.Empty;
            lblEndTime.Visible = false;
            lblGiftPointsTag.Visible = false;
            lblDiscountAmountTag.Visible = false;
        }

        /// <summary>
        /// 过滤产品显示合约价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFilterProduct_Click(object sender, EventArgs e)
        {
            // Tiers are ordered by SortNo, the same order the price calculation uses.
            List<ProductDiscountSettingModel> list = productModel.productDiscountSettingList.Where(x => x.ProductNo == SelectedProductNo).OrderBy(x => x.SortNo).ToList();
            ProductTypeEnum? productType = null;
            // First() throws if the selected number is not in the product list. Only point (1) and
            // duration (2) products map to a discount view, so a one-time product falls into the
            // warning below.
            int type = productModel.productSettingList.Where(x => x.ProductNo == SelectedProductNo).Select(x => x.ProductType).First();
            if (type == 1) { productType = ProductTypeEnum.CountSale; }
            else if (type == 2) { productType = ProductTypeEnum.DurationSale; }

            if(list.Count == 0 || !productType.HasValue)
            {
                FormEx.ShowWarningDialog(this, TextConst.NO_EXISTS_CONTRACT_PRICE_INFO);
                return;
            }

            // The discount dialog is modal and is disposed when it closes.
            using (ShowDiscountPage frm = new ShowDiscountPage())
            {
                frm.Render();
                frm.SetGridData(list, productType.Value);
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// 当前选择的产品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void cbeMainList_ValueChanged(object sender, object e)
        {
            // Every selection change first clears all detail, quantity and price fields and
            // restores the tags and layout a point or duration product expects, before the new row
            // is applied.
            SelectedProductNo = string.Empty;
            cbeMainList.Text = string.Empty;
            this.btnFilterProduct.Visible = false;
            uiLblProductName.Text = string.Empty;
            uiLblProductType.Text = string.Empty;
            uiLblPaymentRatio.Text = string.Empty;
            uiLblProductDescribe.Text = string.Empty;
            lblBuyNumber.Visible = true;
            // Clearing the quantity raises txtBuyNumber_TextChanged. That handler sees empty text
            // and calls ResetPrice before it checks the selection, so no warning appears here.
            this.txtBuyNumber.Text = string.Empty;
            this.txtBuyNumber.Visible = true;
            lblValidityNumber.Text = string.Empty;
            lblGiftPointsTag.Visible = false;
            uiLblGiftPoints.Text = string.Empty;

            lblStartTime.Text = TextConst.PRODUCT_CUSTOMER_KEY;
            uiStartTime.Text = string.Empty;
            lblEndTime.Visible = false;
            uiLblEndTime.Text = string.Empty;

            lblPayablePriceTag.Visible = true;
            uiLblPayablePrice.Text = string.Empty;
            lblDiscountAmountTag.Visible = false;
            uiLblDiscountAmount.Text = string.Empty;
            uiLblActualPayPrice.Text = string.Empty;
            // Moves the actual-price row back to its default height; one-time products move it up
            // into the hidden quantity row.
            lblActualPayPriceTag.Location = new Point(lblActualPayPriceTag.Location.X, 370);
            uiLblActualPayPrice.Location = new Point(uiLblActualPayPrice.Location.X, 370);

            // A null or non-row argument leaves the page cleared with no selection.
            if (e != null)
            {
                var dataGridViewRow = e as DataGridViewRow;
                if (dataGridViewRow != null)
                {
                    SelectedProductNo = dataGridViewRow.Cells[TextConst.PRODUCT_NO].Value?.ToString() ?? string.Empty;
                    // First() requires the row's product number to exist in productSettingList.
                    var selProductModel = productModel.productSettingList.Where(x => x.ProductNo == SelectedProductNo).First();
                    //产品类型 1点数、2时长、3一次性
                    if (selProductModel.ProductType == 3)
                    {
                        // One-time products are refused when their function is already open or a
                        // pending order exists. In either case the selection is cleared again and
                        // the fields stay blank.
                        var isOpen = await devAuthorizationService.IsOpenFunctionAsync(SelectedProductNo);
                        if (isOpen)
                        {
                            FormEx.ShowWarningDialog(this, TextConst.NO_CAN_CHANGE_DEV_FUNCTION_TIP, true);
                            SelectedProductNo = string.Empty;
                            return;
                        }
                        //检查是否有待充值的订单
                        var count = await payRecordService.PendingCountByProductNo(SelectedProductNo);
                        if (count > 0)
                        {
                            FormEx.ShowWarningDialog(this, TextConst.NO_CAN_CHANGE_DEV_FUNCTION_TIP2, true);
                            SelectedProductNo = string.Empty;
                            return;
                        }
                    }

                    // The drop-down text receives the product name, while uiLblProductName
                    // receives the product number.
                    cbeMainList.Text = selProductModel.ProductName;
                    uiLblProductName.Text = selProductModel.ProductNo;
                    uiLblPaymentRatio.Text = GetPriceText(selProductModel);
                    uiLblProductDescribe.Text = selProductModel.ProductDescribe;
                    if (selProductModel.ProductType == 1)
                    {
                        //显示产品过滤原价按钮
                        this.btnFilterProduct.Visible = true;

                        uiLblProductType.Text = TextConst.PRODUCT_TYPE_POINT;
                        lblValidityNumber.Text = TextConst.POINT;
                        lblGiftPointsTag.Visible = true;
                        lblDiscountAmountTag.Visible = true;
                        // Writing the minimum purchase count (0 when unset) raises
                        // txtBuyNumber_TextChanged, which fills the price labels. A value of 0 is
                        // treated as no quantity and clears them.
                        this.txtBuyNumber.Text = (selProductModel.MinPurchaseCount ?? 0).ToString();
                    }
                    else if (selProductModel.ProductType == 2)
                    {
                        //显示产品过滤原价按钮
                        this.btnFilterProduct.Visible = true;

                        uiLblProductType.Text = TextConst.PRODUCT_TYPE_TIME;
                        //选择时长 1按天计算、2按周计算、3按月计算、4按年计算。
                        if (selProductModel.DurationType == 1)
                        {
                            lblValidityNumber.Text = $"{TextConst.VALIDITY_NUMBER}{selProductModel.DurationOfEffect}{TextConst.DAY}";
                        }
                        else if (selProductModel.DurationType == 2)
                        {
                            lblValidityNumber.Text = $"{TextConst.VALIDITY_NUMBER}{selProductModel.DurationOfEffect}{TextConst.WEEK}";
                        }
                        else if (selProductModel.DurationType == 3)
                        {
                            lblValidityNumber.Text = $"{TextConst.VALIDITY_NUMBER}{selProductModel.DurationOfEffect}{TextConst.MONTH_ON}";
                        }
                        else if (selProductModel.DurationType == 4)
                        {
                            lblValidityNumber.Text = $"{TextConst.VALIDITY_NUMBER}{selProductModel.DurationOfEffect}{TextConst.YEAR}";
                        }
                        lblGiftPointsTag.Visible = true;

                        //开始时间，结束时间
                        lblStartTime.Text = StringTable.LoadString756();
                        // The start date must be in uiStartTime before the quantity is set below,
                        // because the TextChanged handler parses uiStartTime.Text to compute the
                        // end date.
                        DateTime beginDate = await GetMaxDurationEndTime();
                        uiStartTime.Text = beginDate.ToString("yyyy-MM-dd");
                        lblEndTime.Visible = true;
                        lblDiscountAmountTag.Visible = true;
                        this.txtBuyNumber.Text = (selProductModel.MinPurchaseCount ?? 0).ToString();
                    }
                    else if (selProductModel.ProductType == 3)
                    {
                        // One-time products have no quantity. The quantity row is hidden and the
                        // actual-price row moved up to its height, showing the unit price as the
                        // full amount.
                        uiLblProductType.Text = TextConst.PRODUCT_TYPE_ONCE;
                        lblBuyNumber.Visible = false;
                        this.txtBuyNumber.Visible = false;
                        lblStartTime.Text = string.Empty;
                        lblPayablePriceTag.Visible = false;

                        this.lblActualPayPriceTag.Location = new Point(this.lblActualPayPriceTag.Location.X, 227);
                        this.uiLblActualPayPrice.Location = new Point(this.uiLblActualPayPrice.Location.X, 227);
                        // btnOK_Click later parses this label back as both the payable and the
                        // actual price.
                        this.uiLblActualPayPrice.Text = selProductModel.UnitPrice.ToString() + TextConst.PRODUCT_YUAN;
                    }
                }
            }
        }

        /// <summary>
        /// 过滤产品显示合约价
        /// </summary>
        /// <param name="list"></param>
        /// <param name="buyNumber"></param>
        /// <returns></returns>
        private ProductDiscountSettingModel FilterProductDiscount(List<ProductDiscountSettingModel> list,int buyNumber)
        {
            // Returns the first tier, in list order, whose range contains buyNumber. BeginCount is
            // inclusive, EndCount is exclusive, and a null EndCount is open-ended. Example: a tier
            // from 10 to 20 matches 10 and 19 but not 9 or 20. Returns null when no tier matches,
            // including for an empty list.
            ProductDiscountSettingModel productDiscountSetting = null;
            foreach (var item in list)
            {
                if (item.BeginCount <= buyNumber)
                {
                    if (item.EndCount != null && item.EndCount.Value <= buyNumber)
                    {
                        continue;
                    }
                    productDiscountSetting = item;
                    break;
                }
            }
            return productDiscountSetting; 
        }

        /// <summary>
        /// 重置价格
        /// </summary>
        private void ResetPrice()
        {
            // Clears every computed label, including uiStartTime, which holds the total points for
            // point products and the start date for duration products. Clearing the box can
            // re-enter txtBuyNumber_TextChanged once with empty text.
            txtBuyNumber.Text = string.Empty;
            uiLblGiftPoints.Text = string.Empty;
            uiStartTime.Text = string.Empty;
            uiLblEndTime.Text = string.Empty;
            uiLblPayablePrice.Text = string.Empty;
            uiLblDiscountAmount.Text = string.Empty;
            uiLblActualPayPrice.Text = string.Empty;

            this.beginToEndDays = -1;
        }


        /// <summary>
        /// 购买数目变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void txtBuyNumber_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs on every edit of the quantity box, including programmatic writes from the
                // selection handler and ResetPrice.
                string txtBuyNumber = this.txtBuyNumber.Text;
                if (string.IsNullOrEmpty(txtBuyNumber))
                {
                    ResetPrice();
                    return;
                }

                // A quantity without a selected product shows a warning, refocuses the product
                // list and clears the prices.
                if (string.IsNullOrEmpty(SelectedProductNo))
                {
                    FormEx.ShowWarningDialog(this, TextConst.NO_SELECT_PRODUCT);
                    this.cbeMainList.Focus();

                    ResetPrice();
                    return;
                }


                // Non-numeric or out-of-range text throws here, and the catch below warns and
                // resets. Zero and negative counts just clear the prices.
                int authNo = Convert.ToInt32(txtBuyNumber);
                if (authNo <= 0)
                {
                    ResetPrice();
                    return;
                }

                //计算过滤原价
                var selProductModel = productModel.productSettingList.Where(x => x.ProductNo == SelectedProductNo).First();
                //过滤价格后产品
                var list = productModel.productDiscountSettingList.Where(x => x.ProductNo == SelectedProductNo).OrderBy(x => x.SortNo).ToList();

                ProductDiscountSettingModel productDiscountSetting = FilterProductDiscount(list, authNo);

                //产品类型 1点数、2时长、3一次性
                if (selProductModel.ProductType == 1)
                {
                    // Point products: payable is unit price times quantity, rounded to two
                    // decimals with midpoints away from zero. The discount is payable times (1 -
                    // Discount), rounded the same way. Example: price 2.5, quantity 3 and Discount
                    // 0.9 give payable 7.5, discount 0.75 and actual 6.75.
                    decimal payPrice = Convert.ToDecimal(Math.Round(selProductModel.UnitPrice * authNo, 2, MidpointRounding.AwayFromZero));
                    decimal discountAmount = 0M;
                    int btnPoints = 0;
                    if (productDiscountSetting != null)
                    {
                        discountAmount = Convert.ToDecimal(Math.Round(payPrice * (1 - productDiscountSetting.Discount), 2, MidpointRounding.AwayFromZero));
                        // Gift points are the tier's fixed GiftCount for PointType 1. For
                        // PointType 2 they are GiftCount percent of the quantity, rounded to a
                        // whole point: quantity 30 with GiftCount 10 gives 3. With no tier or
                        // another PointType they stay 0.
                        if (productDiscountSetting.PointType == 1)
                        {
                            btnPoints = productDiscountSetting.GiftCount;
                        }
                        else if (productDiscountSetting.PointType == 2)
                        {
                            btnPoints = Convert.ToInt32(Math.Round((0.01 * authNo * productDiscountSetting.GiftCount), 0, MidpointRounding.AwayFromZero));
                        }
                    }
                    this.uiLblGiftPoints.Text = btnPoints.ToString() + TextConst.POINT;
                    // uiStartTime is reused here to show the total points, quantity plus gift, and
                    // btnOK_Click parses it back as the purchased total.
                    this.uiStartTime.Text = (authNo + btnPoints).ToString() + TextConst.POINT;

                    this.uiLblPayablePrice.Text = payPrice.ToString() + TextConst.PRODUCT_YUAN;
                    this.uiLblDiscountAmount.Text = discountAmount.ToString() + TextConst.PRODUCT_YUAN;
                    this.uiLblActualPayPrice.Text = (payPrice - discountAmount).ToString() + TextConst.PRODUCT_YUAN;
                }
                else if (selProductModel.ProductType == 2)
                {
                    // Duration products: the end date is the start date plus quantity times
                    // DurationOfEffect units, minus one day so the range is inclusive. Example:
                    // DurationType 3, DurationOfEffect 1 and quantity 3, starting on the first of
                    // a month, end on the last day of the third month.
                    decimal payPrice = Convert.ToDecimal(Math.Round((selProductModel.UnitPrice * authNo), 2, MidpointRounding.AwayFromZero));
                    DateTime beginTime = Convert.ToDateTime(this.uiStartTime.Text);
                    // With an unknown DurationType the end date stays one day before the start.
                    DateTime endTime = beginTime.AddDays(-1);
                    // A missing DurationOfEffect counts as 0 units.
                    int unit = selProductModel.DurationOfEffect.HasValue ? selProductModel.DurationOfEffect.Value : 0;
                    if(selProductModel.DurationType == 1)
                    {
                        endTime = beginTime.AddDays(unit * authNo).AddDays(-1);
                    }
                    else if (selProductModel.DurationType == 2)
                    {
                        endTime = beginTime.AddDays(unit * 7 * authNo).AddDays(-1);
                    }
                    else if (selProductModel.DurationType == 3)
                    {
                        endTime = beginTime.AddMonths(unit * authNo).AddDays(-1);
                    }
                    else if (selProductModel.DurationType == 4)
                    {
                        endTime = beginTime.AddYears(unit * authNo).AddDays(-1);
                    }

                    decimal discountAmount = 0M;
                    // Without a matching tier the gift text is the zero-extension constant and the
                    // discount is zero.
                    string days = TextConst.EXTEND_ZERO_DAYS;
                    if (productDiscountSetting != null)
                    {
                        discountAmount = Convert.ToDecimal(Math.Round(payPrice * (1 - productDiscountSetting.Discount), 2, MidpointRounding.AwayFromZero));
                        // A matching tier discounts the price as for point products. It also
                        // extends the end date by GiftCount in the tier's own unit, which may
                        // differ from the product's unit; for example DurationType 1 with
                        // GiftCount 7 adds seven days.
                        if (productDiscountSetting.DurationType == 1)
                        {
                            endTime = endTime.AddDays(productDiscountSetting.GiftCount);
                            days = productDiscountSetting.GiftCount + TextConst.DAY;
                        }
                        else if(productDiscountSetting.DurationType == 2)
                        {
                            endTime = endTime.AddDays(productDiscountSetting.GiftCount * 7);
                            days = productDiscountSetting.GiftCount + TextConst.WEEK;
                        }
                        else if (productDiscountSetting.DurationType == 3)
                        {
                            endTime = endTime.AddMonths(productDiscountSetting.GiftCount);
                            days = productDiscountSetting.GiftCount + TextConst.MONTH_ON;
                        }
                        else if (productDiscountSetting.DurationType == 4)
                        {
                            endTime = endTime.AddYears(productDiscountSetting.GiftCount);
                            days = productDiscountSetting.GiftCount + TextConst.YEAR;
                        }
                    }
                    // btnOK_Click splits this text back into a number and a final unit character.
                    this.uiLblGiftPoints.Text = days;
                    this.uiLblEndTime.Text = endTime.ToString("yyyy-MM-dd");

                    this.uiLblPayablePrice.Text = payPrice.ToString() + TextConst.PRODUCT_YUAN;
                    this.uiLblDiscountAmount.Text = discountAmount.ToString() + TextConst.PRODUCT_YUAN;
                    this.uiLblActualPayPrice.Text = (payPrice - discountAmount).ToString() + TextConst.PRODUCT_YUAN;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the calculation is logged and shown as a warning with the
                // exception message, and the prices are cleared.
                logger.Error(ex, TextConst.PURCHASE_CALC_PAY_FAIL);
                FormEx.ShowWarningDialog2(this, TextConst.PURCHASE_CALC_PAY_FAIL + ex.Message, false);
                ResetPrice();
            }
        }

        /// <summary>
        /// 购买按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnOK_Click(object sender, EventArgs e)
        {
            // A click while a submission is still running keeps the form open and does nothing.
            // The finally block clears the flag on every exit path.
            if (isSubmitting) { this.DialogResult = DialogResult.None; return; }

            try
            {
                isSubmitting = true;
                //校验
                if (string.IsNullOrEmpty(SelectedProductNo))
                {
                    FormEx.ShowWarningDialog2(this, TextConst.NO_SELECT_PRODUCT);
                    // DialogResult.None keeps the modal form open so the user can correct the
                    // input, whereas the Cancel results further down close it.
                    this.DialogResult = DialogResult.None;
                    this.cbeMainList.Focus();
                    IsOK = false;
                    return;
                }

                //请求授权服务查找
                var serverProduct = await authorizationApiUtil.GetOneProductInfo(SelectedProductNo);
                //授权服务中不存在
                if (serverProduct == null)
                {
                    // The server copy is fetched on every submit. A null result means the product
                    // no longer exists there, and the form closes with Cancel.
                    FormEx.ShowErrorDialog2(this, TextConst.PURCHASE_CALC_PAY_PRODUCT_NO_EXISTS);
                    this.DialogResult = DialogResult.Cancel;
                    IsOK = false;
                    return;
                }

                // The local product and its tiers, sorted as in the price calculation, are
                // compared against the server copy, whose first product entry is taken as the
                // match.
                var selProductModel = productModel.productSettingList.Where(x => x.ProductNo == SelectedProductNo).First();
                var filterList = productModel.productDiscountSettingList.Where(x => x.ProductNo == SelectedProductNo).OrderBy(x => x.SortNo).ToList();

                //判断价格是否有变更
                var selServerProd = serverProduct.productSettingList.First();
                // Any difference in type, purchase limits, unit price, duration or tiers closes
                // the form with Cancel instead of charging a stale price.
                if (PriceChanged(selProductModel, selServerProd, filterList, serverProduct.productDiscountSettingList))
                {
                    FormEx.ShowErrorDialog2(this, TextConst.PURCHASE_CALC_PAY_PRICE_CHANGE);
                    this.DialogResult = DialogResult.Cancel;
                    IsOK = false;
                    return;
                }

                // Summary text for the confirmation and payment dialogs. It holds the total points
                // for point products, the start and end dates joined by FROM_TO_ENG for duration
                // products, and stays empty for one-time products.
                string durationEndTime = string.Empty;

                //产品类型 1点数、2时长、3一次性
                if (selProductModel.ProductType == 1)
                {
                    // Point products need a positive quantity; an empty or zero box moves focus
                    // back to it.
                    if (string.IsNullOrEmpty(this.txtBuyNumber.Text) || Convert.ToInt32(this.txtBuyNumber.Text) <= 0)
                    {
                        FormEx.ShowWarningDialog2(this, TextConst.NO_SELECT_BUY_NUMBER);
                        this.DialogResult = DialogResult.None;
                        this.txtBuyNumber.Focus();
                        IsOK = false;
                        return;
                    }

                    durationEndTime = uiStartTime.Text;
                }
                else if (selProductModel.ProductType == 2)
                {
                    // Duration products are checked through the end-date label, which is empty
                    // whenever the quantity was cleared or rejected.
                    if (string.IsNullOrEmpty(this.uiLblEndTime.Text))
                    {
                        FormEx.ShowWarningDialog2(this, TextConst.NO_SELECT_BUY_NUMBER);
                        this.DialogResult = DialogResult.None;
                        this.txtBuyNumber.Focus();
                        IsOK = false;
                        return;
                    }

                    durationEndTime = uiStartTime.Text + TextConst.FROM_TO_ENG + this.uiLblEndTime.Text;
                }

                // The range is enforced only when both bounds are set. The check is inclusive, so
                // a minimum of 1 and a maximum of 12 accept 12. One-time products have no buy number
                // (the box is hidden and empty), so they are not checked.
                if (selProductModel.ProductType != 3 && selProductModel.MinPurchaseCount != null && selProductModel.MaxPurchaseCount != null)
                {
                    int buyNo = Convert.ToInt32(this.txtBuyNumber.Text);
                    if (buyNo < selProductModel.MinPurchaseCount.Value || buyNo > selProductModel.MaxPurchaseCount.Value)
                    {
                        FormEx.ShowErrorDialog2(this, $"{TextConst.PRODUCT_BUY_RANGE}{selProductModel.MinPurchaseCount}{TextConst.TO_END}{selProductModel.MaxPurchaseCount}{TextConst.NUMBER}");
                        this.txtBuyNumber.Focus();
                        this.DialogResult = DialogResult.None;
                        IsOK = false;
                        return;
                    }
                }

                // Stays false unless the confirmation dialog reports IsOK, in which case the
                // contact info entered there replaces the prefilled one. The prefill is the last
                // contact info used, or empty.
                bool isNotContactInfo = false;

                string contactInfo = await payRecordService.GetLastContactInfo()??string.Empty;
                using (ConfirmPurchasePage frm = new ConfirmPurchasePage())
                {
                    frm.Render();

                    frm.ShowInfo(selProductModel.ProductType, this.cbeMainList.Text, durationEndTime,
                        this.uiLblActualPayPrice.Text, contactInfo);

                    frm.ShowDialog();

                    if (frm.IsOK)
                    {
                        isNotContactInfo = true;
                        contactInfo = frm.ContactInfo;
                    }
                }

                // Dismissing the confirmation keeps the purchase form open with nothing submitted.
                if (!isNotContactInfo)
                {
                    this.DialogResult = DialogResult.None;
                    IsOK = false;
                    return;
                }

                // Only the fields for the selected product type are filled; the rest stay null or
                // zero in the pay record.
                int? buyNumber = null;
                int? giftPoints = null;
                int? btnAllPoints = null;
                int? authNo = null;
                int? validUnit = null;
                int? validUnitType = null;
                int? validUnitGift = null;
                int? validUnitGiftType = null;
                DateTime? startTime = null;
                DateTime? endTime = null;
                decimal payablePrice = 0M;
                decimal acutalPayPrice = 0M;
                decimal discountAmount = 0M;

                //产品类型 1点数、2时长、3一次性
                if (selProductModel.ProductType == 1)
                {
                    // Values are parsed back from the labels computed by txtBuyNumber_TextChanged
                    // after trimming a trailing '点' or '元'. Convert needs the remaining text to be
                    // purely numeric.
                    buyNumber = Convert.ToInt32(this.txtBuyNumber.Text);
                    giftPoints = Convert.ToInt32(this.uiLblGiftPoints.Text.TrimEnd('点'));
                    btnAllPoints = Convert.ToInt32(this.uiStartTime.Text.TrimEnd('点'));
                    payablePrice = Convert.ToDecimal(this.uiLblPayablePrice.Text.TrimEnd('元'));
                    acutalPayPrice = Convert.ToDecimal(this.uiLblActualPayPrice.Text.TrimEnd('元'));
                    discountAmount = Convert.ToDecimal(this.uiLblDiscountAmount.Text.TrimEnd('元'));
                }
                else if (selProductModel.ProductType == 2)
                {
                    authNo = Convert.ToInt32(this.txtBuyNumber.Text);
                    validUnit = selProductModel.DurationOfEffect;
                    validUnitType = selProductModel.DurationType;

                    var validUnitGiftStr = this.uiLblGiftPoints.Text;
                    // The gift text is split into its last character and the number before it. The
                    // character is matched against the week, month and year constants, and
                    // anything else counts as type 1.
                    var validUnitGiftTypeStr = validUnitGiftStr.Substring(validUnitGiftStr.Length - 1);
                    validUnitGift = Convert.ToInt32(validUnitGiftStr.Substring(0, validUnitGiftStr.Length - 1));
                    validUnitGiftType = (validUnitGiftTypeStr == TextConst.WEEK ? 2 : (validUnitGiftTypeStr == TextConst.MONTH_ON ? 3 : (validUnitGiftTypeStr == TextConst.YEAR ? 4 : 1)));

                    // Dates round-trip through their yyyy-MM-dd label text.
                    startTime = Convert.ToDateTime(this.uiStartTime.Text);
                    endTime = Convert.ToDateTime(this.uiLblEndTime.Text);
                    payablePrice = Convert.ToDecimal(this.uiLblPayablePrice.Text.TrimEnd('元'));
                    acutalPayPrice = Convert.ToDecimal(this.uiLblActualPayPrice.Text.TrimEnd('元'));
                    discountAmount = Convert.ToDecimal(this.uiLblDiscountAmount.Text.TrimEnd('元'));
                }
                else
                {
                    // One-time products carry no quantity or dates. The unit price shown in the
                    // actual-price label serves as both the payable and the actual amount, with
                    // zero discount.
                    payablePrice = acutalPayPrice = Convert.ToDecimal(this.uiLblActualPayPrice.Text.TrimEnd('元'));
                }

                // A new GUID in format "N" (32 hex digits, no hyphens) identifies the record and
                // becomes PayRecordId on success.
                PostPayModel payRecordModel = new PostPayModel()
                {
                    //订单ID
                    Id = Guid.NewGuid().ToString("N"),
                    //设备ID
                    DeviceId = deviceId,
                    //购买的产品编号
                    ProductNo = SelectedProductNo,
                    //产品类型 1点数、2时长、3一次性
                    ProductType = selProductModel.ProductType,
                    //产品名称
                    ProductName = selProductModel.ProductName,
                    //产品单价
                    UnitPrice = selProductModel.UnitPrice,
                    //购买点数。
                    BuyPoint = buyNumber,
                    //赠送点数。
                    GiftPoint = giftPoints,
                    //使用点数。
                    PurchaseAllPoints = btnAllPoints,
                    //有效单位数
                    ValidityNumber = authNo,
                    //有效单位（时长）
                    DurationOfEffect = validUnit,
                    //选择时长 1按天计算、2按周计算、3按月计算、4按年计算。
                    DurationType = validUnitType,
                    //赠送周期
                    GiftDurationCount = validUnitGift,
                    //赠送的时长单位
                    GiftDurationType = validUnitGiftType,
                    //授权开始日期
                    AuthBeginDate = startTime,
                    //授权结束日期
                    AuthEndDate = endTime,
                    //应付金额
                    PayablePrice = payablePrice,
                    //实际支付金额。
                    ActualPayPrice = acutalPayPrice,
                    //折扣金额。
                    DiscountAmount = discountAmount,
                    //来源渠道编号
                    ChannelNo = Common.Common.GetChannelNo(),
                    //联系方式
                    ContactInfo = contactInfo
                };

                // The payment dialog receives the finished record together with the display
                // summary before it is shown modally.
                using (WXPayCodePage frm = new WXPayCodePage(payRecordService, authorizationApiUtil))
                {
                    frm.Render();

                    frm.ShowInfoAsync(selProductModel.ProductType, this.cbeMainList.Text, durationEndTime,
                        this.uiLblActualPayPrice.Text, payRecordModel);
                    
                    frm.ShowDialog();

                    // Only a successful payment dialog copies its PayStatus and the record ID and
                    // closes this form with OK; otherwise the form stays open for another attempt.
                    if (frm.IsOK)
                    {
                        this.PayStatus = frm.PayStatus;
                        this.PayRecordId = payRecordModel.Id;
                        this.DialogResult = DialogResult.OK;

                        IsOK = true;
                    }
                    else
                    {
                        this.DialogResult = DialogResult.None;
                        IsOK = false;
                        return;
                    }

                }
            }
            finally
            {
                isSubmitting = false;
            }
        }

        /// <summary>
        /// 价格是否变化
        /// </summary>
        /// <param name="productSettingModel"></param>
        /// <param name="serverProductSettingModel"></param>
        /// <param name="productDiscountSettingList"></param>
        /// <param name="serverProductDiscountSettingList"></param>
        /// <returns></returns>
        private bool PriceChanged(ProductSettingModel productSettingModel, ProductSettingModel serverProductSettingModel, List<ProductDiscountSettingModel> productDiscountSettingList, List<ProductDiscountSettingModel> serverProductDiscountSettingList)
        {
            //价格
            if (productSettingModel.ProductType != serverProductSettingModel.ProductType
                || productSettingModel.MinPurchaseCount != serverProductSettingModel.MinPurchaseCount
                || productSettingModel.MaxPurchaseCount != serverProductSettingModel.MaxPurchaseCount
                || productSettingModel.UnitPrice != serverProductSettingModel.UnitPrice
                || productSettingModel.DurationOfEffect != serverProductSettingModel.DurationOfEffect
                || productSettingModel.DurationType != serverProductSettingModel.DurationType)
            {
                // Any header field difference counts as a change, including a purchase limit or
                // duration that is null on one side and set on the other.
                return true;
            }

            //合同价格
            if (productDiscountSettingList.Count != serverProductDiscountSettingList.Count)
            {
                // A different number of tiers counts as a change.
                return true;
            }

            // Tiers are paired by SortNo, so their order does not matter. With equal counts, every
            // server tier must find a local tier with the same SortNo and identical range,
            // discount, gift count, point type and duration type.
            foreach (var item in serverProductDiscountSettingList)
            {
                var productDiscountSetting = productDiscountSettingList.FirstOrDefault(x => x.SortNo == item.SortNo);
                if (productDiscountSetting == null) { return true; }

                if (item.SortNo == productDiscountSetting.SortNo && item.BeginCount == productDiscountSetting.BeginCount
                    && item.EndCount == productDiscountSetting.EndCount && item.Discount == productDiscountSetting.Discount
                    && item.GiftCount == productDiscountSetting.GiftCount
                    && item.PointType == productDiscountSetting.PointType
                    && item.DurationType == productDiscountSetting.DurationType)
                {
                    continue;
                }
                return true;
            }
            // Identical settings, including two empty tier lists, mean no change.
            return false;
        }

        /// <summary>
        /// Disposes the designer components when disposing explicitly, then defers to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates and places the labels, quantity box, product drop-down and
        /// buttons, and wires the three event handlers. The inherited btnOK is hidden and
        /// btnPurchase takes its position, routed to btnOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            lblProductTag = new UILabel();
            lblProductNameTag = new UILabel();
            uiLblProductName = new UILabel();
            uiLblProductDescribe = new UILabel();
            lblProductDescribeTag = new UILabel();
            uiLblProductType = new UILabel();
            lblProductTypeTag = new UILabel();
            uiLblPaymentRatio = new UILabel();
            lblPaymentRatioTag = new UILabel();
            txtBuyNumber = new UITextBox();
            lblBuyNumber = new UILabel();
            uiLblDiscountAmount = new UILabel();
            lblDiscountAmountTag = new UILabel();
            uiLblGiftPoints = new UILabel();
            lblGiftPointsTag = new UILabel();
            uiLblPayablePrice = new UILabel();
            lblPayablePriceTag = new UILabel();
            uiLblActualPayPrice = new UILabel();
            lblActualPayPriceTag = new UILabel();
            lblValidityNumber = new UILabel();
            lblStartTime = new UILabel();
            uiStartTime = new UILabel();
            uiLblEndTime = new UILabel();
            lblEndTime = new UILabel();
            cbeMainList = new UIComboDataGridView();
            btnFilterProduct = new UISymbolButton();
            btnPurchase = new UISymbolButton();
            pnlBtm.SuspendLayout();
            SuspendLayout();
            // 
            // pnlBtm
            // 
            pnlBtm.Controls.Add(btnPurchase);
            pnlBtm.Location = new Point(1, 456);
            pnlBtm.Size = new Size(930, 55);
            pnlBtm.Controls.SetChildIndex(btnOK, 0);
            pnlBtm.Controls.SetChildIndex(btnCancel, 0);
            pnlBtm.Controls.SetChildIndex(btnPurchase, 0);
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(802, 12);
            // 
            // btnOK
            // 
            btnOK.Location = new Point(687, 12);
            btnOK.Text = StringTable.cfj();
            btnOK.Visible = false;
            // 
            // lblProductTag
            // 
            lblProductTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblProductTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblProductTag.Location = new Point(61, 81);
            lblProductTag.Name = StringTable.GetString32();
            lblProductTag.Size = new Size(130, 34);
            lblProductTag.TabIndex = 2;
            lblProductTag.Text = StringTable.cfk();
            lblProductTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblProductNameTag
            // 
            lblProductNameTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblProductNameTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblProductNameTag.Location = new Point(524, 81);
            lblProductNameTag.Name = StringTable.GetString48();
            lblProductNameTag.Size = new Size(130, 34);
            lblProductNameTag.TabIndex = 4;
            lblProductNameTag.Text = StringTable.cfl();
            lblProductNameTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiLblProductName
            // 
            uiLblProductName.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblProductName.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblProductName.Location = new Point(660, 81);
            uiLblProductName.Name = StringTable.cfm();
            uiLblProductName.Size = new Size(225, 34);
            uiLblProductName.TabIndex = 5;
            uiLblProductName.Text = StringTable.cfm();
            uiLblProductName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // uiLblProductDescribe
            // 
            uiLblProductDescribe.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblProductDescribe.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblProductDescribe.Location = new Point(198, 176);
            uiLblProductDescribe.Name = StringTable.cfn();
            uiLblProductDescribe.Size = new Size(725, 34);
            uiLblProductDescribe.TabIndex = 7;
            uiLblProductDescribe.Text = StringTable.cfn();
            uiLblProductDescribe.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblProductDescribeTag
            // 
            lblProductDescribeTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblProductDescribeTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblProductDescribeTag.Location = new Point(61, 176);
            lblProductDescribeTag.Name = StringTable.GetString15();
            lblProductDescribeTag.Size = new Size(130, 34);
            lblProductDescribeTag.TabIndex = 6;
            lblProductDescribeTag.Text = StringTable.cfo();
            lblProductDescribeTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiLblProductType
            // 
            uiLblProductType.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblProductType.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblProductType.Location = new Point(198, 130);
            uiLblProductType.Name = StringTable.cfp();
            uiLblProductType.Size = new Size(225, 34);
            uiLblProductType.TabIndex = 9;
            uiLblProductType.Text = StringTable.cfp();
            uiLblProductType.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblProductTypeTag
            // 
            lblProductTypeTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblProductTypeTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblProductTypeTag.Location = new Point(62, 130);
            lblProductTypeTag.Name = StringTable.GetString17();
            lblProductTypeTag.Size = new Size(130, 34);
            lblProductTypeTag.TabIndex = 8;
            lblProductTypeTag.Text = StringTable.cfq();
            lblProductTypeTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiLblPaymentRatio
            // 
            uiLblPaymentRatio.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblPaymentRatio.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblPaymentRatio.Location = new Point(660, 130);
            uiLblPaymentRatio.Name = StringTable.cfr();
            uiLblPaymentRatio.Size = new Size(225, 34);
            uiLblPaymentRatio.TabIndex = 11;
            uiLblPaymentRatio.Text = StringTable.cfr();
            uiLblPaymentRatio.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblPaymentRatioTag
            // 
            lblPaymentRatioTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblPaymentRatioTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblPaymentRatioTag.Location = new Point(524, 130);
            lblPaymentRatioTag.Name = StringTable.GetString19();
            lblPaymentRatioTag.Size = new Size(130, 34);
            lblPaymentRatioTag.TabIndex = 10;
            lblPaymentRatioTag.Text = StringTable.cfs();
            lblPaymentRatioTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtBuyNumber
            // 
            txtBuyNumber.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txtBuyNumber.Location = new Point(199, 217);
            txtBuyNumber.Margin = new Padding(4, 5, 4, 5);
            txtBuyNumber.MinimumSize = new Size(1, 16);
            txtBuyNumber.Name = StringTable.cft();
            txtBuyNumber.Padding = new Padding(5);
            txtBuyNumber.ShowText = false;
            txtBuyNumber.Size = new Size(144, 44);
            txtBuyNumber.TabIndex = 13;
            txtBuyNumber.Text = StringTable.bza();
            txtBuyNumber.TextAlignment = ContentAlignment.MiddleLeft;
            txtBuyNumber.Type = UITextBox.UIEditType.Integer;
            txtBuyNumber.Watermark = StringTable.cfu();
            txtBuyNumber.TextChanged += txtBuyNumber_TextChanged;
            // 
            // lblBuyNumber
            // 
            lblBuyNumber.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblBuyNumber.ForeColor = Color.FromArgb(48, 48, 48);
            lblBuyNumber.Location = new Point(62, 227);
            lblBuyNumber.Name = StringTable.cfv();
            lblBuyNumber.Size = new Size(130, 34);
            lblBuyNumber.TabIndex = 12;
            lblBuyNumber.Text = StringTable.cfw();
            lblBuyNumber.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiLblDiscountAmount
            // 
            uiLblDiscountAmount.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblDiscountAmount.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblDiscountAmount.Location = new Point(660, 322);
            uiLblDiscountAmount.Name = StringTable.cfx();
            uiLblDiscountAmount.Size = new Size(225, 34);
            uiLblDiscountAmount.TabIndex = 15;
            uiLblDiscountAmount.Text = StringTable.cfx();
            uiLblDiscountAmount.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblDiscountAmountTag
            // 
            lblDiscountAmountTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblDiscountAmountTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblDiscountAmountTag.Location = new Point(524, 322);
            lblDiscountAmountTag.Name = StringTable.cfy();
            lblDiscountAmountTag.Size = new Size(130, 34);
            lblDiscountAmountTag.TabIndex = 14;
            lblDiscountAmountTag.Text = StringTable.cfz();
            lblDiscountAmountTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiLblGiftPoints
            // 
            uiLblGiftPoints.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblGiftPoints.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblGiftPoints.Location = new Point(660, 227);
            uiLblGiftPoints.Name = StringTable.cga();
            uiLblGiftPoints.Size = new Size(225, 34);
            uiLblGiftPoints.TabIndex = 17;
            uiLblGiftPoints.Text = StringTable.cga();
            uiLblGiftPoints.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblGiftPointsTag
            // 
            lblGiftPointsTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblGiftPointsTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblGiftPointsTag.Location = new Point(524, 227);
            lblGiftPointsTag.Name = StringTable.cgb();
            lblGiftPointsTag.Size = new Size(130, 34);
            lblGiftPointsTag.TabIndex = 16;
            lblGiftPointsTag.Text = StringTable.cgc();
            lblGiftPointsTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiLblPayablePrice
            // 
            uiLblPayablePrice.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblPayablePrice.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblPayablePrice.Location = new Point(197, 322);
            uiLblPayablePrice.Name = StringTable.cgd();
            uiLblPayablePrice.Size = new Size(225, 34);
            uiLblPayablePrice.TabIndex = 19;
            uiLblPayablePrice.Text = StringTable.cgd();
            uiLblPayablePrice.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblPayablePriceTag
            // 
            lblPayablePriceTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblPayablePriceTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblPayablePriceTag.Location = new Point(61, 322);
            lblPayablePriceTag.Name = StringTable.cge();
            lblPayablePriceTag.Size = new Size(130, 34);
            lblPayablePriceTag.TabIndex = 18;
            lblPayablePriceTag.Text = StringTable.cgf();
            lblPayablePriceTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiLblActualPayPrice
            // 
            uiLblActualPayPrice.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblActualPayPrice.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblActualPayPrice.Location = new Point(197, 370);
            uiLblActualPayPrice.Name = StringTable.cgg();
            uiLblActualPayPrice.Size = new Size(225, 34);
            uiLblActualPayPrice.TabIndex = 21;
            uiLblActualPayPrice.Text = StringTable.cgg();
            uiLblActualPayPrice.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblActualPayPriceTag
            // 
            lblActualPayPriceTag.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblActualPayPriceTag.ForeColor = Color.FromArgb(48, 48, 48);
            lblActualPayPriceTag.Location = new Point(61, 370);
            lblActualPayPriceTag.Name = StringTable.cgh();
            lblActualPayPriceTag.Size = new Size(130, 34);
            lblActualPayPriceTag.TabIndex = 20;
            lblActualPayPriceTag.Text = StringTable.cdt();
            lblActualPayPriceTag.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblValidityNumber
            // 
            lblValidityNumber.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblValidityNumber.ForeColor = Color.FromArgb(48, 48, 48);
            lblValidityNumber.Location = new Point(350, 227);
            lblValidityNumber.Name = StringTable.cgi();
            lblValidityNumber.Size = new Size(154, 34);
            lblValidityNumber.TabIndex = 22;
            lblValidityNumber.Text = StringTable.cgi();
            lblValidityNumber.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblStartTime
            // 
            lblStartTime.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblStartTime.ForeColor = Color.FromArgb(48, 48, 48);
            lblStartTime.Location = new Point(62, 277);
            lblStartTime.Name = StringTable.cgj();
            lblStartTime.Size = new Size(130, 34);
            lblStartTime.TabIndex = 23;
            lblStartTime.Text = TextConst.PRODUCT_CUSTOMER_KEY;
            lblStartTime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiStartTime
            // 
            uiStartTime.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiStartTime.ForeColor = Color.FromArgb(48, 48, 48);
            uiStartTime.Location = new Point(197, 277);
            uiStartTime.Name = StringTable.cgl();
            uiStartTime.Size = new Size(225, 34);
            uiStartTime.TabIndex = 24;
            uiStartTime.Text = StringTable.cgl();
            uiStartTime.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // uiLblEndTime
            // 
            uiLblEndTime.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLblEndTime.ForeColor = Color.FromArgb(48, 48, 48);
            uiLblEndTime.Location = new Point(660, 277);
            uiLblEndTime.Name = StringTable.cgm();
            uiLblEndTime.Size = new Size(225, 34);
            uiLblEndTime.TabIndex = 26;
            uiLblEndTime.Text = StringTable.cgm();
            uiLblEndTime.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblEndTime
            // 
            lblEndTime.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblEndTime.ForeColor = Color.FromArgb(48, 48, 48);
            lblEndTime.Location = new Point(523, 277);
            lblEndTime.Name = StringTable.cgn();
            lblEndTime.Size = new Size(130, 34);
            lblEndTime.TabIndex = 25;
            lblEndTime.Text = StringTable.cgo();
            lblEndTime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // cbeMainList
            // 
            cbeMainList.DropDownStyle = UIDropDownStyle.DropDownList;
            cbeMainList.FillColor = Color.White;
            cbeMainList.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            cbeMainList.Location = new Point(199, 76);
            cbeMainList.Margin = new Padding(4, 5, 4, 5);
            cbeMainList.MinimumSize = new Size(63, 0);
            cbeMainList.Name = StringTable.cgp();
            cbeMainList.Padding = new Padding(0, 0, 30, 2);
            cbeMainList.Size = new Size(194, 44);
            cbeMainList.SymbolSize = 24;
            cbeMainList.TabIndex = 27;
            cbeMainList.TextAlignment = ContentAlignment.MiddleLeft;
            cbeMainList.Watermark = StringTable.GetString5();
            cbeMainList.ValueChanged += cbeMainList_ValueChanged;
            // 
            // btnFilterProduct
            // 
            btnFilterProduct.Font = new Font(StringTable.GetString6(), 7.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnFilterProduct.Location = new Point(400, 81);
            btnFilterProduct.MinimumSize = new Size(1, 1);
            btnFilterProduct.Name = StringTable.cgq();
            btnFilterProduct.Size = new Size(89, 39);
            btnFilterProduct.Symbol = 560361;
            btnFilterProduct.TabIndex = 28;
            btnFilterProduct.Text = StringTable.cgr();
            btnFilterProduct.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnFilterProduct.Visible = false;
            btnFilterProduct.Click += BtnFilterProduct_Click;
            // 
            // btnPurchase
            // 
            btnPurchase.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnPurchase.Location = new Point(687, 12);
            btnPurchase.MinimumSize = new Size(1, 1);
            btnPurchase.Name = StringTable.cgs();
            btnPurchase.Size = new Size(100, 35);
            btnPurchase.TabIndex = 29;
            btnPurchase.Text = StringTable.cfj();
            btnPurchase.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnPurchase.Click += btnOK_Click;
            // 
            // PurchasePage
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(932, 514);
            Controls.Add(btnFilterProduct);
            Controls.Add(cbeMainList);
            Controls.Add(uiLblEndTime);
            Controls.Add(lblEndTime);
            Controls.Add(uiStartTime);
            Controls.Add(lblStartTime);
            Controls.Add(lblValidityNumber);
            Controls.Add(uiLblActualPayPrice);
            Controls.Add(lblActualPayPriceTag);
            Controls.Add(uiLblPayablePrice);
            Controls.Add(lblPayablePriceTag);
            Controls.Add(uiLblGiftPoints);
            Controls.Add(lblGiftPointsTag);
            Controls.Add(uiLblDiscountAmount);
            Controls.Add(lblDiscountAmountTag);
            Controls.Add(txtBuyNumber);
            Controls.Add(lblBuyNumber);
            Controls.Add(uiLblPaymentRatio);
            Controls.Add(lblPaymentRatioTag);
            Controls.Add(uiLblProductType);
            Controls.Add(lblProductTypeTag);
            Controls.Add(uiLblProductDescribe);
            Controls.Add(lblProductDescribeTag);
            Controls.Add(uiLblProductName);
            Controls.Add(lblProductNameTag);
            Controls.Add(lblProductTag);
            Name = StringTable.cgt();
            Text = StringTable.cav();
            Controls.SetChildIndex(pnlBtm, 0);
            Controls.SetChildIndex(lblProductTag, 0);
            Controls.SetChildIndex(lblProductNameTag, 0);
            Controls.SetChildIndex(uiLblProductName, 0);
            Controls.SetChildIndex(lblProductDescribeTag, 0);
            Controls.SetChildIndex(uiLblProductDescribe, 0);
            Controls.SetChildIndex(lblProductTypeTag, 0);
            Controls.SetChildIndex(uiLblProductType, 0);
            Controls.SetChildIndex(lblPaymentRatioTag, 0);
            Controls.SetChildIndex(uiLblPaymentRatio, 0);
            Controls.SetChildIndex(lblBuyNumber, 0);
            Controls.SetChildIndex(txtBuyNumber, 0);
            Controls.SetChildIndex(lblDiscountAmountTag, 0);
            Controls.SetChildIndex(uiLblDiscountAmount, 0);
            Controls.SetChildIndex(lblGiftPointsTag, 0);
            Controls.SetChildIndex(uiLblGiftPoints, 0);
            Controls.SetChildIndex(lblPayablePriceTag, 0);
            Controls.SetChildIndex(uiLblPayablePrice, 0);
            Controls.SetChildIndex(lblActualPayPriceTag, 0);
            Controls.SetChildIndex(uiLblActualPayPrice, 0);
            Controls.SetChildIndex(lblValidityNumber, 0);
            Controls.SetChildIndex(lblStartTime, 0);
            Controls.SetChildIndex(uiStartTime, 0);
            Controls.SetChildIndex(lblEndTime, 0);
            Controls.SetChildIndex(uiLblEndTime, 0);
            Controls.SetChildIndex(cbeMainList, 0);
            Controls.SetChildIndex(btnFilterProduct, 0);
            pnlBtm.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Designer container, released in Dispose when set.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private UILabel lblProductTag;
        private UILabel lblProductNameTag;
        private UILabel uiLblProductName;
        private UILabel uiLblProductDescribe;
        private UILabel lblProductDescribeTag;
        private UILabel uiLblProductType;
        private UILabel lblProductTypeTag;
        private UILabel uiLblPaymentRatio;
        private UILabel lblPaymentRatioTag;
        /// <summary>
        /// Integer-only quantity box; every text change recomputes the prices.
        /// </summary>
        private UITextBox txtBuyNumber;
        private UILabel lblBuyNumber;
        private UILabel uiLblDiscountAmount;
        private UILabel lblDiscountAmountTag;
        private UILabel uiLblGiftPoints;
        private UILabel lblGiftPointsTag;
        private UILabel uiLblPayablePrice;
        private UILabel lblPayablePriceTag;
        private UILabel uiLblActualPayPrice;
        private UILabel lblActualPayPriceTag;
        private UILabel lblValidityNumber;
        private UILabel lblStartTime;
        /// <summary>
        /// Shows the start date for duration products and the total points for point products.
        /// </summary>
        private UILabel uiStartTime;
        private UILabel uiLblEndTime;
        private UILabel lblEndTime;
        /// <summary>
        /// Drop-down holding the product grid; its ValueChanged event drives the selection handler.
        /// </summary>
        private UIComboDataGridView cbeMainList;
        private UISymbolButton btnFilterProduct;
        /// <summary>
        /// The visible purchase button, wired to btnOK_Click in place of the hidden inherited OK
        /// button.
        /// </summary>
        private UISymbolButton btnPurchase;
    }
}
