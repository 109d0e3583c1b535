namespace BriveVel.Commons
{
    /// <summary>
    /// machine 系统状态
    /// </summary>
    public enum sysType
    {
        /// <summary>
        /// Unnumbered, so counting starts at 0; reordering changes every value after the moved one.
        /// </summary>
        EZNC_SYS_MAGICCARD64,      // MAGICCARD64
        EZNC_SYS_MAGICBOARD64,     // MAGICBOARD64
        EZNC_SYS_MELDAS6X5L,       // MELDAS6X5L
        EZNC_SYS_MELDAS6X5M,       // MELDAS6X5M
        EZNC_SYS_MELDASC6C64,      // MELDASC6C64
        EZNC_SYS_MELDAS700L,       // MELDAS700L
        EZNC_SYS_MELDAS700M,       // MELDAS700M
        EZNC_SYS_MELDASC70,        // MELDASC70
        EZNC_SYS_MELDAS800L,       // MELDAS800L
        EZNC_SYS_MELDAS800M        // MELDAS800M
    }
}
