/*
 * Result codes where S_OK is 0 and S_FLASE is 1.
 */
namespace Commons.EZSocket.EZSocketdef
{
    /// <summary>
    /// 成功型
    /// </summary>
    public enum SuccessCodes
    {
        S_OK = 0,
        S_FLASE = 1
    }

}
