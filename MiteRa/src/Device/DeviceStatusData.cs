/*
 * Reads and writes per-device daily status rows (DeviceStatus) and the live row per device
 * (DeviceStatus_RealTime) through the one SqlSugarClient passed in at construction. The read
 * queries left-join daily rows to live rows by DeviceId, so results carry the live Status next to
 * the daily counters and OEE. SaveAsync applies inserts to daily rows and updates to both tables
 * inside one transaction on that client. UpdateRealTimeAsync and DeleteOldData each write with a
 * single command and open no transaction of their own.
 */
using SqlSugar;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using BriveVel.Entities;
using BriveVel.Device;
using System.Data;
using App.Text;

namespace MiteRa.Device
{
    public class DeviceStatusData
    {
        /// <summary>
        /// Shared by every method; SaveAsync begins, commits and rolls back its transaction on this
        /// same instance.
        /// </summary>
        private readonly SqlSugarClient db;

        public DeviceStatusData(SqlSugarClient _db)
        {
            this.db = _db;
        }

        /// <summary>
        /// 查询设备列表
        /// </summary>
        public async Task<List<DeviceStatusModel>> GetLastDeviceStatusListAsync(List<int> deviceIdList, DateTime ac_Date)
        {
            // Moving the cutoff to midnight of the next day makes the strict less-than below cover
            // the whole given day: a value at 14:30 on day D becomes 00:00 on day D+1, so rows
            // from any time on day D still pass.
            ac_Date = ac_Date.AddDays(1).Date;

            // Each format string takes a column value through string.Format, and the results
            // become the order and partition arguments of RowNumber, so their text decides which
            // row in each group is numbered 1.
            string rowNumberOrderFormat = StringDecoder.GetString40();
            string rowNumberPartitionFormat = StringDecoder.GetString41();
            // Rows are numbered in an inner query, and MergeTable wraps it as a subquery so the
            // outer Where can filter on the computed Index. Keeping only Index 1 leaves at most
            // one row per numbering group. A device with no daily row before the cutoff does not
            // appear in the result.
            return await db.Queryable<DeviceStatus>() //选择要查询的表
                .LeftJoin<DeviceStatus_RealTime>((ds, dsrt) => ds.DeviceId == dsrt.DeviceId)
                .Where((ds, dsrt) => deviceIdList.Contains(ds.DeviceId) && ds.Ac_Date < ac_Date)
                .Select((ds, dsrt) => new DeviceStatusContainIndexModel
                {
                    Index = SqlFunc.RowNumber(string.Format(rowNumberOrderFormat, ds.Id), string.Format(rowNumberPartitionFormat, ds.DeviceId)),
                    Id = ds.Id,
                    DeviceId = ds.DeviceId,
                    Ac_Date = ds.Ac_Date,
                    Ac_Time = ds.Ac_Time,
                    RunStatusSeconds = ds.RunStatusSeconds,
                    StopStatusSeconds = ds.StopStatusSeconds,
                    FaultStatusSeconds = ds.FaultStatusSeconds,
                    OfflineStatusSeconds = ds.OfflineStatusSeconds,
                    CurrentProductCount = ds.CurrentProductCount,
                    FisrtTimeProductCount = ds.FisrtTimeProductCount,
                    FirstTimeOnline = ds.FirstTimeOnline,
                    CurrentOEE = ds.CurrentOEE,
                    Status = dsrt.Status
                }).MergeTable()
                .Where(containIndex => containIndex.Index == 1)
                .Select(containIndex => new DeviceStatusModel
                {
                    Id = containIndex.Id,
                    DeviceId = containIndex.DeviceId,
                    Ac_Date = containIndex.Ac_Date,
                    Ac_Time = containIndex.Ac_Time,
                    RunStatusSeconds = containIndex.RunStatusSeconds,
                    StopStatusSeconds = containIndex.StopStatusSeconds,
                    FaultStatusSeconds = containIndex.FaultStatusSeconds,
                    OfflineStatusSeconds = containIndex.OfflineStatusSeconds,
                    CurrentProductCount = containIndex.CurrentProductCount,
                    FisrtTimeProductCount = containIndex.FisrtTimeProductCount,
                    FirstTimeOnline = containIndex.FirstTimeOnline,
                    CurrentOEE = containIndex.CurrentOEE,
                    Status = containIndex.Status
                })
                .ToListAsync();
        }

        /// <summary>
        /// All three lists must be non-null, and an empty list skips its step. Inserts run first,
        /// then daily-row updates, then live-row updates. Any exception rolls all of them back and
        /// is thrown again to the caller.
        /// </summary>
        public async Task SaveAsync(List<DeviceStatus> addModelList, List<DeviceStatus> updateModelList, List<DeviceStatus_RealTime> deviceStatusRealTimeListForUpdate)
        {
            try
            {
                db.Ado.BeginTran();

                if (addModelList.Count > 0)
                {
                    await db.Insertable<DeviceStatus>(addModelList).ExecuteCommandAsync();
                }

                if (updateModelList.Count > 0)
                {
                    // Every other column is written, so a row's date, device and creation time
                    // keep the values they were inserted with. Rows are matched by the key
                    // SqlSugar has for DeviceStatus.
                    var columns = new string[] { nameof(DeviceStatus.Ac_Date), nameof(DeviceStatus.DeviceId), nameof(DeviceStatus.CreateTime) };
                    await db.Updateable(updateModelList).IgnoreColumns(columns).ExecuteCommandAsync();
                }

                if (deviceStatusRealTimeListForUpdate.Count > 0)
                {
                    // On live rows, only status, acquisition time, product count and update time
                    // are written. Any other values on these objects are ignored.
                    var columns = new string[] { nameof(DeviceStatus_RealTime.Status), nameof(DeviceStatus_RealTime.Ac_Time), nameof(DeviceStatus_RealTime.ProductCount), nameof(DeviceStatus_RealTime.UpdateTime) };
                    await db.Updateable(deviceStatusRealTimeListForUpdate).UpdateColumns(columns).ExecuteCommandAsync();
                }

                db.Ado.CommitTran();
            }
            catch (Exception ex)
            {
                db.Ado.RollbackTran();

                throw ex;
            }

        }

        /// <summary>
        /// Writes only the listed columns of a single live row, and other columns in the table keep
        /// their stored values. The row is matched on the column named by GetString18, not on the
        /// key. If no row matches, nothing changes.
        /// </summary>
        public async Task UpdateRealTimeAsync(DeviceStatus_RealTime model)
        {
            var columns = new string[]{
                StringDecoder.GetString48(),
                StringDecoder.GetString49(),
                StringDecoder.GetString50(),
                StringDecoder.GetString51(),
                StringDecoder.GetString52(),
                StringDecoder.GetString53(),
                StringDecoder.GetString54(),
                StringDecoder.GetString55(),
                StringDecoder.GetString56(),
                StringDecoder.GetString57(),
                StringDecoder.GetString58(),
                StringDecoder.GetString59(),
                StringDecoder.GetString60(),
                StringDecoder.GetString61(),
                StringDecoder.GetString62(),
                StringDecoder.GetString63(),
                StringDecoder.GetString64(),
                StringDecoder.GetString65(),
                StringDecoder.GetString66(),
                StringDecoder.GetString67(),
                StringDecoder.GetString68(),
                StringDecoder.GetString69(),
                StringDecoder.GetString70(),
                StringDecoder.GetString71(),
                StringDecoder.GetString72(),
                StringDecoder.GetString73(),
                StringDecoder.GetString74(),
                StringDecoder.GetString75(),
                StringDecoder.GetString76(),
                StringDecoder.GetString26()
            };

            await db.Updateable(model).UpdateColumns(columns).WhereColumns(StringDecoder.GetString18()).ExecuteCommandAsync();
        }

        /// <summary>
        /// Returns rows dated up to seven days before today, for devices that are not deleted and
        /// have data collection switched on. A null IsDelete counts as not deleted. An error is
        /// passed on to the caller.
        /// </summary>
        public async Task<List<DeviceStatusModel>> GetServenDayData()
        {
            try
            {
                // dtNow is midnight today, so a row dated exactly seven days ago at 00:00 gives a
                // difference of exactly 7 and is kept. Rows dated after today give negative
                // differences and also pass.
                var dtNow = DateTime.Now.Date;
                return await db.Queryable<DeviceStatus>() //选择要查询的表
                    .LeftJoin<DeviceStatus_RealTime>((ds, dsrt) => ds.DeviceId == dsrt.DeviceId)
                    .LeftJoin<DeviceInfo>((ds, dsrt, di) => ds.DeviceId == di.Id)
                    .Where((ds, dsrt, di) => (dtNow - ds.Ac_Date).TotalDays <= 7 && (di.IsDelete == null || di.IsDelete != true) && di.IsOpenDataAc == true)
                    .Select((ds, dsrt) => new DeviceStatusModel
                    {
                        DeviceId = ds.DeviceId,
                        Ac_Date = ds.Ac_Date,
                        Status = dsrt.Status,
                        CurrentOEE = ds.CurrentOEE,
                        CurrentProductCount = ds.CurrentProductCount
                    }).ToListAsync();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<DeviceDetailModel> GetDeviceDetailAsync(int id)
        {
            // DateIsSame compares calendar days, so any daily row dated today matches whatever its
            // time. With no ordering, which match FirstAsync returns is not fixed when several
            // exist.
            var dtNow = DateTime.Now.Date;
            return await db.Queryable<DeviceStatus>() //选择要查询的表
                .LeftJoin<DeviceStatus_RealTime>((ds, dsrt) => ds.DeviceId == dsrt.DeviceId)
                .Where((ds, dsrt) => ds.DeviceId == id && SqlFunc.DateIsSame(ds.Ac_Date, dtNow))
                .Select((ds, dsrt) => new DeviceDetailModel
                {
                    CurrentNCFile = dsrt.CurrentNCFile,
                    CurrentProductCount = ds.CurrentProductCount,
                    CurrentOEE = ds.CurrentOEE,
                    ProductCount = dsrt.ProductCount,
                    Status = dsrt.Status
                }).FirstAsync();
        }

        public async Task<List<DeviceStatus_RealTime>> GetDeviceStatusRealTimeDeviceIdListAsync(List<int> deviceIdList)
        {
            // Only Id and DeviceId are filled, and all other properties keep their defaults. The
            // objects identify live rows but carry no status values.
            return await db.Queryable<DeviceStatus_RealTime>().Where(x => deviceIdList.Contains(x.DeviceId)).Select(x => new DeviceStatus_RealTime { Id = x.Id, DeviceId = x.DeviceId }).ToListAsync();
        }

        /// <summary>
        /// 删除之前的数据（只保留当天状态修改时间以后的数据）
        /// </summary>
        public async Task DeleteOldData(DateTime dt)
        {
            // Truncating to the date keeps every row from dt's own day, whatever its time, and
            // removes only rows from earlier days.
            var dDate = dt.Date;
            //删除
            await db.Deleteable<DeviceStatus>().Where(x => x.Ac_Date < dDate).ExecuteCommandAsync();
        }
    }
}
