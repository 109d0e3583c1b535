/*
 * Two sync states; Unsynced is 0, so it is the default value.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 扩展同步状态
    /// </summary>
    public enum ExtSyncStatusEnum
    {
        Unsynced = 0,

        Synced = 1
    }
}
