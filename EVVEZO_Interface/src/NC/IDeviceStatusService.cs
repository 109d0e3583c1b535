/*
 * Declares storage of device status: the latest status per device and date, batch saves, real-time
 * updates, per-device detail and deletion of rows older than a given time.
 */
using BriveVel.Device;
using BriveVel.Entities;

namespace EVVEZO_Interface.NC
{
    /// <summary>
    /// 设备状态服务
    /// </summary>
    public interface IDeviceStatusService
    {
        Task<List<DeviceStatusModel>> GetLastDeviceStatusListAsync(List<int> deviceIdList, DateTime ac_Date);
        Task SaveAsync(List<DeviceStatus> addModelList, List<DeviceStatus> updateModelList, List<DeviceStatus_RealTime> deviceStatusRealTimeListForUpdate);
        Task UpdateRealTimeAsync(DeviceStatus_RealTime model);
        Task<List<DeviceStatusModel>> GetServenDayData();
        /// <summary>
        /// DeviceDetail treats a null result as no data for today.
        /// </summary>
        Task<DeviceDetailModel> GetDeviceDetailAsync(int id);
        Task<List<DeviceStatus_RealTime>> GetDeviceStatusRealTimeDeviceIdListAsync(List<int> deviceIdList);
        Task DeleteOldData(DateTime dt);
    }
}
