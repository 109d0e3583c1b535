/*
 * Meldas models numbered from 2 upward; implicit numbering makes M800M equal 9.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 系统类型:别名(查询时进行连接),设备类型(0 车床 1 铣床/加工中心)
    /// </summary>
    public enum MeldasModels
    {
        MELDAS6x5L = 2,
        MELDAS6x5M,
        MELDASC6_C64,
        M700L,
        M700M,
        C70,
        M800L,
        M800M,
    }
}
