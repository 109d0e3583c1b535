/*
 * Display names for metric and inch unit settings, each with a second variant.
 */
namespace Block
{
    /// <summary>
    /// FANUC控制系统型号的显示名
    /// </summary>
    public static class FOCASConst
    {
        public const string FOCAS_METRIC = "公制";
        public const string FOCAS_METRIC2 = "公制2";
        public const string FOCAS_INCH = "英制";
        public const string FOCAS_INCH2 = "英制2";
    }
}
