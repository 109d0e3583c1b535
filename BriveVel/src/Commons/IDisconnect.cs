namespace BriveVel.Commons
{
    /// <summary>
    /// 可断开连接
    /// </summary>
    public interface IDisconnect
    {
        /// <summary>
        /// Implementers release their connection here.
        /// </summary>
        void Disconnect();
    }
}
