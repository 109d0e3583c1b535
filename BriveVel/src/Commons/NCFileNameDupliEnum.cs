/*
 * Choices when an NC file name already exists; COVER is 0, hence the default.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// NC文件名重复时的状态
    /// </summary>
    public enum NCFileNameDupliEnum
    {
        [Text("覆盖")]
        COVER = 0,

        [Text("提示")]
        PROMPT = 1,

        [Text("退出")]
        EXIT = 2,
    }
}
