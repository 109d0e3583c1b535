/*
 * Chinese display and log texts spread across several namespaces: authorization tips and log
 * messages, offline-license warnings, WeChat payment texts, order page labels, dashboard labels,
 * and prompts for choosing where to store NC programs. Some texts are built by joining consecutive
 * constants around a value, and the offline messages use two different placeholder styles.
 */
namespace EVVEZO.Language
{
    public static class TipInfo
    {
        /// <summary>
        /// Messages start with "失败：", "异常：" or "成功" so the outcome reads first.
        /// </summary>
        public const string 失败_校验同步锁 = "失败：授权校验正在进行，请稍后再试";
        public const string 异常_设备未登录也未曾登录成功 = "异常：设备未登录，也未曾登录成功";
        public const string 失败_面板机必须重新授权 = "失败：面板机必须重新授权";
        public const string 失败_检测到无网络连接无法正常授权 = "失败：检测到无网络连接，无法正常授权";
        /// <summary>
        /// Ends with a colon so the exception detail can be appended.
        /// </summary>
        public const string 失败_授权异常 = "失败：授权异常：";
        public const string 成功_data = "成功";
        public const string 失败_后台返回数据异常 = "失败：后台返回数据异常";
        public const string 失败_未成功写入新数据到本地数据库 = "失败：未成功写入新数据到本地数据库";
    }

    public static class 日志
    {
        public const string 重复激活发生 = "重复激活发生";
        public const string 发送授权校验请求1 = "发送授权校验请求";
        public const string 校验失败 = "校验失败";
        public const string 初次激活 = "初次激活";
        public const string 检查授权编号变更 = "检查授权编号变更";
        public const string 跳过授权编号变更 = "跳过授权编号变更";
        public const string 授权校验出现错误 = "授权校验出现错误";
        public const string 残余点数同步失败 = "残余点数同步失败";
        public const string 残余点数同步关闭失败 = "残余点数同步关闭失败";
    }

    public static class ModelMsg
    {
        /// <summary>{count}：允许脱机的天数</summary>
        public const string 脱机授权校验结果1 = "已脱机超过{count}天，授权已过期，请联网同步授权";
        public const string 脱机授权校验结果2 = "脱机已超过7天，授权即将过期";
        /// <summary>{0}：距授权过期的天数</summary>
        public const string 脱机授权校验结果3 = "脱机已超过7天，{0}天后授权将过期，请尽快联网同步授权";
        /// <summary>{count}：允许脱机的天数</summary>
        public const string 脱机授权校验结果4 = "已脱机超过{count}天，授权已过期，已降为免费版本，请联网同步授权";
        public const string 授权强制关闭 = "授权点数已用完，已强制关闭NC程序传输、数据采集和ESOP功能";
    }
}

namespace EVVEZO.Lang
{
    public static class II18N
    {
        public const string ProductCategory = "产品类别：";
        public const string BuyCount = "购买数量：";
        public const string BuyVersion = "购买版本：";
        public const string PleaseScanCodeToPay = "请使用微信扫码支付";
        /// <summary>
        /// Joined as PayInfo1_1 + minutes + PayInfo1_2 + seconds + PayInfo1_3; 4 and 30 give
        /// "二维码将在4分30秒后过期，请尽快支付".
        /// </summary>
        public const string PayInfo1_1 = "二维码将在";
        public const string PayInfo1_2 = "分";
        public const string PayInfo1_3 = "秒后过期，请尽快支付";
        public const string CallInterfaceException = "调用接口异常：";
        public const string CallingPayInterfaceException = "调用支付接口异常";
    }
}

namespace EVVEZO
{
    public static class LanguageStaticTrans
    {
        public const string 元 = "元";
        public const string 点数 = "点数：";
        public const string 个数 = "个";
        public const string 授权期限 = "授权期限：";
        public const string 至 = "至";
        public const string 软件 = "软件：";
        /// <summary>
        /// Followed by minutes with 分钟 and seconds with 秒.
        /// </summary>
        public const string 二维码付款剩余时间 = "二维码付款剩余时间：";
        public const string 分钟 = "分钟";
        public const string 秒 = "秒";
        public const string 执行QueryWXOrderOrCloseHandle方法时出现错误_ = "执行QueryWXOrderOrCloseHandle方法时出现错误：";
        public const string 正在关闭_请稍候 = "正在关闭，请稍候…";
        public const string 关闭 = "关闭";
        public const string 实付金额_ = "实付金额：";
        public const string 产品属性_ = "产品属性：";
        /// <summary>
        /// Same text as II18N.PleaseScanCodeToPay; changing one does not change the other.
        /// </summary>
        public const string 请使用微信扫码支付 = "请使用微信扫码支付";
        public const string 微信扫码支付 = "微信扫码支付";
    }

    public static class Strings
    {
        public const string SelectPayPage_Title = "待支付订单";
        public const string SelectPayPage_BtnCancel = "取消";
        public const string SelectPayPage_BtnContinuePay = "继续支付";
        public const string SelectPayPage_BtnCloseOrder = "关闭订单";
        public const string SelectPayPage_Payed = "该订单已支付";
        public const string SelectPayPage_Closed = "该订单已关闭";
        public const string SelectPayPage_ClosedTip = "订单关闭成功";
        public const string SelectPayPage_QueryConfirm = "确定要关闭该订单吗？";
    }

    public static class ErrMsg
    {
        public const string Trying = "正在查询订单状态，请稍候…";
    }
}

namespace EVVEZO.Common
{
    /// <summary>看板文字</summary>
    public static class Lang2
    {
        // 饼图四项依次对应状态 1、2、3、-1（与设备卡片的状态灯一致）
        public const string IDS_STR_NORMAL_ST = "运行";
        public const string IDS_STR_STOPPED_ST = "停机";
        public const string IDS_STR_ALARM_ST = "报警";
        public const string IDS_STR_DEVICE_DISCONNECTED_ST = "离线";
        public const string IDS_STR_DEVICES_RUNNING_STATUS_ST = "设备运行状态";
        /// <summary>
        /// Daily rate of devices switched on, as shown on the dashboard.
        /// </summary>
        public const string IDS_STR_ACTIVE_DEVICE_AVERAGE_RATE_ST = "当日设备开机率";
        public const string IDS_STR_OEE_ST = "开机率";
        public const string IDS_STR_NONEDATA_ST = "暂无数据";
        public const string IDS_STR_PRODUCT_COUNT_ST = "产量";
        public const string IDS_STR_WEEKLY_DEVICE_AVERAGE_PRODUCTION_ST = "近一周设备平均产量";
        public const string IDS_STR_WEEKLY_DEVICE_AVERAGE_RATE_ST = "近一周设备平均开机率";
    }
}

namespace TelraRen
{
    /// <summary>选择数控程序存放位置的文字</summary>
    public static class HandlerLanguageOp
    {
        public const string folderNotSelected = "请选择存放目录！";
        public const string fileNameEmpty = "文件名不能为空！";
        /// <summary>与设置页保存的 NCSetting.NCFileNameDupli 相同</summary>
        public const string pbcOverWriteFile = nameof(BriveVel.Commons.NCFileNameDupliEnum.COVER);
        /// <summary>
        /// The value is the enum member name "PROMPT", compared with the saved setting.
        /// </summary>
        public const string pbcDOWriteFile = nameof(BriveVel.Commons.NCFileNameDupliEnum.PROMPT);
        /// <summary>
        /// Wrapped around the file name: "O1000" gives "当前NC文件O1000已存在，是否覆盖？".
        /// </summary>
        public const string theCurrentNcFileNameExists1 = "当前NC文件";
        public const string whetherOverwrit2 = "已存在，是否覆盖？";
        public const string invalidFolder = "请选择正确的目录！";
    }
}
