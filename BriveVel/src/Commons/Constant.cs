namespace BriveVel.Commons
{
    /// <summary>
    /// 公共常量
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// 下拉框空项的值
        /// </summary>
        public const string cbEmptyValue = "";

        /// <summary>
        /// 下拉框空项的文本
        /// </summary>
        public const string cbEmptyText = "";

        public const string Comma = ",";
    }
}
