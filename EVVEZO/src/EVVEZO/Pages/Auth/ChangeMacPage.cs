/*
 * Holds the purchase page's display text as constants in the nested TextConst class: grid column
 * headers with their data column names, product type names, units, labels and validation messages.
 * It has no state or behaviour.
 */
namespace EVVEZO.Pages.Auth
{
    public static class ChangeMacPage
    {
        /// <summary>购买页文字</summary>
        public static class TextConst
        {
            // 表格列：PRODUCT_xxx 为列名和表头，PRODUCT_xxx_TIP 为数据列名
            public const string PRODUCT_NO = "产品编号";
            public const string PRODUCT_NO_TIP = "ProductNo";
            public const string PRODUCT_NAME = "产品名称";
            public const string PRODUCT_NAME_TIP = "ProductName";
            public const string PRODUCT_TYPE = "产品类型";
            public const string PRODUCT_TYPE_TIP = "ProductType";
            public const string PRODUCT_DESCRIBE = "产品描述";
            public const string PRODUCT_DESCRIBE_TIP = "ProductDescribe";
            public const string UNIT_PRICE = "单价";
            public const string UNIT_PRICE_TIP = "UnitPrice";

            /// <summary>
            /// The type names follow the product type codes 1, 2 and 3 that
            /// ConfirmPurchasePage.ShowInfo uses.
            /// </summary>
            public const string PRODUCT_TYPE_POINT = "点数";
            public const string PRODUCT_TYPE_TIME = "时长";
            public const string PRODUCT_TYPE_ONCE = "一次性";

            // 以下单位须与确认购买时 TrimEnd('点')、TrimEnd('元') 及取末位字符解析的一致
            public const string POINT = "点";
            public const string PRODUCT_YUAN = "元";
            /// <summary>
            /// Holds only the currency sign and a slash; no period unit is part of this value.
            /// </summary>
            public const string PRODUCT_YUAN_PER_DAY = "元/";
            public const string DAY = "天";
            public const string WEEK = "周";
            public const string MONTH_ON = "月";
            public const string YEAR = "年";
            /// <summary>
            /// Ends with the same character as DAY, so parsing that reads the last character sees a
            /// day unit.
            /// </summary>
            public const string EXTEND_ZERO_DAYS = "0天";

            public const string VALIDITY_NUMBER = "有效期";
            /// <summary>
            /// Range separator with a space on each side, so joining a start text and an end text
            /// gives start ~ end.
            /// </summary>
            public const string FROM_TO_ENG = " ~ ";
            public const string TO_END = "至";
            public const string NUMBER = "个";
            /// <summary>
            /// Both labels end in a full-width colon, so the value can follow directly.
            /// </summary>
            public const string PRODUCT_BUY_RANGE = "购买数量范围为：";
            public const string PRODUCT_CUSTOMER_KEY = "合计点数：";

            public const string NO_SELECT_PRODUCT = "请选择产品";
            public const string NO_SELECT_BUY_NUMBER = "请输入购买数量";
            public const string NO_EXISTS_CONTRACT_PRICE_INFO = "该产品暂无合约价信息";
            public const string NO_CAN_CHANGE_DEV_FUNCTION_TIP = "该功能已开通，无需重复购买";
            public const string NO_CAN_CHANGE_DEV_FUNCTION_TIP2 = "该功能存在待支付订单，请先完成支付或关闭订单";
            /// <summary>
            /// Ends in a colon so that a failure reason can follow it.
            /// </summary>
            public const string PURCHASE_CALC_PAY_FAIL = "计算支付金额失败：";
            public const string PURCHASE_CALC_PAY_PRODUCT_NO_EXISTS = "授权服务中不存在该产品";
            public const string PURCHASE_CALC_PAY_PRICE_CHANGE = "产品价格已变更，请重新打开购买页面";
        }
    }
}
