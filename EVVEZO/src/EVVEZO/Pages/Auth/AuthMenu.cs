/*
 * Builds the context menu behind the main window's authorization button. Each item is a click
 * handler that opens a modal page and acts on the result once it closes. The three detail items
 * share one handler and differ only by product type. Purchase, pending orders and update download
 * each connect their own page to the injected services. Purchase and the pending-order loop await
 * remote or database calls before a dialog opens, so their dialogs appear only after those calls
 * finish.
 */
using BriveVel.Authorization;
using BriveVel.Commons;
using EVVEZO.Common;
using EVVEZO.Common.HardCode;
using EVVEZO_Interface.Authorization;
using Sunny.UI;

namespace EVVEZO.Pages.Auth
{
    /// <summary>
    /// 主窗口“授权”按钮的菜单：各类授权明细、立即同步、购买、待支付订单、下载更新
    /// </summary>
    public class AuthMenu : UIContextMenuStrip
    {
        public AuthMenu(AuthorizationUtil authorizationUtil, AuthorizationApiUtil authorizationApiUtil, ITP_DevAuthorizationService devAuthorizationService,
            IPayRecordService payRecordService, IHttpClientFactory httpClientFactory)
        {
            // Each label is paired with the product type whose authorization rows its dialog
            // lists, and the enum is passed on as its int value.
            foreach (var (text, productType) in new[] { (OperInterface.AuthSMTRobotText, ProductTypeEnum.CountSale), (OperInterface.AuthLaserText, ProductTypeEnum.DurationSale), (OperInterface.AuthRobotText, ProductTypeEnum.FeatureSale) })
            {
                Items.Add(text, null, async (s, e) =>
                {
                    // The page is disposed when the handler ends, right after its dialog closes.
                    using var page = new DevAuthPage();
                    page.Render();
                    page.SetGridData(await devAuthorizationService.GetDataByProductTypeAsync((int)productType), productType);
                    page.ShowDialog();
                });
            }
            // The bool result is dropped; Authorize shows every tip itself, so this item only
            // triggers a manual check.
            Items.Add("立即同步", null, (s, e) => Program.Authorize(authorizationUtil, true));
            Items.Add("购买", null, async (s, e) =>
            {
                string number = new HardwareInfo().GetAuthorizationNumber;
                using var page = new PurchasePage(await authorizationApiUtil.GetProductInfo(number), devAuthorizationService, payRecordService, authorizationApiUtil, authorizationUtil, number);
                page.Render();
                page.ShowDialog();
                // 关闭二维码页时订单可能仍未支付：只有已支付才把购买写入本地授权
                if (page.PayStatus == PayStatusEnum.Paid)
                {
                    var (ok, msg) = await authorizationUtil.SyncDevAndDevAuthAfterPaied(number, new List<string> { page.SelectedProductNo });
                    if (ok) FormEx.ShowSuccessDialog2(null, msg); else FormEx.ShowErrorDialog2(null, msg);
                }
            });
            Items.Add("待支付订单", null, async (s, e) =>
            {
                // An empty list opens nothing; otherwise the dialogs open one after another, and
                // each order is queried only after the previous dialog closes.
                foreach (var order in await payRecordService.GetNotCompleteListAsync())
                {
                    using var page = new SelectPayPage(order.Id, payRecordService, authorizationApiUtil);
                    page.Render();
                    await page.QueryOrderAsync();
                    page.ShowDialog();
                }
            });
            Items.Add("下载更新", null, (s, e) =>
            {
                using var page = new UpdateDownLoadPage(httpClientFactory);
                page.Render();
                page.ShowDialog();
                if (page.IsOK) FormEx.ShowSuccessDialog2(null, page.FilePath); else FormEx.ShowErrorDialog2(null, page.ErrorMsg);
            });
        }
    }
}
