using System;
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    /// <summary>
    /// 设备授权信息记录 - 一个设备一个授权记录
    /// </summary>
    public class TP_DevInfoModel
    {
        /// <summary>
        /// 设备的唯一标识
        /// </summary>
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 【赠送积分】
        /// 系统自动赠送的积分
        /// </summary>
        [JsonPropertyName("giftPoints")]
        public int? GiftPoints { get; set; }

        /// <summary>
        /// 【激活/购买积分】
        /// 激活的积分
        /// </summary>
        [JsonPropertyName("authPoints")]
        public int? AuthPoints { get; set; }

        /// <summary>
        /// 【累计积分】
        /// 赠送积分+激活/购买积分
        /// </summary>
        [JsonPropertyName("allPoints")]
        public int? AllPoints { get; set; }

        /// <summary>
        /// 【已使用积分】
        /// 上传文件，传送数据块，往自己公司传送文件，程序自动判断，修改积分
        /// </summary>
        [JsonPropertyName("usedPoints")]
        public int? UsedPoints { get; set; }

        /// <summary>
        /// 【剩余积分】
        /// 剩余积分=累计积分-已使用积分,该项用以展示
        /// </summary>
        [JsonPropertyName("remainingPoints")]
        public int? RemainingPoints { get; set; }

        /// <summary>
        /// 【授权有效时间的起始时间】
        /// 也就是激活的时间，每次激活，更新这个时间
        /// </summary>
        [JsonPropertyName("authorizationValidityBeginTime")]
        public DateTime? AuthorizationValidityBeginTime { get; set; }

        /// <summary>
        /// 【授权有效时间的结束时间】
        /// 传输上去的时间，在该起始时间上，加具体的时间段
        /// </summary>
        [JsonPropertyName("authorizationValidityEndTime")]
        public DateTime? AuthorizationValidityEndTime { get; set; }

        /// <summary>
        /// 【最后同步时间】
        /// 其实是上一次最后一次传输文件的时间。
        /// </summary>
        [JsonPropertyName("lastSynchronizeTime")]
        public DateTime? LastSynchronizeTime { get; set; }

        /// <summary>
        /// 【客户端最后记录的时间】
        /// 每连实时接一台设备则传一次，服务端分析客户端的时间和服务端的时间的大小，确保客户端的时间不能小于服务端时间，每传一次，记录一次。
        /// </summary>
        [JsonPropertyName("lastClientTime")]
        public DateTime? LastClientTime { get; set; }

        /// <summary>
        /// 【一共启用过的功能次数】
        /// 暂时每单位使用加工，传送加工数据时则加1次，上传一次加1，每启动测试启用加工则加1次。每日对累计值判断，记录。
        /// </summary>
        [JsonPropertyName("openedFunctionCounts")]
        public int OpenedFunctionCounts { get; set; }

        /// <summary>
        /// 【频道号】
        /// </summary>
        [JsonPropertyName("channelNo")]
        public string ChannelNo { get; set; }

        /// <summary>
        /// 授权的数据采集设备数
        /// </summary>
        [JsonPropertyName("ncCount")]
        public int? NCCount { get; set; }
    }
}
