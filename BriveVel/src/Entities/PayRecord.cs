/*
 * Maps a recharge order row through SqlSugar, keyed by a string Id and carrying product, price,
 * point, duration, payment and deadline fields as plain settable properties with no logic or
 * validation.
 */
using SqlSugar;

namespace BriveVel.Entities;

/// <summary>
/// 充值订单
/// </summary>
public class PayRecord
{
    /// <summary>
    /// Not marked IsIdentity, so the key is not auto-incremented and is set by whoever creates the
    /// record; null! only silences nullable warnings.
    /// </summary>
    [SugarColumn(IsPrimaryKey = true)]
    public string Id { get; set; } = null!;

    public string? DeviceId { get; set; }

    public string? ProductNo { get; set; }

    public int ProductType { get; set; }

    public string ProductName { get; set; } = null!;

    public decimal UnitPrice { get; set; }

    public int? BuyPoint { get; set; }

    public int? GiftPoint { get; set; }

    public int? PurchaseAllPoints { get; set; }

    public int? ValidityNumber { get; set; }

    public int? DurationOfEffect { get; set; }

    public int? DurationType { get; set; }

    public int? GiftDurationCount { get; set; }

    public int? GiftDurationType { get; set; }

    public DateTime? AuthBeginDate { get; set; }

    public DateTime? AuthEndDate { get; set; }

    /// <summary>
    /// Nothing here ties PayablePrice, ActualPayPrice and DiscountAmount together; any relation
    /// among them is kept by the code that sets them.
    /// </summary>
    public decimal PayablePrice { get; set; }

    public decimal ActualPayPrice { get; set; }

    public decimal DiscountAmount { get; set; }

    public DateTime? PayTime { get; set; }

    public string? OrderNo { get; set; }

    public int? PayType { get; set; }

    public string? PayNo { get; set; }

    /// <summary>
    /// Non-nullable, so an unset status reads as 0.
    /// </summary>
    public int PayStatus { get; set; }

    /// <summary>
    /// 创建时间(下单时间)
    /// </summary>
    public DateTime CreateTime { get; set; }

    public string? PayQRCode { get; set; }

    /// <summary>
    /// 支付截止时间
    /// </summary>
    public DateTime? PayDeadline { get; set; }

    /// <summary>
    /// 支付关闭时间
    /// </summary>
    public DateTime? PayCloseTime { get; set; }

    /// <summary>
    /// 渠道单号(对接第三方用的)
    /// </summary>
    public string? ChannelNo { get; set; }

    /// <summary>
    /// 客户联系方式
    /// </summary>
    public string? ContactInfo { get; set; }
}
