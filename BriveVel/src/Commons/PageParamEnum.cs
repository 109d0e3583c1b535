/*
 * Page parameter set with a single member, Resize, valued 0.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 页面参数枚举
    /// </summary>
    public enum PageParamEnum
    {
        [Text("调整大小")]
        Resize = 0
    }
}
