using BriveVel.Commons;

namespace DraraLin.Models;

/// <summary>
/// 控制器接口类型, compared with DeviceInfo.ControllerBrand, so the brands keep ControllerBrandEnum's values.
/// OPCUA, OPENNCPLAYER and SNTCNC have no brand in ControllerBrandEnum, so no stored machine has them.
/// </summary>
public enum ControlInterfaceType
{
    FOCAS = (int)ControllerBrandEnum.发那科,
    MITSUBISHI = (int)ControllerBrandEnum.三菱,
    HEIDENHAIN = (int)ControllerBrandEnum.海德汉,
    OPCUA,
    OPENNCPLAYER,
    SNTCNC,
}
