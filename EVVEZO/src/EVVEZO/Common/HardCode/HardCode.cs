/*
 * Column names for the authorization detail grid, taken by nameof from TP_DevAuthorization
 * properties so that a renamed property renames its column too, plus date formats, status labels
 * and window titles.
 */
using BriveVel.Entities;

namespace EVVEZO.Common.HardCode
{
    /// <summary>授权明细表格的列名（同时是 DataTable 列名和 DataPropertyName）</summary>
    public static class TpDevAuth
    {
        /// <summary>
        /// The value is the property name, "ProductNo".
        /// </summary>
        public const string PRODUCTNO = nameof(TP_DevAuthorization.ProductNo);
        public const string PRODUCTNAME = nameof(TP_DevAuthorization.ProductName);
        public const string PURCHASEPOINTS = nameof(TP_DevAuthorization.PurchasePoints);
        public const string ADJUSTPOINTS = nameof(TP_DevAuthorization.AdjustPoints);
        public const string AUTHPOINTS = nameof(TP_DevAuthorization.AuthPoints);
        public const string AUTHORIZATIONVALIDITYBEGINTIME = nameof(TP_DevAuthorization.AuthorizationValidityBeginTime);
        public const string AUTHORIZATIONVALIDITYENDTIME = nameof(TP_DevAuthorization.AuthorizationValidityEndTime);
        public const string ISENABLED = nameof(TP_DevAuthorization.IsEnabled);
        public const string CREATETIME = nameof(TP_DevAuthorization.CreateTime);
    }

    public static class StrFormat
    {
        /// <summary>
        /// Renders as four-digit year, month, day, then 24-hour time with seconds; TimeFormat below
        /// uses the same pattern.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Status label texts: "正常" and "失效".
        /// </summary>
        public const string NormalTxt = "正常";
        public const string InvalidTxt = "失效";
    }

    /// <summary>授权明细窗口标题</summary>
    public static class OperInterface
    {
        /// <summary>
        /// Window titles for point-based, time-based and feature-based authorization.
        /// </summary>
        public const string AuthSMTRobotText = "点数授权";
        public const string AuthLaserText = "时长授权";
        public const string AuthRobotText = "功能授权";
    }
}
