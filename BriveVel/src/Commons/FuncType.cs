namespace BriveVel.Commons
{
    /// <summary>
    /// 功能模块
    /// </summary>
    public enum FuncType
    {
        /// <summary>
        /// Only 3 and 4 are defined, so other numbers match no member.
        /// </summary>
        Func3 = 3,
        Func4 = 4,
    }
}
