using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    /// <summary>
    /// 提示对象
    /// </summary>
    public class TipModel
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public TipModel(TipCodeEnum tipCode, string tipInfo)
        {
            // Both values are stored as given, with no check for null info.
            TipCode = tipCode;
            TipInfo = tipInfo;
        }

        /// <summary>
        /// 返回码
        /// </summary>
        public TipCodeEnum TipCode { get; set; }

        /// <summary>
        /// 返回码说明
        /// </summary>
        public string TipInfo { get; set; }
    }
}
