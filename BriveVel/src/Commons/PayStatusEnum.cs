/*
 * Payment states 0 to 2; PendingPayment is 0, so it is the default.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 支付状态枚举
    /// </summary>
    public enum PayStatusEnum
    {
        PendingPayment = 0,
        Paid = 1,
        Cancled=2
    }
}
