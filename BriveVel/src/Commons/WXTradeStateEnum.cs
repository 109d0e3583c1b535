/*
 * Trade result states with implicit values: SUCCESS 0, NOTPAY 1, CLOSED 2.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 支付成功否
    /// </summary>
    public enum WXTradeStateEnum
    {
        SUCCESS,

        NOTPAY,

        CLOSED
    }

}
