/*
 * Four duration units, day through year, explicitly numbered 1 to 4.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 产品时长类型(天、周、月、年)
    /// </summary>
    public enum DurationTypeEnum
    {
        Day = 1,
        Week = 2, 
        Month = 3,
        Year = 4
    }
}
