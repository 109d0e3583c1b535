namespace BriveVel.Commons
{
    /// <summary>
    /// 系统程序类型
    /// </summary>
    public enum progType
    {
        /// <summary>
        /// Main program is 0, the default; sub program is 1.
        /// </summary>
        EZNC_MAINPRG,  // 主程序
        EZNC_SUBPRG    // 子程序
    }
}
