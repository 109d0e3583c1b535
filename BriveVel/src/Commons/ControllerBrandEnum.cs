/*
 * Controller brands: the first is set to 1 and the rest count up to 6.
 */
namespace BriveVel.Commons
{

    /// <summary>
    /// 控制器品牌
    /// </summary>
    public enum ControllerBrandEnum
    {
        发那科 = 1,
        三菱,
        凯恩帝,
        马扎克,
        大隈,
        海德汉,
    }

}
