/*
 * Key names for the authorization service endpoints in appSettings. Each value is its own constant
 * name through nameof, so renaming a constant changes the key that is looked up.
 */
namespace EVVEZO.Common.AppSettingConfig
{
    /// <summary>App.config appSettings 中授权服务各接口地址的键名</summary>
    public static class AppSettingField
    {
        /// <summary>
        /// Every key follows the pattern Auth_BaseAddrees_Auth_ plus an endpoint name, and must
        /// match App.config exactly, including case.
        /// </summary>
        public const string Auth_BaseAddrees_Auth_SyncAuthorizationFirst = nameof(Auth_BaseAddrees_Auth_SyncAuthorizationFirst);
        public const string Auth_BaseAddrees_Auth_SyncDevInfo = nameof(Auth_BaseAddrees_Auth_SyncDevInfo);
        public const string Auth_BaseAddrees_Auth_SyncAuthorization = nameof(Auth_BaseAddrees_Auth_SyncAuthorization);
        public const string Auth_BaseAddrees_Auth_SyncDevAndDevAuth = nameof(Auth_BaseAddrees_Auth_SyncDevAndDevAuth);
        public const string Auth_BaseAddrees_Auth_PayRecord = nameof(Auth_BaseAddrees_Auth_PayRecord);
        /// <summary>
        /// The WX keys address the WeChat Pay order creation, query and close calls.
        /// </summary>
        public const string Auth_BaseAddrees_Auth_WXPay = nameof(Auth_BaseAddrees_Auth_WXPay);
        public const string Auth_BaseAddrees_Auth_WXQueryOrder = nameof(Auth_BaseAddrees_Auth_WXQueryOrder);
        public const string Auth_BaseAddrees_Auth_WXCloseOrder = nameof(Auth_BaseAddrees_Auth_WXCloseOrder);
        public const string Auth_BaseAddrees_Auth_ProductInfo = nameof(Auth_BaseAddrees_Auth_ProductInfo);
        public const string Auth_BaseAddrees_Auth_OneProductInfo = nameof(Auth_BaseAddrees_Auth_OneProductInfo);
    }
}
