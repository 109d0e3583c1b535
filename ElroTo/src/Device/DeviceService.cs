/*
 * Forwards device queries and edits from IDeviceService to an injected DeviceData, one call per
 * method with arguments unchanged. Insert, Update and Delete carry clientUsedPoints and
 * serialNumber alongside the device, passing them through for the data layer to use. Several
 * queries return tuples whose two elements come straight from the data layer in its order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MiteRa.Device;
using EVVEZO_Interface.Device;
using BriveVel.Device;
using BriveVel.Entities;

namespace ElroTo.Device
{
    public class DeviceService : IDeviceService
    {
        private readonly DeviceData _deviceData;

        public DeviceService(DeviceData deviceData)
        {
            _deviceData = deviceData;
        }

        public Task<List<DeviceModel>> GetDeviceInfoListAsync()
        {
            return _deviceData.GetDeviceInfoListAsync();
        }

        public Task<List<DeviceModel>> GetAcDataByDeviceIdList(List<int> deviceIdList)
        {
            return _deviceData.GetAcDataByDeviceIdList(deviceIdList);
        }

        public Task<DeviceInfo> GetDeviceInfoByIdAsync(int Id)
        {
            return _deviceData.GetDeviceInfoByIdAsync(Id);
        }

        public Task<int> GetDeviceCountAsync()
        {
            return _deviceData.GetDeviceCountAsync();
        }

        public Task<bool> IsDeviceNameExistsAsync(int Id, string deviceName)
        {
            return _deviceData.IsDeviceNameExistsAsync(Id, deviceName);
        }

        /// <summary>
        /// No check is made here on the model, clientUsedPoints or serialNumber; whatever the
        /// caller supplies reaches DeviceData as is.
        /// </summary>
        public Task<int> Insert(DeviceInfo model, int clientUsedPoints, string serialNumber)
        {
            return _deviceData.Insert(model, clientUsedPoints, serialNumber);
        }

        public Task<int> Update(DeviceInfo model, int clientUsedPoints, string serialNumber)
        {
            return _deviceData.Update(model, clientUsedPoints, serialNumber);
        }

        public Task Delete(int Id, int clientUsedPoints, string serialNumber)
        {
            return _deviceData.Delete(Id, clientUsedPoints, serialNumber);
        }

        public Task<List<DeviceDataForAcq>> GetDeviceDataForAcqList()
        {
            return _deviceData.GetDeviceDataForAcqList();
        }

        /// <summary>
        /// When the caller omits id, the default 0 is passed explicitly to the data layer; what 0
        /// selects is decided there.
        /// </summary>
        public Task<(int, int)> GetNCCountAndDataCount(int id = 0)
        {
            return _deviceData.GetNCCountAndDataCount(id);
        }

        public Task<(bool, bool)> IsOpenNCAndDataAc(int id)
        {
            return _deviceData.IsOpenNCAndDataAc(id);
        }

        /// <summary>
        /// The id list is not deduplicated or checked for null or emptiness before forwarding.
        /// </summary>
        public Task<List<DeviceInfo>> GetDeviceInfoListByIdAsync(List<int> IdList)
        {
            return _deviceData.GetDeviceInfoListByIdAsync(IdList);
        }

        public Task<(bool, bool)> IsAllNotOpenNCAndIsOpenESOP()
        {
            return _deviceData.IsAllNotOpenNCAndIsOpenESOP();
        }
    }
}
