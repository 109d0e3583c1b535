/*
 * Describes one file entry by name, size, full path, last update time and type, all held as
 * strings that default to empty rather than null.
 */
namespace BriveVel.DNC;

public class DeviceFileInfo
{
    public string FileName { get; set; } = string.Empty;

    public string FileSize { get; set; } = string.Empty;

    /// <summary>
    /// 完整路径
    /// </summary>
    public string FullPath { get; set; } = string.Empty;

    public string LastUpdateTime { get; set; } = string.Empty;

    public string Type { get; set; } = string.Empty;
}
