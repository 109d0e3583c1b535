/*
 * Names three change kinds, numbered from 1, so no member equals 0.
 */
namespace BriveVel.Commons
{

    /// <summary>
    /// 变更类型(数采、NC扩展、NC质保网)
    /// </summary>
    public enum ChangeTypeEnum
    {
        DataAcquisition = 1,
        NC = 2,
        ESOP = 3
    }

}
