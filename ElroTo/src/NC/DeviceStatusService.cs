/*
 * Exposes device-status storage through IDeviceStatusService by delegating each method directly to
 * DeviceStatusData. SaveAsync receives three separate lists, for additions, updates and real-time
 * updates, and passes all of them in one call, so the caller must prepare that split beforehand.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiteRa.Device;
using EVVEZO_Interface.NC;
using BriveVel.Device;
using BriveVel.Entities;

namespace ElroTo.NC
{
    public class DeviceStatusService : IDeviceStatusService
    {
        private readonly DeviceStatusData _deviceStatusData;

        public DeviceStatusService(DeviceStatusData deviceStatusData)
        {
            _deviceStatusData = deviceStatusData;
        }

        /// <summary>
        /// ac_Date is forwarded unchanged, including its Kind, with no conversion to another time
        /// zone.
        /// </summary>
        public Task<List<DeviceStatusModel>> GetLastDeviceStatusListAsync(List<int> deviceIdList, DateTime ac_Date)
        {
            return _deviceStatusData.GetLastDeviceStatusListAsync(deviceIdList, ac_Date);
        }

        public Task SaveAsync(List<DeviceStatus> addModelList, List<DeviceStatus> updateModelList, List<DeviceStatus_RealTime> deviceStatusRealTimeListForUpdate)
        {
            return _deviceStatusData.SaveAsync(addModelList, updateModelList, deviceStatusRealTimeListForUpdate);
        }

        public Task UpdateRealTimeAsync(DeviceStatus_RealTime model)
        {
            return _deviceStatusData.UpdateRealTimeAsync(model);
        }

        public Task<List<DeviceStatusModel>> GetServenDayData()
        {
            return _deviceStatusData.GetServenDayData();
        }

        public Task<DeviceDetailModel> GetDeviceDetailAsync(int id)
        {
            return _deviceStatusData.GetDeviceDetailAsync(id);
        }

        public Task<List<DeviceStatus_RealTime>> GetDeviceStatusRealTimeDeviceIdListAsync(List<int> deviceIdList)
        {
            return _deviceStatusData.GetDeviceStatusRealTimeDeviceIdListAsync(deviceIdList);
        }

        /// <summary>
        /// The cutoff dt goes straight to the data layer; this method neither validates it nor
        /// awaits the returned task.
        /// </summary>
        public Task DeleteOldData(DateTime dt)
        {
            return _deviceStatusData.DeleteOldData(dt);
        }
    }
}
