/*
 * Declares device storage and queries: listing and counting devices, name checks, and inserts,
 * updates and deletes that also take used points and a serial number. It also provides lists for
 * acquisition and NC checks.
 */
using BriveVel.Device;
using BriveVel.Entities;

namespace EVVEZO_Interface.Device
{
    /// <summary>
    /// 设备信息服务
    /// </summary>
    public interface IDeviceService
    {
        Task<List<DeviceModel>> GetDeviceInfoListAsync();
        Task<List<DeviceModel>> GetAcDataByDeviceIdList(List<int> deviceIdList);
        Task<DeviceInfo> GetDeviceInfoByIdAsync(int Id);
        Task<int> GetDeviceCountAsync();
        Task<bool> IsDeviceNameExistsAsync(int Id, string deviceName);
        Task<int> Insert(DeviceInfo model, int clientUsedPoints, string serialNumber);
        Task<int> Update(DeviceInfo model, int clientUsedPoints, string serialNumber);
        Task Delete(int Id, int clientUsedPoints, string serialNumber);
        /// <summary>
        /// Program.StartAcquisition assigns this list to AcquisitionDataUtil.DeviceDataList after
        /// the license check.
        /// </summary>
        Task<List<DeviceDataForAcq>> GetDeviceDataForAcqList();
        Task<(int, int)> GetNCCountAndDataCount(int id = 0);
        Task<(bool, bool)> IsOpenNCAndDataAc(int id);
        Task<List<DeviceInfo>> GetDeviceInfoListByIdAsync(List<int> IdList);
        Task<(bool, bool)> IsAllNotOpenNCAndIsOpenESOP();
    }
}
