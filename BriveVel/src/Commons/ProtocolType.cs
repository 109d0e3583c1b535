/*
 * Protocols have no explicit values, so FTP is 0, the default, and numbering rises by one to LSV2
 * at 8; every Text label repeats its member name.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 协议类型
    /// </summary>
    public enum ProtocolType
    {
        [Text("FTP")]
        FTP,

        [Text("FOCAS")]
        FOCAS,

        [Text("SharedFolder")]
        SharedFolder,

        [Text("SCP")]
        SCP,

        [Text("SSH")]
        SSH,

        [Text("SFTP")]
        SFTP,

        [Text("HTTP")]
        HTTP,

        [Text("EZSOCEKT")]
        EZSOCEKT,

        [Text("LSV2")]
        LSV2
    }
}
