/*
 * Open/close switch valued 1 and 2, so the default 0 matches neither.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 变更方式(开、关)
    /// </summary>
    public enum ChangeWayEnum
    {        
        Open = 1,

        Close = 2,
    }
}
