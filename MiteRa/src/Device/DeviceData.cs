using Microsoft.Data.Sqlite;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BriveVel.Authorization;
using BriveVel.Commons;
using BriveVel.Device;
using BriveVel.Entities;
using EVVEZO_Utility.Data;

namespace MiteRa.Device
{
    /// <summary>
    /// Device persistence over SqlSugar. A device counts as live when IsDelete is null or not true.
    /// </summary>
    public class DeviceData
    {
        readonly SqlSugarClient db;

        public DeviceData(SqlSugarClient _db)
        {
            db = _db;
        }
        #region GetData
        /// <summary>
        /// 获取设备列表
        /// </summary>
        public async Task<List<DeviceModel>> GetDeviceInfoListAsync()
        {
            // Only today's DeviceStatus row is joined. Because of the left joins, a device with no
            // row for today is still listed, with null count and OEE.
            DateTime dtNow = DateTime.Now.Date;
            return await db.Queryable<DeviceInfo>()
             .LeftJoin<DeviceStatus>((di, ds) => di.Id == ds.DeviceId && SqlFunc.DateIsSame(ds.Ac_Date, dtNow))
             .LeftJoin<DeviceStatus_RealTime>((di, ds, rt) => di.Id == rt.DeviceId)
             .Where((di, ds, rt) => di.IsDelete == null || di.IsDelete != true)
             .Select((di, ds, rt) => new DeviceModel
             {
                 Id = di.Id,
                 DeviceName = di.DeviceName,
                 MachineNumber = di.MachineNumber,
                 Brand = di.Brand,
                 DeviceMode = di.DeviceMode,
                 Image = di.Image,
                 CurrentNCFile = rt.CurrentNCFile,
                 Status = rt.Status,
                 CurrentProductCount = ds.CurrentProductCount,
                 CurrentOEE = ds.CurrentOEE,
                 IsOpenDataAc = di.IsOpenDataAc,
                 IsOpenNC = di.IsOpenNC,
             })
     .ToListAsync();


        }

        /// <summary>
        /// 查询符合条件的设备数据
        /// </summary>
        public async Task<List<DeviceModel>> GetAcDataByDeviceIdList(List<int> deviceIdList)
        {
            DateTime dtNow = DateTime.Now.Date;
            // The query starts from DeviceStatus, so a device without a status row for today is
            // left out. A device with data acquisition off is also left out.
            return await db.Queryable<DeviceStatus>()
                            .LeftJoin<DeviceStatus_RealTime>((a1, b1) => a1.DeviceId == b1.DeviceId)
                            .LeftJoin<DeviceInfo>((a1, b1, c1) => a1.DeviceId == c1.Id)
                            .Where((a1, b1, c1) => deviceIdList.Contains(a1.DeviceId) && SqlFunc.DateIsSame(a1.Ac_Date, dtNow) && c1.IsOpenDataAc == true)
                            .Select((a1, b1) => new DeviceModel
                            {
                                Id = a1.DeviceId,
                                CurrentNCFile = b1.CurrentNCFile,
                                CurrentProductCount = a1.CurrentProductCount,
                                CurrentOEE = a1.CurrentOEE,
                                Status = b1.Status,
                            })
                            .ToListAsync();
        }

        /// <summary>
        /// 根据设备Id获取设备信息
        /// </summary>
        public async Task<DeviceInfo> GetDeviceInfoByIdAsync(int Id)
        {
            return await db.Queryable<DeviceInfo>().Where(a => a.Id == Id)
                        .Select(a => new DeviceInfo
                        {
                            Id = a.Id,
                            DeviceName = a.DeviceName,
                            MachineNumber = a.MachineNumber,
                            Brand = a.Brand,
                            DeviceMode = a.DeviceMode,
                            ControllerBrand = a.ControllerBrand,
                            ControllerType = a.ControllerType,
                            TransProtocal = a.TransProtocal,
                            IP = a.IP,
                            Port = a.Port,
                            FilePath = a.FilePath,
                            Image = a.Image,
                            IsOpenNC = a.IsOpenNC,
                            IsOpenDataAc = a.IsOpenDataAc
                        })
                        .FirstAsync();
        }

        /// <summary>
        /// 获取设备数量
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetDeviceCountAsync()
        {
            return await db.Queryable<DeviceInfo>().CountAsync(a => a.IsDelete == null || a.IsDelete != true);
        }


        /// <summary>
        /// 是否存在同名
        /// </summary>
        /// <param name="Id">设备Id</param>
        /// <param name="deviceName">设备名</param>
        /// <returns></returns>
        public async Task<bool> IsDeviceNameExistsAsync(int Id, string deviceName)
        {
            // An Id above 0 means an existing device is being edited, so its own row is excluded.
            // Otherwise every live device is checked.
            return await db.Queryable<DeviceInfo>().WhereIF(Id > 0, a => a.Id != Id).Where(a => a.DeviceName == deviceName && (a.IsDelete == null || a.IsDelete != true)).AnyAsync();
        }
        #endregion

        #region 插入/更新设备信息
        /// <summary>
        /// 插入设备信息
        /// </summary>
        /// <param name="model"></param>
        /// <param name="clientUsedPoints">软件使用量</param>
        /// <param name="serialNumber">序列号</param>
        /// <returns></returns>
        public async Task<int> Insert(DeviceInfo model, int clientUsedPoints, string serialNumber)
        {
            try
            {
                // The device row, its real-time row and the points update commit together or are
                // all rolled back.
                this.db.Ado.BeginTran();

                // The new identity is needed as the key of the real-time row.
                int deviceId = await db.Insertable<DeviceInfo>(model).ExecuteReturnIdentityAsync();

                // 插入实时状态表记录
                var deviceStatusRealTime = new DeviceStatus_RealTime
                {
                    DeviceId = deviceId,
                    Status = (short)DeviceStatusEnum.Offline,
                    ProductCount = 0,
                    CurrentNCFile = String.Empty

                };
                // Each new device starts with a real-time row set to Offline with a count of 0, so
                // the list query has a status to join.
                await db.Insertable(deviceStatusRealTime).ExecuteCommandAsync();


                // 更新客户授权软件使用量
                if (!String.IsNullOrEmpty(serialNumber))
                {
                    await UpdateClientTpDevInfoUsedPointsAsync(clientUsedPoints, serialNumber);
                }

                db.Ado.CommitTran();
                // Success always returns 1. Failures throw instead of returning a value.
                return 1;
            }
            catch (Exception ex)
            {
                this.db.Ado.RollbackTran();
                // The inner exception, when present, is surfaced so callers see the underlying
                // database error.
                throw ex.InnerException == null ? ex : ex.InnerException;
            }
        }

        /// <summary>
        /// 更新设备信息
        /// </summary>
        /// <param name="model"></param>
        /// <param name="clientUsedPoints">软件使用量</param>
        /// <param name="serialNumber">序列号</param>
        /// <returns></returns>
        public async Task<int> Update(DeviceInfo model, int clientUsedPoints, string serialNumber)
        {
            try
            {
                this.db.Ado.BeginTran();

                // Only these columns are written, keyed by the model's Id. IsOpenNC, IsDelete and
                // DeleteTime keep their stored values whatever the model holds.
                var updateColumns = new string[] { "DeviceName", "MachineNumber", "Brand", "DeviceMode", "ControllerBrand", "ControllerType", "TransProtocal", "IP", "Port", "FilePath", "Image", "IsOpenDataAc", "LoadDataModel" };
                await db.Updateable(model).UpdateColumns(updateColumns).ExecuteCommandAsync();

                // 客户授权软件使用量
                if (!String.IsNullOrEmpty(serialNumber))
                {
                    await UpdateClientTpDevInfoUsedPointsAsync(clientUsedPoints, serialNumber);
                }
                this.db.Ado.CommitTran();
                return 1;
            }
            catch (Exception ex)
            {
                this.db.Ado.RollbackTran();
                throw ex.InnerException == null ? ex : ex.InnerException;
            }
        }

        /// <summary>
        /// 更新客户授权账户软件授权剩余点数
        /// </summary>
        /// <param name="usedPoints"></param>
        /// <param name="serialNumber"></param>
        private async Task UpdateClientTpDevInfoUsedPointsAsync(int usedPoints, string serialNumber)
        {
            // usedPoints replaces the stored usage rather than adding to it, and RemainingPoints
            // is computed in SQL from the stored AllPoints. For example, AllPoints 10 and
            // usedPoints 3 give RemainingPoints 7. The licence row is matched where its DeviceId
            // equals the serial number.
            await db.Updateable<TP_DevInfo>()
                .SetColumns(a => new TP_DevInfo { ClientUsedPoints = usedPoints, RemainingPoints = a.AllPoints - usedPoints })
                .Where(a => a.DeviceId == serialNumber)
                .ExecuteCommandAsync();
        }
        #endregion

        #region 删除设备
        /// <summary>
        /// 删除设备
        /// </summary>
        public async Task Delete(int Id, int clientUsedPoints, string serialNumber)
        {
            try
            {
                this.db.BeginTran();

                // Soft delete keeps the row but flags it and stamps the time. Queries that filter
                // on IsDelete then skip it.
                await db.Updateable<DeviceInfo>()
                        .SetColumns(it => new DeviceInfo
                        {
                            IsDelete = true,
                            DeleteTime = DateTime.Now
                        })
                        .Where(it => it.Id == Id)
                        .ExecuteCommandAsync();

                // 客户授权软件使用量
                if (!String.IsNullOrEmpty(serialNumber))
                {
                    await UpdateClientTpDevInfoUsedPointsAsync(clientUsedPoints, serialNumber);
                }
                this.db.CommitTran();

            }
            catch (Exception ex)
            {
                this.db.RollbackTran();
                throw ex.InnerException == null ? ex : ex.InnerException;
            }
        }
        #endregion


        /// <summary>
        /// 获取设备数据采集的所有的信息
        /// </summary>
        /// <returns></returns>
        public async Task<List<DeviceDataForAcq>> GetDeviceDataForAcqList()
        {
            // Only live devices with data acquisition enabled are returned, carrying the
            // connection fields the acquisition side needs.
            return await db.Queryable<DeviceInfo>().Where(x => x.IsOpenDataAc == true && (x.IsDelete == null || x.IsDelete != true))
                      .Select(x => new DeviceDataForAcq
                      {
                          Id = x.Id,
                          DeviceName = x.DeviceName,
                          ControllerBrand = x.ControllerBrand,
                          ControllerType = x.ControllerType,
                          TransProtocal = x.TransProtocal,
                          IP = x.IP,
                          Port = x.Port,
                      }
                      ).ToListAsync();
        }

        /// <summary>
        /// 获取设备数采集和ESOP可用数量
        /// </summary>
        /// <param name="id"></param>
        /// <returns>(数据采集数量,ESOP是否可用)</returns>
        public async Task<(int, int)> GetNCCountAndDataCount(int id = 0)
        {
            TP_DevInfoModel tp_DevInfoModel = null;
            tp_DevInfoModel = SqliteLocalDbCommon.GetTP_DevInfoData();
            int result = 0;
            result = await db.Queryable<DeviceInfo>().Where(a => a.IsOpenDataAc == true && (a.IsDelete == null || a.IsDelete != true)).CountAsync();
            // A null licensed NCCount counts as 0, so the result is then 0. The live count of
            // data-acquisition devices is capped at the licensed count: 5 enabled with NCCount 3
            // returns 3.
            int tmp = tp_DevInfoModel.NCCount == null ? 0 : (int)tp_DevInfoModel.NCCount;
            if (result > tmp)
            {
                result = tmp;
            }

            int result2 = 0;
            // The value is 1 only when the first NCSetting row has IsOpenESOP set to true.
            result2 = await db.Queryable<NCSetting>().Select(a => a.IsOpenESOP).FirstAsync() == true ? 1 : 0;
            return (result, result2);
        }

        /// <summary>
        /// ESOP和数采是否开启
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<(bool, bool)> IsOpenNCAndDataAc(int id)
        {
            var device = await db.Queryable<DeviceInfo>().Where(a => a.Id == id && (a.IsDelete == null || a.IsDelete != true)).Select(a => new DeviceInfo
            {
                IsOpenNC = a.IsOpenNC,
                IsOpenDataAc = a.IsOpenDataAc
            }
                          ).FirstAsync();

            // A missing or deleted device yields false for both flags.
            return (device?.IsOpenNC == true, device?.IsOpenDataAc == true);
        }


        /// <summary>
        /// 获取多台机器信息
        /// </summary>
        /// <param name="IdList">ID集合</param>
        /// <returns></returns>
        public async Task<List<DeviceInfo>> GetDeviceInfoListByIdAsync(List<int> IdList)
        {
            List<DeviceInfo> deviceInfoList = new List<DeviceInfo>();

            var query = db.Queryable<DeviceInfo>()
                            .Where(a => IdList.Contains(a.Id) && a.IsOpenNC == true)
                            .Select(a => new DeviceInfo
                            {
                                Id = a.Id,
                                DeviceName = a.DeviceName,
                                MachineNumber = a.MachineNumber,
                                ControllerBrand = a.ControllerBrand,
                                ControllerType = a.ControllerType,
                                TransProtocal = a.TransProtocal,
                                IP = a.IP,
                                Port = a.Port,
                                FilePath = a.FilePath
                            });

            // A single Id is read with FirstAsync, and a null result adds nothing. Either path
            // returns only devices with NC enabled.
            if (IdList.Count == 1)
            {
                var deviceInfo = await query.FirstAsync();
                if (deviceInfo != null) deviceInfoList.Add(deviceInfo);
            }
            else
            {
                deviceInfoList.AddRange(await query.ToListAsync());
            }
            return deviceInfoList;

        }

        /// <summary>
        /// Returns whether no live device has NC enabled, together with the ESOP flag of the first
        /// NCSetting row.
        /// </summary>
        public async Task<(bool, bool)> IsAllNotOpenNCAndIsOpenESOP()
        {
            var openNCCount = await db.Queryable<DeviceInfo>().Where(a => a.IsOpenNC == true && (a.IsDelete == null || a.IsDelete != true)).CountAsync();
            var isOpenESOP = await db.Queryable<NCSetting>().Select(a => a.IsOpenESOP).FirstAsync();

            return (openNCCount == 0, isOpenESOP);
        }




    }
}
