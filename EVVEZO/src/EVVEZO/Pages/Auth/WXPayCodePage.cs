/*
 * Shows a WeChat Pay order for a purchase, displays its payment QR code and polls the order status
 * until it is paid or closed. ShowInfoAsync fills the summary labels, asks the authorization API
 * for an order, saves a local pay record and, if a QR link came back, starts a thread-pool timer.
 * Each tick of OnTimeout queries the order and passes the result to
 * ShowQueryWXOrderOrCloseReturnModel, which marshals to the UI thread, updates the record and
 * closes the form on a final status. _loadDataIsBusy stops ticks from overlapping and lets Dispose
 * wait for a running query before it tears the timer and image down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sunny.UI;
using EVVEZO.Common;
using EVVEZO_Interface.Authorization;
using BriveVel.Authorization;
using BriveVel.Commons;
using BriveVel.Entities;

namespace EVVEZO.Pages.Auth
{
    /// <summary>
    /// 扫描微信支付码页面
    /// </summary>
    public class WXPayCodePage : UIEditForm
    {
        /// <summary>
        /// Saves the new pay record and later marks it as succeeded or closed, keyed by the request
        /// Id.
        /// </summary>
        private readonly IPayRecordService _payRecordService;

        /// <summary>
        /// Creates the order on the server and answers the periodic status queries.
        /// </summary>
        private readonly AuthorizationApiUtil _authorizationApiUtil;

        /// <summary>
        /// 是否已生成支付二维码
        /// </summary>
        private bool _stopLoadData = false;

        /// <summary>
        /// 是否正在查询订单支付状态
        /// </summary>
        private bool _loadDataIsBusy = false;

        /// <summary>
        /// 定时器
        /// </summary>
        private System.Threading.Timer? _timer;

        /// <summary>
        /// 订单支付状态提示信息颜色
        /// </summary>
        private Color? _OrderStatusColor;

        /// <summary>
        /// 支付结果（成功为true、失败为false,null为未支付）
        /// </summary>
        public PayStatusEnum? PayStatus { get; protected set; }

        /// <summary>
        /// 日志
        /// </summary>
        private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private IContainer? components = null;

        private UILabel uiLabel5;

        private UILabel uiLabel4;

        private UILabel uiLabel3;

        private UILabel uiLabel1;

        private UILabel uiLabel2;

        private PictureBox uiPictureBoxControl1;

        /// <summary>
        /// 扫描微信支付码页面
        /// </summary>
        /// <param name="payRecordService"></param>
        /// <param name="authorizationApiUtil"></param>
        public WXPayCodePage(IPayRecordService payRecordService, AuthorizationApiUtil authorizationApiUtil)
        {
            // Must run first, because the fields below and ShowInfoAsync use the labels and
            // picture box it creates.
            InitializeComponent();

            _payRecordService = payRecordService;
            _authorizationApiUtil = authorizationApiUtil;      
        }

        /// <summary>
        /// 展示提示信息
        /// </summary>
        /// <param name="productType"></param>
        /// <param name="product"></param>
        /// <param name="buyCount"></param>
        /// <param name="actualPayPrice"></param>
        /// <param name="postModel"></param>
        public async void ShowInfoAsync(int productType, string product, string buyCount, string actualPayPrice, PostPayModel postModel)
        {
            //设置实付金额
            uiLabel5.Text = actualPayPrice;

            //设置产品类型和购买数量
            if (productType == 1)
            {
                // For type 1 the value label shows buyCount under the category caption; any type
                // other than 1, 2 or 3 leaves both labels hidden, as set in InitializeComponent.
                uiLabel1.Text = Lang.II18N.ProductCategory;
                uiLabel3.Text = buyCount;
                uiLabel1.Visible = true;
                uiLabel3.Visible = true;
            }
            else if (productType == 2)
            {
                uiLabel1.Text = Lang.II18N.BuyCount;
                uiLabel3.Text = buyCount;
                uiLabel1.Visible = true;
                uiLabel3.Visible = true;
            }
            else if (productType == 3)
            {
                uiLabel1.Text = Lang.II18N.BuyVersion;
                uiLabel3.Text = product; //购买版本直接用原来的值
                uiLabel1.Visible = true;
                uiLabel3.Visible = true;
            }

            // These stay null on any failure, so the QR branch below is skipped and errMsg is
            // shown instead.
            string? qrCodeUrl = null;
            string? orderNo = null;
            string errMsg = string.Empty;
            try
            {
                // The call returns either order data or an error text; it does not throw for a
                // rejected order.
                var (data, errorMessage) = await _authorizationApiUtil.PostWXPay(postModel);
                if (data != null)
                {
                    // Combines the purchase fields from the request with the order number, QR
                    // link, status and deadline that the server returned.
                    var payRecord = new PayRecord
                    {
                        Id = postModel.Id,
                        DeviceId = postModel.DeviceId,
                        ProductNo = postModel.ProductNo,
                        ProductType = postModel.ProductType,
                        ProductName = postModel.ProductName,
                        UnitPrice = postModel.UnitPrice,
                        BuyPoint = postModel.BuyPoint,
                        GiftPoint = postModel.GiftPoint,
                        PurchaseAllPoints = postModel.PurchaseAllPoints,
                        ValidityNumber = postModel.ValidityNumber,
                        DurationOfEffect = postModel.DurationOfEffect,
                        DurationType = postModel.DurationType,
                        GiftDurationCount = postModel.GiftDurationCount,
                        GiftDurationType = postModel.GiftDurationType,
                        AuthBeginDate = postModel.AuthBeginDate,
                        AuthEndDate = postModel.AuthEndDate,
                        PayablePrice = postModel.PayablePrice,
                        ActualPayPrice = postModel.ActualPayPrice,
                        DiscountAmount = postModel.DiscountAmount,
                        OrderNo = data.OrderNo,
                        PayType = data.PayType,
                        PayStatus = data.PayStatus,
                        CreateTime = data.CreateTime,
                        PayQRCode = data.PayQRCode,
                        PayDeadline = data.PayDeadline,
                        ChannelNo = postModel.ChannelNo,
                        ContactInfo = postModel.ContactInfo
                    };

                    // The record is stored before qrCodeUrl is set, so if storing throws, the
                    // catch runs and no QR code or timer appears.
                    await _payRecordService.AddAsync(payRecord);

                    qrCodeUrl = payRecord.PayQRCode;
                    orderNo = payRecord.OrderNo;                    
                }
                else
                {
                    // Kept so the status label shows the same text as the dialog.
                    errMsg = errorMessage;

                    this.ShowErrorDialog2(errorMessage, true);
                }
            }
            catch(Exception ex)
            {                
                // The exception text is added so the label and dialog show the cause, while the
                // log gets the full exception.
                errMsg = Lang.II18N.CallInterfaceException + ex.Message;

                _logger.Error(ex, Lang.II18N.CallInterfaceException);
                this.ShowErrorDialog2(errMsg, true);                
            }

            // The label's original colour is saved before an error can turn it red, so later
            // successful queries can put it back.
            _OrderStatusColor = uiLabel2.ForeColor;

            //生成支付二维码
            if (string.IsNullOrEmpty(qrCodeUrl))
            {
                uiLabel2.Text = errMsg;
                uiLabel2.ForeColor = Color.Red;
            }
            else
            {
                // Despite its name, this flag means a QR code is on screen; BtnOK_Click and
                // Dispose both read it.
                _stopLoadData = true;
                uiPictureBoxControl1.Image = Common.Common.GenQRCode(qrCodeUrl);
                uiLabel2.Text = Lang.II18N.PleaseScanCodeToPay;
                var queryWXOrderOrCloseModel = new QueryWXOrderOrCloseModel
                {
                    Id = postModel.Id,
                    OrderNo = orderNo                    
                };
                // The first query runs after 7 seconds and then every 5 seconds, on a thread-pool
                // thread, carrying the Id and order number as state.
                this._timer = new System.Threading.Timer(this.OnTimeout, queryWXOrderOrCloseModel, 7000, 5000);
            }
        }

        /// <summary>
        /// 根据是否已生成支付二维码设置对话框结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object? sender, EventArgs e)
        {
            // OK reports success only once a QR code was shown; after a failed order it sets IsOK
            // to false.
            if (_stopLoadData)
            {
                IsOK = true;
            }
            else
            {
                IsOK = false;
            }
        }

        /// <summary>
        /// 根据查询订单支付状态返回值处理
        /// </summary>
        /// <param name="returnModel"></param>
        private async Task ShowQueryWXOrderOrCloseReturnModel(string id, QueryWXOrderOrCloseReturnModel? returnModel, string msg)
        {
            try
            {
                // Timer ticks arrive off the UI thread, so the call is re-posted with the same
                // arguments; BeginInvoke returns at once, so the await in OnTimeout ends before
                // the UI work runs.
                if (uiLabel2.InvokeRequired)
                {
                    //异步调用，避免产生死锁
                    uiLabel2.BeginInvoke(new Func<string, QueryWXOrderOrCloseReturnModel?, string, Task>(ShowQueryWXOrderOrCloseReturnModel), id, returnModel, msg);
                }
                else
                {
                    // A null model means the query failed; the error stays in red until a later
                    // tick succeeds.
                    if (returnModel == null)
                    {
                        uiLabel2.Text = msg;
                        uiLabel2.ForeColor = Color.Red;
                    }
                    else
                    {
                        if (_OrderStatusColor != null)
                        {
                            uiLabel2.ForeColor = _OrderStatusColor.Value;
                        }
                        //支付成功
                        if (returnModel.PayStatus == (int)PayStatusEnum.Paid)
                        {
                            // Paid and Cancled are both final: the record is updated, IsOK is set
                            // to true and the form closes, so callers tell them apart through
                            // PayStatus.
                            PayStatus = PayStatusEnum.Paid;
                            await _payRecordService.WXPaySucceed(id, returnModel.PayTime, returnModel.PayNo);
                            IsOK = true;
                            this.Close();
                        }
                        //支付关闭
                        else if (returnModel.PayStatus == (int)PayStatusEnum.Cancled)
                        {
                            PayStatus = PayStatusEnum.Cancled;
                            await _payRecordService.WXPayClosed(id, returnModel.PayCloseTime);
                            IsOK = true;
                            this.Close();
                        }
                        //未支付
                        else if (returnModel.PayStatus == (int)PayStatusEnum.PendingPayment)
                        {
                            // The deadline is split into minutes and seconds for the message, e.g.
                            // 1800 gives 30 and 0 and 125 gives 2 and 5; a null deadline shows 0
                            // and 0.
                            PayStatus = PayStatusEnum.PendingPayment;

                            //支付截止时间（1800秒）
                            int sec = returnModel.PayDeadlineSecond ?? 0;

                            //分
                            int min = sec / 60;

                            //剩余秒
                            int second = sec % 60;

                            //订单创建后 30 分钟内未扫码支付的话，二维码将过期
                            uiLabel2.Text = $"{Lang.II18N.PayInfo1_1}{min}{Lang.II18N.PayInfo1_2}{second}{Lang.II18N.PayInfo1_3}";
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors here are only logged, so one failed update does not stop later ticks.
                _logger.Error(ex, Lang.II18N.CallingPayInterfaceException);
            }

        }

        /// <summary>
        /// 微信支付回调方法
        /// </summary>
        /// <param name="e"></param>
        private async void OnTimeout(object? e)
        {
            // The callback is async void and may still be awaiting when the next 5-second tick
            // fires; such ticks are dropped rather than queued.
            if (_loadDataIsBusy)
            {                
                return;
            }
            _loadDataIsBusy = true;

            if (e != null)
            {
                // Only the QueryWXOrderOrCloseModel passed when the timer was created starts a
                // query; any other state just resets the flag.
                if(e is QueryWXOrderOrCloseModel queryWXOrderOrCloseModel)
                {                                                                          
                    var (returnModel, errorMsg) = await _authorizationApiUtil.QueryWXOrderOrClose(queryWXOrderOrCloseModel);

                    await ShowQueryWXOrderOrCloseReturnModel(queryWXOrderOrCloseModel.Id, returnModel, errorMsg);
                }
            }

            // Cleared after the result is handed over, which lets the next tick and Stop proceed.
            _loadDataIsBusy = false;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // If a query is still running, Stop blocks behind the mask until it ends, before
                // the timer and image are released.
                if (_loadDataIsBusy)
                {
                    this.ShowMask(Stop, true);
                }
                //停止定时器
                _timer?.Dispose();
                // Cleared after disposal so the field no longer holds a disposed timer.
                _timer = null;

                //释放二维码占用的内存
                if (_stopLoadData)
                {
                    // The QR bitmap exists only when _stopLoadData is true; the Image is set to
                    // null after disposal so the picture box does not keep a disposed image.
                    var oldImage = uiPictureBoxControl1.Image;
                    if(oldImage != null)
                    {
                        oldImage.Dispose();
                        uiPictureBoxControl1.Image = null;
                    }
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base form disposes its own controls after this form's resources have been
            // released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 判断是否正在查询支付结果
        /// </summary>
        private void Stop()
        {            
            // Checks the busy flag every 500 ms and blocks the calling thread until OnTimeout
            // clears it.
            while (_loadDataIsBusy)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(500);
                }).Wait();
            }
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeComponent()
        {
            uiLabel5 = new UILabel();
            uiLabel4 = new UILabel();
            uiLabel3 = new UILabel();
            uiLabel1 = new UILabel();
            uiLabel2 = new UILabel();
            uiPictureBoxControl1 = new PictureBox();
            pnlBtm.SuspendLayout();
            ((ISupportInitialize)uiPictureBoxControl1).BeginInit();
            SuspendLayout();
            // 
            // pnlBtm
            // 
            pnlBtm.Location = new Point(1, 497);
            pnlBtm.Size = new Size(658, 55);
            pnlBtm.Text = string.Empty;
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(530, 11);
            btnCancel.Size = new Size(10, 35);
            btnCancel.Visible = false;
            // 
            // btnOK
            // 
            btnOK.Location = new Point(415, 11);
            btnOK.Text = "btnOK";
            btnOK.Click += BtnOK_Click;
            // 
            // uiLabel5
            // 
            uiLabel5.Font = new Font(Font.FontFamily, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLabel5.ForeColor = Color.FromArgb(48, 48, 48);
            uiLabel5.Location = new Point(281, 111);
            uiLabel5.Name = "uiLabel5";
            uiLabel5.Size = new Size(255, 34);
            uiLabel5.TabIndex = 11;
            uiLabel5.Text = "uiLabel5";
            uiLabel5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // uiLabel4
            // 
            uiLabel4.Font = new Font(Font.FontFamily, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLabel4.ForeColor = Color.FromArgb(48, 48, 48);
            uiLabel4.Location = new Point(101, 111);
            uiLabel4.Name = "uiLabel4";
            uiLabel4.Size = new Size(174, 34);
            uiLabel4.TabIndex = 10;
            uiLabel4.Text = "uiLabel4";
            uiLabel4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // uiLabel3
            // 
            uiLabel3.Font = new Font(Font.FontFamily, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLabel3.ForeColor = Color.FromArgb(48, 48, 48);
            uiLabel3.Location = new Point(281, 67);
            uiLabel3.Name = "uiLabel3";
            uiLabel3.Size = new Size(255, 34);
            uiLabel3.TabIndex = 9;
            uiLabel3.Text = "uiLabel3";
            uiLabel3.TextAlign = ContentAlignment.MiddleLeft;
            uiLabel3.Visible = false;
            // 
            // uiLabel1
            // 
            uiLabel1.Font = new Font(Font.FontFamily, 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            uiLabel1.ForeColor = Color.FromArgb(48, 48, 48);
            uiLabel1.Location = new Point(101, 67);
            uiLabel1.Name = "uiLabel1";
            uiLabel1.Size = new Size(174, 34);
            uiLabel1.TabIndex = 8;
            uiLabel1.Text = "uiLabel1";
            uiLabel1.TextAlign = ContentAlignment.MiddleRight;
            uiLabel1.Visible = false;
            // 
            // uiLabel2
            // 
            uiLabel2.Font = new Font(Font.FontFamily, 9F, FontStyle.Bold, GraphicsUnit.Point, 134);
            uiLabel2.ForeColor = Color.FromArgb(80, 160, 255);
            uiLabel2.Location = new Point(1, 458);
            uiLabel2.Name = "uiLabel2";
            uiLabel2.Size = new Size(658, 34);
            uiLabel2.TabIndex = 14;
            uiLabel2.Text = "uiLabel2";
            uiLabel2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // uiPictureBoxControl1
            // 
            uiPictureBoxControl1.Location = new Point(189, 170);
            uiPictureBoxControl1.Name = "uiPictureBoxControl1";
            uiPictureBoxControl1.Size = new Size(280, 280);
            uiPictureBoxControl1.SizeMode = PictureBoxSizeMode.Zoom;
            uiPictureBoxControl1.TabIndex = 15;
            uiPictureBoxControl1.TabStop = false;
            // 
            // WXPayCodePage
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(660, 555);
            ControlBox = false;
            Controls.Add(uiPictureBoxControl1);
            Controls.Add(uiLabel2);
            Controls.Add(uiLabel5);
            Controls.Add(uiLabel4);
            Controls.Add(uiLabel3);
            Controls.Add(uiLabel1);
            Name = "WXPayCodePage";
            Text = "WXPayCodePage";
            Controls.SetChildIndex(pnlBtm, 0);
            Controls.SetChildIndex(uiLabel1, 0);
            Controls.SetChildIndex(uiLabel3, 0);
            Controls.SetChildIndex(uiLabel4, 0);
            Controls.SetChildIndex(uiLabel5, 0);
            Controls.SetChildIndex(uiLabel2, 0);
            Controls.SetChildIndex(uiPictureBoxControl1, 0);
            pnlBtm.ResumeLayout(false);
            ((ISupportInitialize)uiPictureBoxControl1).EndInit();
            ResumeLayout(false);
        }
    }
}
