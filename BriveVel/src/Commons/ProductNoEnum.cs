namespace BriveVel.Commons
{
    /// <summary>
    /// 产品编号
    /// </summary>
    public enum ProductNoEnum
    {
        ESOP_NCFile,
    }
}
