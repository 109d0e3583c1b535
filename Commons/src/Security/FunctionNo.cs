/*
 * Exposes one shared string constant, ESOPNO, for other code to reference.
 */
namespace Commons.Security
{
    /// <summary>
    /// 密钥类
    /// </summary>
    public class FunctionNo
    {
        public const string ESOPNO = "ESOP_FUNCTION_NO_PLACEHOLDER";
    }
}
