/*
 * Defines the payment and device-authorization data shapes that are exchanged as JSON through
 * System.Text.Json. PayRecordModel is the full record: product, point and validity terms, price
 * fields and payment outcome. PostPayModel carries the product and price part of that record, plus
 * channel and contact data, as a request. PostPayReturnModel and CloseWXOrderReturnModel each
 * reuse a few of the record's JSON names for results. PostPayRecordModel wraps a list of records,
 * and PostPayRecordReturnModel groups device data with two lists of device authorizations; none of
 * the types holds logic or validation.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
namespace BriveVel.Authorization
{
    #region 关闭原因订单传输模型
    /// <summary>
    /// Its four JSON names match the same-named properties on PayRecordModel, so values read here
    /// map onto a record field by field without renaming.
    /// </summary>
    public class CloseWXOrderReturnModel
    {
        /// <summary>
        /// Non-nullable, so a response without "payStatus" deserializes to 0, the same as an
        /// explicit 0, while the two DateTime? fields stay null when their keys are absent.
        /// </summary>
        [JsonPropertyName("payStatus")]
        public int PayStatus { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        [JsonPropertyName("payTime")]
        public DateTime? PayTime { get; set; }

        /// <summary>
        /// 支付流水号
        /// </summary>
        [JsonPropertyName("payNo")]
        public string PayNo { get; set; }

        /// <summary>
        /// 支付关闭时间
        /// </summary>
        [JsonPropertyName("payCloseTime")]
        public DateTime? PayCloseTime { get; set; }
    }
    #endregion

    #region 支付记录传输模型
    /// <summary>
    /// Every property is bound to an explicit camelCase JSON name, so renaming a C# property leaves
    /// the wire format unchanged, but editing an attribute string changes it. Nullable int and
    /// DateTime fields stay null when their key is missing. The decimal prices, ProductType and
    /// PayStatus fall to 0, and CreateTime falls to DateTime.MinValue; for example, an object with
    /// only "id" and "orderNo" yields UnitPrice 0 and CreateTime DateTime.MinValue. The items of
    /// PostPayRecordModel's list use these same names.
    /// </summary>
    public class PayRecordModel
    {


        /// <summary>
        /// 支付记录ID
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 除气具等物料以外的其他商品产品编号以后缀名区分不同的权限
        /// </summary>
        [JsonPropertyName("productNo")]
        public string ProductNo { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        [JsonPropertyName("productType")]

        public int ProductType { get; set; }


        /// <summary>
        /// 产品名称
        /// </summary>
        [JsonPropertyName("productName")]
        public string ProductName { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        [JsonPropertyName("unitPrice")]
        public decimal UnitPrice { get; set; }

       

        /// <summary>
        /// 单次支付的积分数量
        /// </summary>
        [JsonPropertyName("buyPoint")]
        public int? BuyPoint { get; set; }

        /// <summary>
        /// 赠送的积分数量
        /// </summary>
        [JsonPropertyName("giftPoint")]
        public int? GiftPoint { get; set; }

        /// <summary>
        /// 总积分数量
        /// </summary>
        [JsonPropertyName("purchaseAllPoints")]
        public int? PurchaseAllPoints { get; set; }

        /// <summary>
        /// 有效期数量
        /// </summary>
        [JsonPropertyName("validityNumber")]
        public int? ValidityNumber { get; set; }

        /// <summary>
        /// 有效期时长
        /// </summary>
        [JsonPropertyName("durationOfEffect")]
        public int? DurationOfEffect { get; set; }

        /// <summary>
        /// 有效期类型
        /// </summary>
        [JsonPropertyName("durationType")]
        public int? DurationType { get; set; }

        /// <summary>
        /// 赠送有效期数量
        /// </summary>
        [JsonPropertyName("giftDurationCount")]
        public int? GiftDurationCount { get; set; }

        /// <summary>
        /// 赠送有效期类型
        /// </summary>
        [JsonPropertyName("giftDurationType")]
        public int? GiftDurationType { get; set; }

        /// <summary>
        /// 授权开始时间
        /// </summary>
        [JsonPropertyName("authBeginDate")]
        public DateTime? AuthBeginDate { get; set; }

        /// <summary>
        /// 授权结束时间
        /// </summary>
        [JsonPropertyName("authEndDate")]
        public DateTime? AuthEndDate { get; set; }

        /// <summary>
        /// 应支付价格
        /// </summary>
        [JsonPropertyName("payablePrice")]
        public decimal PayablePrice { get; set; }

        /// <summary>
        /// 实际支付金额
        /// </summary>
        [JsonPropertyName("actualPayPrice")]
        public decimal ActualPayPrice { get; set; }

        /// <summary>
        /// 折扣金额
        /// </summary>
        [JsonPropertyName("discountAmount")]
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        [JsonPropertyName("payTime")]
        public DateTime? PayTime { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        [JsonPropertyName("orderNo")]
        public string OrderNo { get; set; }

        /// <summary>
        /// 支付类型
        /// </summary>
        [JsonPropertyName("payType")]
        public int? PayType { get; set; }

        /// <summary>
        /// 支付流水号
        /// </summary>
        [JsonPropertyName("payNo")]
        public string PayNo { get; set; }

        /// <summary>
        /// 支付状态
        /// </summary>
        [JsonPropertyName("payStatus")]
        public int PayStatus { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonPropertyName("createTime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 支付二维码
        /// </summary>
        [JsonPropertyName("payQRCode")]
        public string PayQRCode { get; set; }


        /// <summary>
        /// 支付截止时间
        /// </summary>
        [JsonPropertyName("payDeadline")]
        public DateTime? PayDeadline { get; set; }

        /// <summary>
        /// 支付关闭时间
        /// </summary>
        [JsonPropertyName("payCloseTime")]
        public DateTime? PayCloseTime { get; set; }
    }
    #endregion

    #region 支付传入模型
    /// <summary>
    /// Shares PayRecordModel's JSON names for the product, point, validity and price fields, so
    /// those values map one to one, but it has none of the payment outcome fields. token and
    /// timestamp carry no attribute and bind by their lowercase C# names, so a configured naming
    /// policy would apply to them alone. The "ContactInfo" key is PascalCase, unlike every other
    /// key here; with default case-sensitive matching, a body sending "contactInfo" leaves the
    /// property null.
    /// </summary>
    public class PostPayModel
    {
        /// <summary>
        /// 用于签名验证
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 用于签名验证
        /// </summary>
        public string timestamp { get; set; }





        /// <summary>
        /// 支付记录ID,指的是支付ID
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 除气具等物料以外的其他商品产品编号以后缀名区分不同的权限
        /// </summary>
        [JsonPropertyName("productNo")]
        public string ProductNo { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        [JsonPropertyName("productType")]

        public int ProductType { get; set; }


        /// <summary>
        /// 产品名称
        /// </summary>
        [JsonPropertyName("productName")]
        public string ProductName { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        [JsonPropertyName("unitPrice")]
        public decimal UnitPrice { get; set; }



        /// <summary>
        /// 单次支付的积分数量
        /// </summary>
        [JsonPropertyName("buyPoint")]
        public int? BuyPoint { get; set; }

        /// <summary>
        /// 赠送的积分数量
        /// </summary>
        [JsonPropertyName("giftPoint")]
        public int? GiftPoint { get; set; }

        /// <summary>
        /// 总积分数量
        /// </summary>
        [JsonPropertyName("purchaseAllPoints")]
        public int? PurchaseAllPoints { get; set; }

        /// <summary>
        /// 有效期数量
        /// </summary>
        [JsonPropertyName("validityNumber")]
        public int? ValidityNumber { get; set; }

        /// <summary>
        /// 有效期时长
        /// </summary>
        [JsonPropertyName("durationOfEffect")]
        public int? DurationOfEffect { get; set; }

        /// <summary>
        /// 有效期类型
        /// </summary>
        [JsonPropertyName("durationType")]
        public int? DurationType { get; set; }

        /// <summary>
        /// 赠送有效期数量
        /// </summary>
        [JsonPropertyName("giftDurationCount")]
        public int? GiftDurationCount { get; set; }

        /// <summary>
        /// 赠送有效期类型
        /// </summary>
        [JsonPropertyName("giftDurationType")]
        public int? GiftDurationType { get; set; }

        /// <summary>
        /// 授权开始时间
        /// </summary>
        [JsonPropertyName("authBeginDate")]
        public DateTime? AuthBeginDate { get; set; }

        /// <summary>
        /// 授权结束时间
        /// </summary>
        [JsonPropertyName("authEndDate")]
        public DateTime? AuthEndDate { get; set; }

        /// <summary>
        /// 应支付价格
        /// </summary>
        [JsonPropertyName("payablePrice")]
        public decimal PayablePrice { get; set; }

        /// <summary>
        /// 实际支付金额
        /// </summary>
        [JsonPropertyName("actualPayPrice")]
        public decimal ActualPayPrice { get; set; }

        /// <summary>
        /// 折扣金额
        /// </summary>
        [JsonPropertyName("discountAmount")]
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 渠道编号
        /// </summary>
        [JsonPropertyName("channelNo")]
        public string ChannelNo { get; set; }

        /// <summary>
        /// 用户联系方式
        /// </summary>
        [JsonPropertyName("ContactInfo")]
        public string ContactInfo { get; set; }
    }
    #endregion

    #region 传入支付记录模型
    /// <summary>
    /// Has no JsonPropertyName attributes, so its keys are the property names as written unless a
    /// naming policy is configured; the nested PayRecordModel items still use their own attributed
    /// names.
    /// </summary>
    public class PostPayRecordModel
    {
        public string authorizationNumber { get; set; }
        public string token { get; set; }
        /// <summary>
        /// A missing "payRecordList" key leaves this null rather than empty, so readers must check
        /// for null before iterating.
        /// </summary>
        public List<PayRecordModel> payRecordList { get; set; }
    }
    #endregion
    #region 传入支付结果模型
    /// <summary>
    /// Groups device data with two separate lists of TP_DevAuthorizationModel. Like
    /// PostPayRecordModel it has no attributes, so its JSON keys follow the property names exactly.
    /// </summary>
    public class PostPayRecordReturnModel
    {
        /// <summary>
        /// 授权数据
        /// </summary>
        public TP_DevInfoModel devInfo { get; set; }
        /// <summary>
        /// 设备权限列表
        /// </summary>
        public List<TP_DevAuthorizationModel>? tP_DevAuthorizationInsertList { get; set; }

        /// <summary>
        /// Annotated nullable like the list above it, so each list can arrive as null independently
        /// of being empty; devInfo carries no such annotation.
        /// </summary>
        public List<TP_DevAuthorizationModel>? tP_DevAuthorizationUpdateList { get; set; }
    }
    #endregion

    #region 支付返回数据模型
    /// <summary>
    /// Its six JSON names all also appear on PayRecordModel, so a serialized PayRecordModel read
    /// into this type fills these six and, under default settings, ignores its other keys. PayType
    /// is nullable while PayStatus is not, so a missing type reads as null but a missing status
    /// reads as 0.
    /// </summary>
    public class PostPayReturnModel
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        [JsonPropertyName("orderNo")]
        public string OrderNo { get; set; }

        /// <summary>
        /// 支付类型
        /// </summary>
        [JsonPropertyName("payType")]
        public int? PayType { get; set; }

        /// <summary>
        /// 支付状态
        /// </summary>
        [JsonPropertyName("payStatus")]
        public int PayStatus { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonPropertyName("createTime")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 支付二维码
        /// </summary>
        [JsonPropertyName("payQRCode")]
        public string PayQRCode { get; set; }


        /// <summary>
        /// 支付截止时间
        /// </summary>
        [JsonPropertyName("payDeadline")]
        public DateTime? PayDeadline { get; set; }
    }
    #endregion
}
