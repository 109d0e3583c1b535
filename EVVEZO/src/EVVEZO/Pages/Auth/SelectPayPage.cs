/*
 * Shows a dialog for one payment record, identified by id, that lets the user either continue
 * paying a pending WeChat order or close it. QueryOrderAsync loads the local record and starts a
 * gateway query without waiting for it; that query fills PayStatus and deadlineSecond. The two
 * button handlers reuse that status, read the record again, and then either query again and open
 * the QR code page or ask the gateway to close the order. Both handlers then set IsOK and close
 * the dialog. IsQuerying keeps gateway calls from overlapping, and IsContinuePay keeps the two
 * handlers from overlapping.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using App;
using Sunny.UI;
using EVVEZO.Common;
using EVVEZO_Interface.Authorization;
using BriveVel.Authorization;
using BriveVel.Commons;
using BriveVel.Entities;

namespace EVVEZO.Pages.Auth
{
    /// <summary>
    /// 到支付页面
    /// <para>
    /// 支持表单模式(ShowDialog)打开，
    /// 必需参数：Id为到支付id，PayStatus属性用于查询界面关闭后读取订单支付状态（可能为 null:未查询,0:未支付,1:已支付,2:已关闭）
    /// </para>
    /// </summary>
    public class SelectPayPage : UIEditForm
    {
        // ReSharper disable once InconsistentNaming
        private readonly string id;

        /// <summary>
        /// Reads the local record by id and records a reply from the gateway as paid (WXPaySucceed)
        /// or closed (WXPayClosed).
        /// </summary>
        private readonly IPayRecordService payRecordService;
        /// <summary>
        /// Makes the gateway query and close calls, each returning a tuple: Item1 is the reply, or
        /// null on failure, in which case Item2 holds the message shown to the user.
        /// </summary>
        private readonly AuthorizationApiUtil authorizationApiUtil;

        /// <summary>
        /// 得到支付状态
        /// </summary>
        public PayStatusEnum? PayStatus { get; protected set; }

        /// <summary>
        /// 倒计时秒数
        /// </summary>
        private int? deadlineSecond;

        /// <summary>
        /// 支付记录
        /// </summary>
        private PayRecord PayRecord;

        /// <summary>
        /// 是否正在查询
        /// </summary>
        private bool IsQuerying;

        /// <summary>
        /// 是否正在继续支付或关闭订单
        /// </summary>
        private bool IsContinuePay;

        /// <summary>
        /// InitializeComponent adds nothing to this container, so Dispose only releases it if
        /// something else assigns it.
        /// </summary>
        private IContainer components = null;
        private UIButton btnContinuePay;
        private UIButton btnCloseOrder;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="id"></param>
        /// <param name="payRecordService"></param>
        /// <param name="authorizationApiUtil"></param>
        public SelectPayPage(string id, IPayRecordService payRecordService, AuthorizationApiUtil authorizationApiUtil)
        {
            // Builds the controls and wires their Click handlers, which cannot fire until the form
            // is shown, so the fields assigned after it are set in time.
            InitializeComponent();
            this.id = id;
            this.payRecordService = payRecordService;
            this.authorizationApiUtil = authorizationApiUtil;
        }

        /// <summary>
        /// 查询账单信息
        /// </summary>
        public async Task QueryOrderAsync()
        {
            // 找到一个支付记录
            var one = await payRecordService.GetOneById(id);
            // The cached record only supplies OrderNo here; the button handlers read the record
            // again instead of using this copy.
            PayRecord = one;
            // 从微信服务器查询一次支付记录
            var arg3 = new QueryWXOrderOrCloseModel()
            {
                Id = id,
                OrderNo = PayRecord.OrderNo
            };
            // The task is discarded, so this method returns before the reply arrives; until then
            // PayStatus is null and IsQuerying is true, so a button pressed early only shows the
            // retry warning.
            _ = QueryWxOrderOrCloseAsync(arg3);
        }

        /// <summary>
        /// 事件：继续支付
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ContinuePayClick(object sender, EventArgs e)
        {
            // A query still in flight means PayStatus may be null or stale, so the user is asked
            // to try again instead of acting on it.
            if (IsQuerying)
            {
                this.ShowWarningDialog(ErrMsg.Trying);
                return;
            }

            // A second click while a handler is still awaiting is dropped silently.
            if (IsContinuePay)
            {
                return;
            }

            try
            {
                // The flag is set inside try, so the finally clears it even when the switch below
                // returns early.
                IsContinuePay = true;
                // Status from the last query short-circuits the button; Paid or Cancled needs no
                // new gateway call.
                switch (PayStatus)
                {
                    case PayStatusEnum.Paid:
                        this.ShowInfoDialog2(Strings.SelectPayPage_Payed, true);
                        return;
                    case PayStatusEnum.Cancled:
                        this.ShowInfoDialog2(Strings.SelectPayPage_Closed, true);
                        return;
                }

                // Reading from storage again picks up any WXPaySucceed or WXPayClosed write made
                // by the earlier query.
                var payRecord = await payRecordService.GetOneById(id);
                // A missing record or one already not PendingPayment locally skips straight to closing
                // this dialog with IsOK set.
                if (payRecord != null &&
                    payRecord.PayStatus == (int)PayStatusEnum.PendingPayment) // 找到一个支付记录, 并且该支付记录尚未支付
                {
                    // 从微信服务器查询一次支付记录
                    var arg3 =
                        new QueryWXOrderOrCloseModel()
                        {
                            Id = id,
                            OrderNo = payRecord.OrderNo
                        };
                    // Awaited, unlike in QueryOrderAsync, so the switch below sees this reply; a
                    // failed query leaves PayStatus null, which falls through to the QR page just
                    // like PendingPayment.
                    await QueryWxOrderOrCloseAsync(arg3);
                    switch (PayStatus)
                    {
                        case PayStatusEnum.Paid:
                            this.ShowInfoDialog2(Strings.SelectPayPage_Payed, true);
                            return;
                        case PayStatusEnum.Cancled:
                            this.ShowInfoDialog2(Strings.SelectPayPage_Closed, true);
                            return;
                    }

                    // The using declaration disposes the QR page once this block ends, after
                    // ShowDialog has returned.
                    using var form = new WXPayCodeContinuePage(payRecordService, authorizationApiUtil);
                    form.Render();
                    // The remaining seconds from the last PendingPayment reply seed the QR page countdown;
                    // null becomes 0.
                    form.ShowInfoAsync(payRecord, deadlineSecond.GetValueOrDefault());
                    form.ShowDialog();
                    // Only a non-null result from the QR page replaces this dialog's status; null
                    // keeps the status from the query, for example PendingPayment.
                    if (form.PayStatus != null)
                    {
                        PayStatus = form.PayStatus;
                    }
                }

                // Reached on every path that does not return early, including a missing record, so
                // IsOK alone does not say whether payment happened; the caller reads PayStatus for
                // that.
                IsOK = true;
                Close();
            }
            finally
            {
                IsContinuePay = false;
            }
        }

        /// <summary>
        /// 事件：关闭订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CloseOrderClick(object sender, EventArgs e)
        {
            if (IsQuerying)
            {
                this.ShowWarningDialog(ErrMsg.Trying);
                return;
            }

            if (IsContinuePay)
            {
                return;
            }

            // The confirmation comes before IsContinuePay is set, so declining it leaves all state
            // unchanged.
            if (!this.ShowAskDialog2(Strings.SelectPayPage_QueryConfirm, true, UIMessageDialogButtons.Cancel))
            {
                return;
            }

            try
            {
                IsContinuePay = true;
                // Uses the same short-circuit on the last known status as ContinuePayClick.
                switch (PayStatus)
                {
                    case PayStatusEnum.Paid:
                        this.ShowInfoDialog2(Strings.SelectPayPage_Payed, true);
                        return;
                    case PayStatusEnum.Cancled:
                        this.ShowInfoDialog2(Strings.SelectPayPage_Closed, true);
                        return;
                }

                var payRecord = await payRecordService.GetOneById(id);
                // 如果支付记录未找到，关闭窗体继续运行
                // 如果没有支付，关闭微信订单
                if (payRecord != null && payRecord.PayStatus == (int)PayStatusEnum.PendingPayment)
                {
                    // No fresh query is made first; the close reply itself reports the order's
                    // current status.
                    var arg3 = new QueryWXOrderOrCloseModel()
                    {
                        Id = id,
                        OrderNo = payRecord.OrderNo
                    };
                    // The reply can still be Paid if payment landed before the close; PayStatus
                    // reflects that and the dialog closes either way.
                    await CloseWxOrderAsync(arg3);
                }

                IsOK = true;
                Close();
            }
            finally
            {
                IsContinuePay = false;
            }
        }

        /// <summary>
        /// 事件：取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            if (IsQuerying)
            {
                this.ShowWarningDialog(ErrMsg.Trying);
                return;
            }

            // Sets IsOK without touching PayStatus, so the caller still sees whatever the last
            // query produced, including null.
            IsOK = true;
        }

        /// <summary>
        /// 查询微信订单的支付或关闭状态并进行处理
        /// </summary>
        /// <param name="model"></param>
        private async Task QueryWxOrderOrCloseAsync(QueryWXOrderOrCloseModel model)
        {
            // A query already in flight makes this call return at once, leaving PayStatus and
            // deadlineSecond as they are.
            if (IsQuerying)
            {
                return;
            }

            try
            {
                // 开始查询
                IsQuerying = true;
                // 查询账单信息
                PayStatus = null;
                // Both are cleared before the call, so a failed reply or an unrecognised status
                // leaves PayStatus null ("not queried") rather than a stale value.
                deadlineSecond = null;

                var rs = await authorizationApiUtil.QueryWXOrderOrClose(model);
                // On failure the error is shown and PayStatus stays null, which the button
                // handlers do not treat as Paid or Cancled.
                if (rs.Item1 == null)
                {
                    this.ShowErrorDialog2(rs.Item2);
                    return;
                }

                if (rs.Item1.PayStatus == (int)PayStatusEnum.Paid) // 查看了支付记录, 并且支付成功
                {
                    // The local record is updated before PayStatus is set, so a caller reading
                    // PayStatus as Paid can rely on the record already being marked paid.
                    await payRecordService.WXPaySucceed(id, rs.Item1.PayTime, rs.Item1.PayNo!);
                    PayStatus = PayStatusEnum.Paid;
                }
                else if (rs.Item1.PayStatus == (int)PayStatusEnum.Cancled) // 查看了支付记录, 并且支付关闭
                {
                    // 更新支付记录
                    await payRecordService.WXPayClosed(id, rs.Item1.PayCloseTime);
                    PayStatus = PayStatusEnum.Cancled;
                }
                else if (rs.Item1.PayStatus == (int)PayStatusEnum.PendingPayment)
                {
                    PayStatus = PayStatusEnum.PendingPayment;
                    // Only a PendingPayment reply sets the countdown; every other outcome leaves it null,
                    // and the QR page then gets 0 from GetValueOrDefault.
                    deadlineSecond = rs.Item1.PayDeadlineSecond;
                }
            }
            finally
            {
                IsQuerying = false;
            }
        }

        /// <summary>
        /// 关闭微信订单并进行处理
        /// </summary>
        /// <param name="model"></param>
        private async Task CloseWxOrderAsync(QueryWXOrderOrCloseModel model)
        {
            // This shares the IsQuerying guard with the query method, so a close cannot start
            // while a query runs, and the reverse.
            if (IsQuerying)
            {
                return;
            }

            try
            {
                IsQuerying = true;
                PayStatus = null;
                deadlineSecond = null;

                var rs = await authorizationApiUtil.CloseWXOrder(model);
                if (rs.Item1 == null)
                {
                    this.ShowErrorDialog2(rs.Item2);
                    return;
                }

                if (rs.Item1.PayStatus == (int)PayStatusEnum.Paid) // 订单已经支付成功, 无法关闭
                {
                    // The order was paid before the close reached the gateway, so the local record
                    // is marked paid and the user is warned instead of told it closed.
                    await payRecordService.WXPaySucceed(id, rs.Item1.PayTime, rs.Item1.PayNo!);
                    PayStatus = PayStatusEnum.Paid;
                    this.ShowWarningDialog2(StringTable.LoadString768());
                }
                else if (rs.Item1.PayStatus == (int)PayStatusEnum.Cancled) // 订单已经关闭
                {
                    // 更新支付记录
                    await payRecordService.WXPayClosed(id, rs.Item1.PayCloseTime);
                    PayStatus = PayStatusEnum.Cancled;
                    this.ShowSuccessDialog2(Strings.SelectPayPage_ClosedTip);
                }
                else if (rs.Item1.PayStatus == (int)PayStatusEnum.PendingPayment)
                {
                    // Unlike the query path, deadlineSecond stays null here, because this reply is
                    // not used to seed a countdown.
                    PayStatus = PayStatusEnum.PendingPayment;
                    this.ShowWarningDialog2(StringTable.LoadString770());
                }
            }
            finally
            {
                IsQuerying = false;
            }
        }

        /// <summary>
        /// Releases the components container only on an explicit dispose, then lets the base form
        /// release its own controls.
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
        /// Lays out the two action buttons above the inherited bottom panel and hides btnOK, so
        /// Cancel is the only button left on that panel.
        /// </summary>
        private void InitializeComponent()
        {
            btnContinuePay = new UIButton();
            btnCloseOrder = new UIButton();
            pnlBtm.SuspendLayout();
            SuspendLayout();
            // 
            // pnlBtm
            // 
            pnlBtm.Location = new Point(1, 269);
            pnlBtm.Size = new Size(550, 55);
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(422, 12);
            btnCancel.Text = Strings.SelectPayPage_BtnCancel;
            btnCancel.Click += BtnCancel_Click;
            // 
            // btnOK
            // 
            btnOK.Location = new Point(307, 12);
            btnOK.Visible = false;
            // 
            // btnContinuePay
            // 
            btnContinuePay.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnContinuePay.Location = new Point(79, 129);
            btnContinuePay.MinimumSize = new Size(1, 1);
            btnContinuePay.Name = "btnContinuePay";
            btnContinuePay.Size = new Size(150, 52);
            btnContinuePay.TabIndex = 2;
            btnContinuePay.Text = Strings.SelectPayPage_BtnContinuePay;
            btnContinuePay.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnContinuePay.Click += ContinuePayClick;
            // 
            // btnCloseOrder
            // 
            btnCloseOrder.Font = new Font(StringTable.GetString6(), 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnCloseOrder.Location = new Point(308, 129);
            btnCloseOrder.MinimumSize = new Size(1, 1);
            btnCloseOrder.Name = "btnCloseOrder";
            btnCloseOrder.Size = new Size(150, 52);
            btnCloseOrder.TabIndex = 3;
            btnCloseOrder.Text = Strings.SelectPayPage_BtnCloseOrder;
            btnCloseOrder.TipsFont = new Font(StringTable.GetString6(), 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnCloseOrder.Click += CloseOrderClick;
            // 
            // SelectPayPage
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(552, 327);
            Controls.Add(btnCloseOrder);
            Controls.Add(btnContinuePay);
            Name = "SelectPayPage";
            Text = Strings.SelectPayPage_Title;
            Controls.SetChildIndex(pnlBtm, 0);
            Controls.SetChildIndex(btnContinuePay, 0);
            Controls.SetChildIndex(btnCloseOrder, 0);
            pnlBtm.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
