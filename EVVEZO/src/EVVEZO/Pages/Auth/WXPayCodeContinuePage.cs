/*
 * Shows a WeChat pay record's amount, product details and payment QR code, then polls the order
 * status on a thread-pool timer through AuthorizationApiUtil. Each result is moved onto the UI
 * thread before it is handled. A paid or cancelled order is saved through IPayRecordService and
 * the form closes. A pending order refreshes the countdown, and a failed query shows its message
 * in red. The _Closing flag is shared between the timer callback and Dispose, and ShowInfoAsync
 * must be called after construction to start polling.
 */
using Commons;
using Sunny.UI;
using EVVEZO.Common;
using BriveVel.Entities;
using EVVEZO_Interface.Authorization;
using BriveVel.Authorization;
using BriveVel.Commons;

namespace EVVEZO.Pages.Auth;

public class WXPayCodeContinuePage : UIEditForm
{
    private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly IPayRecordService _PayRecordSer;
    private readonly AuthorizationApiUtil _AuthorizationApiUtil;

    /// <summary>
    /// True while a timer callback is querying and handling a result; later ticks skip while it is
    /// set, and Dispose waits for it to clear.
    /// </summary>
    private bool _Closing = false;
    private System.Threading.Timer? _Timer = null;
    private Color? _OldColor = null;
    /// <summary>
    /// Holds the last status the query reported; null until a paid, cancelled or pending reply
    /// arrives.
    /// </summary>
    private PayStatusEnum? _PayStatus = null;
    public PayStatusEnum? PayStatus
    {
        get
        {
            return _PayStatus;
        }

        protected set
        {
            _PayStatus = value;
        }
    }

    private System.ComponentModel.IContainer? components = null;
    private UILabel lblActualPrice;
    private UILabel lblActualPriceName;
    private UILabel lblProductVal;
    private UILabel lblProductProperty;
    private UILabel lblTip;
    private PictureBox pbQRCode;

    public WXPayCodeContinuePage(IPayRecordService payRecordService, AuthorizationApiUtil authorizationApiUtil)
    {
        InitializeComponent();
        _PayRecordSer = payRecordService;
        _AuthorizationApiUtil = authorizationApiUtil;
    }

    /// <summary>
    /// Product types 1, 2 and 3 reveal the product labels; any other type leaves them hidden. Type
    /// 2 requires AuthBeginDate and AuthEndDate to be set.
    /// </summary>
    public async void ShowInfoAsync(PayRecord payRecord, int payDeadlineSecond)
    {
        lblActualPrice.Text = payRecord.ActualPayPrice.ToString() + LanguageStaticTrans.元;

        if (payRecord.ProductType == 1)
        {
            lblProductProperty.Text = LanguageStaticTrans.点数;
            lblProductVal.Text = $"{payRecord.PurchaseAllPoints}{LanguageStaticTrans.个数}";
            lblProductProperty.Visible = true;
            lblProductVal.Visible = true;
        }
        else if (payRecord.ProductType == 2)
        {
            lblProductProperty.Text = LanguageStaticTrans.授权期限;
            lblProductVal.Text = payRecord.AuthBeginDate!.Value.ToString("yyyy-MM-dd") + LanguageStaticTrans.至 + payRecord.AuthEndDate!.Value.ToString("yyyy-MM-dd");
            lblProductProperty.Visible = true;
            lblProductVal.Visible = true;
        }
        else if (payRecord.ProductType == 3)
        {
            lblProductProperty.Text = LanguageStaticTrans.软件;
            lblProductVal.Text = payRecord.ProductName;
            lblProductProperty.Visible = true;
            lblProductVal.Visible = true;
        }

        // Saves the initial tip color so it can be restored after an error has turned it red.
        _OldColor = lblTip.ForeColor;
        pbQRCode.Image = Common.Common.GenQRCode(payRecord.PayQRCode!);

        // Splits the deadline into minutes and seconds, e.g. 125 seconds gives 2 minutes 5
        // seconds.
        int min = payDeadlineSecond / 60;
        int second = payDeadlineSecond % 60;
        lblTip.Text = $"{LanguageStaticTrans.二维码付款剩余时间}{min}{LanguageStaticTrans.分钟}{second}{LanguageStaticTrans.秒}";

        QueryWXOrderOrCloseModel model = new QueryWXOrderOrCloseModel
        {
            Id = payRecord.Id,
            OrderNo = payRecord.OrderNo
        };

        // The first query runs after 7000 ms and then every 5000 ms, each time receiving the same
        // model as state.
        _Timer = new System.Threading.Timer(QueryFun, model, 7000, 5000);
    }

    /// <summary>
    /// 查询微信支付订单的定时器回调方法
    /// </summary>
    /// <param name="state"></param>
    private async void QueryFun(object? state)
    {
        // Skips this tick if an earlier query is still in progress.
        if (_Closing)
        {
            return;
        }

        _Closing = true;

        if (state != null)
        {
            QueryWXOrderOrCloseModel? model = state as QueryWXOrderOrCloseModel;
            if (model != null)
            {
                var result = await _AuthorizationApiUtil.QueryWXOrderOrClose(model);

                // When handling is posted to the UI thread, this await ends once the post is made,
                // so the flag can clear before the UI work finishes.
                await QueryWXOrderOrCloseHandle(model.Id!, result.queryModel, result.errorMsg);
            }
        }

        _Closing = false;
    }

    /// <summary>
    /// 处理微信扫码支付订单查询结果
    /// </summary>
    /// <param name="payRecordId">支付记录表Id</param>
    /// <param name="returnModel">QueryWXOrderOrClose接口返回值</param>
    /// <param name="showTip">提示信息</param>
    /// <returns></returns>
    private async Task QueryWXOrderOrCloseHandle(string payRecordId, QueryWXOrderOrCloseReturnModel? returnModel, string showTip)
    {
        try
        {
            // Timer callbacks arrive off the UI thread, so the method re-enters itself on the UI
            // thread through BeginInvoke.
            if (lblTip.InvokeRequired)
            {
                lblTip.BeginInvoke(new Func<string, QueryWXOrderOrCloseReturnModel, string, Task>(QueryWXOrderOrCloseHandle), payRecordId, returnModel, showTip);
            }
            else
            {
                // A null model means the API call failed; showTip then carries the error text.
                if (returnModel == null)
                {
                    //访问接口报错
                    lblTip.Text = showTip;
                    lblTip.ForeColor = Color.Red;
                }
                else
                {
                    if (this._OldColor != null)
                    {
                        lblTip.ForeColor = (Color)this._OldColor!;
                    }

                    // Paid and cancelled results are persisted, set IsOK and close the form;
                    // status values other than these three leave the tip unchanged.
                    if (returnModel.PayStatus == (int)PayStatusEnum.Paid)
                    {
                        //支付成功
                        _PayStatus = PayStatusEnum.Paid;
                        await _PayRecordSer.WXPaySucceed(payRecordId, returnModel.PayTime, returnModel.PayNo);
                        IsOK = true;
                        Close();

                    }
                    else if (returnModel.PayStatus == (int)PayStatusEnum.Cancled)
                    {
                        //关闭订单成功
                        _PayStatus = PayStatusEnum.Cancled;
                        await _PayRecordSer.WXPayClosed(payRecordId, returnModel.PayCloseTime);
                        IsOK = true;
                        Close();

                    }
                    else if (returnModel.PayStatus == (int)PayStatusEnum.PendingPayment)
                    {
                        _PayStatus = PayStatusEnum.PendingPayment;

                        //展示剩余支付时间
                        int min = returnModel.PayDeadlineSecond.GetValueOrDefault() / 60;
                        int second = returnModel.PayDeadlineSecond.GetValueOrDefault() % 60;
                        lblTip.Text = $"{LanguageStaticTrans.二维码付款剩余时间}{min}{LanguageStaticTrans.分钟}{second}{LanguageStaticTrans.秒}";
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and not rethrown, so later timer ticks still run.
            _logger.Error(ex, LanguageStaticTrans.执行QueryWXOrderOrCloseHandle方法时出现错误_);
        }
    }

    private void btnOK_Click(object? sender, EventArgs e)
    {
        // The button is labelled as a close button and only sets IsOK here.
        IsOK = true;
    }

    /// <summary>
    /// 等待正在进行的订单查询结束
    /// </summary>
    private void WaitClosing()
    {
        // Blocks the calling thread in 500 ms steps until the in-flight query clears the flag.
        while (_Closing)
        {
            Task.Run(async () => await Task.Delay(500)).Wait();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (_Closing)
            {
                // Shows a mask while waiting for a running query to finish before the timer is
                // released.
                this.ShowMask(WaitClosing, true, null, 200, LanguageStaticTrans.正在关闭_请稍候);
            }

            // Disposing the timer stops future ticks.
            _Timer?.Dispose();
            _Timer = null;

            // The QR bitmap made by GenQRCode belongs to this form, so it is released here.
            Image? image = pbQRCode.Image;
            if (image != null)
            {
                image.Dispose();
                pbQRCode.Image = null;
            }

            if (components != null)
            {
                components.Dispose();
            }
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the cancel button is hidden, the OK button is relabelled and wired to
    /// btnOK_Click, and the product labels start hidden until ShowInfoAsync fills them.
    /// </summary>
    private void InitializeComponent()
    {
        lblActualPrice = new UILabel();
        lblActualPriceName = new UILabel();
        lblProductVal = new UILabel();
        lblProductProperty = new UILabel();
        lblTip = new UILabel();
        pbQRCode = new PictureBox();
        pnlBtm.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)pbQRCode).BeginInit();
        SuspendLayout();
        // 
        // pnlBtm
        // 
        pnlBtm.Location = new Point(1, 497);
        pnlBtm.Size = new Size(658, 55);
        pnlBtm.Text = "";
        // 
        // btnCancel
        // 
        btnCancel.Location = new Point(530, 20);
        btnCancel.Size = new Size(10, 35);
        btnCancel.Visible = false;
        // 
        // btnOK
        // 
        btnOK.Location = new Point(415, 11);
        btnOK.Text = LanguageStaticTrans.关闭;
        btnOK.Click += btnOK_Click;
        // 
        // lblActualPrice
        // 
        lblActualPrice.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblActualPrice.ForeColor = Color.FromArgb(48, 48, 48);
        lblActualPrice.Location = new Point(281, 111);
        lblActualPrice.Name = "lblActualPrice";
        lblActualPrice.Size = new Size(255, 34);
        lblActualPrice.TabIndex = 11;
        lblActualPrice.Text = "lblActualPrice";
        lblActualPrice.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // lblActualPriceName
        // 
        lblActualPriceName.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblActualPriceName.ForeColor = Color.FromArgb(48, 48, 48);
        lblActualPriceName.Location = new Point(101, 111);
        lblActualPriceName.Name = "lblActualPriceName";
        lblActualPriceName.Size = new Size(174, 34);
        lblActualPriceName.TabIndex = 10;
        lblActualPriceName.Text = LanguageStaticTrans.实付金额_;
        lblActualPriceName.TextAlign = ContentAlignment.MiddleRight;
        // 
        // lblProductVal
        // 
        lblProductVal.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblProductVal.ForeColor = Color.FromArgb(48, 48, 48);
        lblProductVal.Location = new Point(281, 67);
        lblProductVal.Name = "lblProductVal";
        lblProductVal.Size = new Size(255, 34);
        lblProductVal.TabIndex = 9;
        lblProductVal.Text = "lblProductVal";
        lblProductVal.TextAlign = ContentAlignment.MiddleLeft;
        lblProductVal.Visible = false;
        // 
        // lblProductProperty
        // 
        lblProductProperty.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
        lblProductProperty.ForeColor = Color.FromArgb(48, 48, 48);
        lblProductProperty.Location = new Point(101, 67);
        lblProductProperty.Name = "lblProductProperty";
        lblProductProperty.Size = new Size(174, 34);
        lblProductProperty.TabIndex = 8;
        lblProductProperty.Text = LanguageStaticTrans.产品属性_;
        lblProductProperty.TextAlign = ContentAlignment.MiddleRight;
        lblProductProperty.Visible = false;
        // 
        // lblTip
        // 
        lblTip.Font = new Font("微软雅黑", 9F, FontStyle.Bold, GraphicsUnit.Point, 134);
        lblTip.ForeColor = Color.FromArgb(80, 160, 255);
        lblTip.Location = new Point(1, 458);
        lblTip.Name = "lblTip";
        lblTip.Size = new Size(658, 34);
        lblTip.TabIndex = 14;
        lblTip.Text = LanguageStaticTrans.请使用微信扫码支付;
        lblTip.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // pbQRCode
        // 
        pbQRCode.Location = new Point(189, 170);
        pbQRCode.Name = "pbQRCode";
        pbQRCode.Size = new Size(280, 280);
        pbQRCode.SizeMode = PictureBoxSizeMode.Zoom;
        pbQRCode.TabIndex = 15;
        pbQRCode.TabStop = false;
        // 
        // WXPayCodeContinuePage
        // 
        AutoScaleMode = AutoScaleMode.None;
        ClientSize = new Size(660, 555);
        ControlBox = false;
        Controls.Add(pbQRCode);
        Controls.Add(lblTip);
        Controls.Add(lblActualPrice);
        Controls.Add(lblActualPriceName);
        Controls.Add(lblProductVal);
        Controls.Add(lblProductProperty);
        Name = "WXPayCodeContinuePage";
        Text = LanguageStaticTrans.微信扫码支付;
        Controls.SetChildIndex(pnlBtm, 0);
        Controls.SetChildIndex(lblProductProperty, 0);
        Controls.SetChildIndex(lblProductVal, 0);
        Controls.SetChildIndex(lblActualPriceName, 0);
        Controls.SetChildIndex(lblActualPrice, 0);
        Controls.SetChildIndex(lblTip, 0);
        Controls.SetChildIndex(pbQRCode, 0);
        pnlBtm.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)pbQRCode).EndInit();
        ResumeLayout(false);
    }
}
