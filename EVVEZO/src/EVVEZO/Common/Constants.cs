/*
 * Shared constants for the desktop client: cache and job keys, remote transfer defaults, panel
 * licensing, result codes, fonts, context menu commands and a real-time status enum whose values
 * line up with DeviceStatusEnum.
 */
using BriveVel.Commons;

namespace EVVEZO.Common
{
    public static class FxKey
    {
        /// <summary>MCache 键：存在期间屏蔽鼠标点击</summary>
        public const string GlobalClickListener = nameof(GlobalClickListener);
        public const string EmptyChar = "";
    }

    public static class GlobalVars
    {
        /// <summary>
        /// Standard web ports 80 and 443; short fits both.
        /// </summary>
        public const short DefaultRemoteTransPort_Http = 80;
        public const short DefaultRemoteTransPort_Https = 443;
        public const string RemoteTransUrl = "http://";
        /// <summary>远程传输服务（Web 程序）的文件名，不含 .exe</summary>
        public const string RemoteTransExeName = "RemoteTransServer";
    }

    public static class GlobalParams
    {
        /// <summary>面板机的固定授权编号（不是三段式的硬件编号）</summary>
        public const string PANEL_NUMBER = "PANEL";
    }

    public static class CommonData
    {
        /// <summary>
        /// Result codes: 1 for success and 0 for failure.
        /// </summary>
        public const short 成功 = 1;
        public const short 失败 = 0;
    }

    public static class Sc
    {
        public const string VALUE_PREFIX = "";
        public const string VALUE_POINT_SYMBOL = ".";
    }

    public static class JobKeys
    {
        public static class AuthJobKey
        {
            public const string Name = "AuthJob";
            public const string Group = "AuthGroup";
            /// <summary>App.config 中授权检查的 Cron 表达式键名</summary>
            public const string CrontabCron = nameof(CrontabCron);
        }
    }

    public static class FontNames
    {
        /// <summary>字体</summary>
        public const string MicrosoftYaHei = "微软雅黑";
    }

    public static class ContextMenuItemType
    {
        /// <summary>
        /// Each command's value is its own name, for example "Edit".
        /// </summary>
        public const string Edit = nameof(Edit);
        public const string Delete = nameof(Delete);
        public const string Read = nameof(Read);
        public const string Detail = nameof(Detail);
    }

    /// <summary>实时状态，值与 DeviceStatusEnum 相同</summary>
    public enum DeviceStatus_RealTimeStatus
    {
        /// <summary>
        /// Values are taken from DeviceStatusEnum, so a cast between the two enums keeps the same
        /// number.
        /// </summary>
        离线 = DeviceStatusEnum.Offline,
        运行 = DeviceStatusEnum.Producting,
        停机 = DeviceStatusEnum.Pause,
        报警 = DeviceStatusEnum.Fault,
        /// <summary>运行并报警：计入运行时间</summary>
        空闲 = DeviceStatusEnum.ProductingFault,
    }

    public static class DeviceStatus_RealTimeStatusExtension
    {
        /// <summary>
        /// Casts to short, the same type DeviceStatus_RealTime.Status uses.
        /// </summary>
        public static short GetValue(this DeviceStatus_RealTimeStatus status) => (short)status;
    }
}
