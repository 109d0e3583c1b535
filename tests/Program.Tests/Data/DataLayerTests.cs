using BriveVel.Entities;
using ElroTo.Authorization;
using ElroTo.Device;
using ElroTo.NC;
using Microsoft.Extensions.Logging.Abstractions;
using MiteRa.Authorization;
using MiteRa.Device;
using MiteRa.NC;
using MiteRa.Sugar;
using SqlSugar;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests.Data
{
    /// <summary>The ElroTo services on a SQLite file that DatabaseInitializer creates in a temporary folder.</summary>
    public class DataLayerTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder and a fresh
        /// database.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("dnc").FullName;
        private SqlSugarClient Db() => DatabaseInitializer.InitForWeb(dir);
        private DeviceService Devices() => new DeviceService(new DeviceData(Db()));
        private DeviceStatusService Statuses() => new DeviceStatusService(new DeviceStatusData(Db()));
        private TP_DevInfoService DevInfos() => new TP_DevInfoService(new TP_DevInfoData(Db(), NullLogger<TP_DevInfoData>.Instance));

        private static DeviceInfo Device(string name, bool nc = true, bool data = true) =>
            new DeviceInfo { DeviceName = name, ControllerBrand = "1", TransProtocal = "1", IP = "127.0.0.1", Port = "8193", IsOpenNC = nc, IsOpenDataAc = data, CreateTime = DateTime.Now };

        private async Task<int> AddDevice(string name, bool nc = true, bool data = true)
        {
            await Devices().Insert(Device(name, nc, data), 0, "");
            // The new Id is read back by the unique name.
            return (await Devices().GetDeviceInfoListAsync()).Single(d => d.DeviceName == name).Id;
        }

        [Fact]
        public async Task Fresh_database_has_one_setting_row_each_and_no_licence()
        {
            Assert.Empty(await Devices().GetDeviceInfoListAsync());
            Assert.NotNull(await new NCSettingService(new NCSettingData(Db())).GetFirstAsync());
            var auth = await new AuthSettingService(new AuthSettingData(Db())).GetFirstOneAsync();
            Assert.Equal(0, auth.GiftPoints);
            Assert.Null(await DevInfos().GetFirstOneAsync());
            // No devices: every NC flag counts as off, and ESOP is off.
            Assert.Equal((true, false), await Devices().IsAllNotOpenNCAndIsOpenESOP());
        }

        [Fact]
        public async Task Add_device_writes_its_live_row_and_list_shows_todays_status()
        {
            int id = await AddDevice("M1");
            // Adding a device also writes its real-time row.
            var live = await Statuses().GetDeviceStatusRealTimeDeviceIdListAsync(new List<int> { id });
            Assert.Single(live);
            Db().Insertable(new DeviceStatus { DeviceId = id, Ac_Date = DateTime.Now.Date, CurrentProductCount = 7, CurrentOEE = 0.5, Ac_Time = DateTime.Now }).ExecuteCommand();

            var row = Assert.Single(await Devices().GetDeviceInfoListAsync());
            // Status -1 and file "" come from the live row, which has no reading yet.
            Assert.Equal((id, (short)-1, 7, 0.5, ""), (row.Id, row.Status, row.CurrentProductCount, row.CurrentOEE, row.CurrentNCFile));
            var ac = Assert.Single(await Devices().GetAcDataByDeviceIdList(new List<int> { id }));
            Assert.Equal(7, ac.CurrentProductCount);
            Assert.Equal(0.5, (await Statuses().GetDeviceDetailAsync(id)).CurrentOEE);
        }

        [Fact]
        public async Task Edit_delete_count_and_name_check()
        {
            int id = await AddDevice("M1");
            int other = await AddDevice("M2", nc: false);
            var edited = await Devices().GetDeviceInfoByIdAsync(id);
            edited.DeviceName = "M1b";
            edited.IP = "127.0.0.2";
            await Devices().Update(edited, 0, "");
            Assert.Equal("127.0.0.2", (await Devices().GetDeviceInfoByIdAsync(id)).IP);

            Assert.True(await Devices().IsDeviceNameExistsAsync(0, "M2"));
            // Passing the device's own Id excludes it from the name check.
            Assert.False(await Devices().IsDeviceNameExistsAsync(other, "M2"));
            Assert.Equal((true, true), await Devices().IsOpenNCAndDataAc(id));
            // Only devices with NC open are returned. M2 was added with NC off.
            Assert.Single(await Devices().GetDeviceInfoListByIdAsync(new List<int> { id, other }));

            Assert.Empty(await Devices().GetDeviceInfoListByIdAsync(new List<int> { other }));
            // After the delete the device drops out of counts and flags, and its name is free
            // again.
            await Devices().Delete(other, 0, "");
            Assert.Equal(1, await Devices().GetDeviceCountAsync());
            Assert.Equal((false, false), await Devices().IsOpenNCAndDataAc(other));
            Assert.False(await Devices().IsDeviceNameExistsAsync(0, "M2"));
            Assert.Equal(new[] { "M1b" }, (await Devices().GetDeviceInfoListAsync()).Select(d => d.DeviceName));
            Assert.Single(await Devices().GetDeviceDataForAcqList());
        }

        [Fact]
        public async Task NC_settings_save_updates_the_row_and_the_device_points()
        {
            await DevInfos().AddAsync(new TP_DevInfo { DeviceId = "A-B-C", AllPoints = 100, RemainingPoints = 100 });
            var service = new NCSettingService(new NCSettingData(Db()));
            var setting = await service.GetFirstAsync();
            setting.NCLocalPath = dir;
            setting.NCFileSuffix = ".nc";
            setting.IsOpenESOP = true;
            await service.SaveAsync(setting, 30, "A-B-C");

            Assert.Equal(dir, await service.GetLocalNCFilePath());
            Assert.True(await service.IsOpenESOPAsync());
            Assert.Equal(".nc", (await service.GetLocalNCFilePathAndSuffix()).NCFileSuffix);
            Assert.Equal((0, 1), await Devices().GetNCCountAndDataCount(0));
            var devInfo = await DevInfos().GetFirstOneAsync();
            // Saving with 30 moves 30 of the 100 points to ClientUsedPoints, leaving 70.
            Assert.Equal((30, 70), (devInfo.ClientUsedPoints, devInfo.RemainingPoints));
        }

        [Fact]
        public async Task Status_save_and_seven_day_statistics()
        {
            int id = await AddDevice("M1");
            int off = await AddDevice("M2", data: false);
            var live = await Statuses().GetDeviceStatusRealTimeDeviceIdListAsync(new List<int> { id });
            live[0].Status = 1;
            live[0].ProductCount = 5;
            live[0].Ac_Time = DateTime.Now;
            // Rows for days 0, 3 and 9. Day 9 is outside the seven days, and M2 has acquisition
            // off, so the week holds 0 and 3.
            var add = new[] { 0, 3, 9 }.Select(d => new DeviceStatus { DeviceId = id, Ac_Date = DateTime.Now.Date.AddDays(-d), CurrentProductCount = d }).ToList();
            add.Add(new DeviceStatus { DeviceId = off, Ac_Date = DateTime.Now.Date });
            await Statuses().SaveAsync(add, new List<DeviceStatus>(), live);

            var week = await Statuses().GetServenDayData();
            Assert.Equal(new[] { 0, 3 }, week.Select(w => w.CurrentProductCount).OrderBy(x => x));
            // Status comes from the live row, set to 1 above.
            Assert.All(week, w => Assert.Equal(1, w.Status));
            Assert.Equal(5, (await Statuses().GetDeviceDetailAsync(id)).ProductCount);

            // Rows older than 5 days are removed: only the day-9 row goes, so 4 rows become 3.
            await Statuses().DeleteOldData(DateTime.Now.AddDays(-5));
            Assert.Equal(3, await Db().Queryable<DeviceStatus>().CountAsync());
        }

        [Fact]
        public async Task Failing_status_save_is_rolled_back()
        {
            int id = await AddDevice("M1");
            var add = new List<DeviceStatus> { new DeviceStatus { DeviceId = id, Ac_Date = DateTime.Now.Date } };
            // A null live list makes the save throw. The rows in add are rolled back with it.
            await Assert.ThrowsAnyAsync<Exception>(() => Statuses().SaveAsync(add, new List<DeviceStatus>(), null));
            Assert.Equal(0, await Db().Queryable<DeviceStatus>().CountAsync());
        }

        [Fact]
        public async Task Licence_rows_init_update_offline_shutdown_and_truncate()
        {
            int id = await AddDevice("M1");
            var infos = DevInfos();
            var grants = new List<TP_DevAuthorization> { new TP_DevAuthorization { DeviceId = "A-B-C", ProductNo = "P1", ProductType = 2, ProductName = "时长", IsEnabled = 1, AuthorizationValidityEndTime = DateTime.Today.AddDays(9) } };
            var pays = new List<PayRecord> { new PayRecord { Id = "o1", ProductName = "时长", PayStatus = 1 } };
            var authId = (await new AuthSettingService(new AuthSettingData(Db())).GetFirstOneAsync()).Id;
            // The dictionary keys are AuthSetting column names. SynchronizeIntervalDays 3 is read
            // back below.
            Assert.True(infos.InitAllAuth(new TP_DevInfo { DeviceId = "A-B-C", AllPoints = 10 }, new Dictionary<string, object> { ["Id"] = authId, ["GiftPoints"] = 5, ["SynchronizeIntervalDays"] = 3 }, grants, pays));
            Assert.Equal(3, await new AuthSettingService(new AuthSettingData(Db())).GetSynchronizeIntervalDaysAsync());

            // After this call the grant table is empty.
            Assert.True(infos.UpdateAuth(new Dictionary<string, object> { ["DeviceId"] = "A-B-C", ["AllPoints"] = 50 }, new Dictionary<string, object>(), true, new List<TP_DevAuthorization>()));
            Assert.Equal(50, (await infos.GetFirstOneAsync()).AllPoints);
            Assert.Empty(await new TP_DevAuthorizationService(new TP_DevAuthorizationData(Db())).GetAllDataAsync());

            infos.UpdateWhenOffline(2.5, DateTime.Today, 0, "A-B-C");
            infos.SetDeviceExtSyncStatus(1);
            var devInfo = await infos.GetFirstOneAsync();
            Assert.Equal((2.5, (short)1), (devInfo.ExtOfflineTotalDays, devInfo.ExtSyncStatus));

            // Shutdown turns NC and acquisition off for every device.
            Assert.True(infos.ShutDownFunction());
            Assert.Equal((false, false), await Devices().IsOpenNCAndDataAc(id));

            // Clears the licence tables and the pay records.
            infos.TruncateAllAuthTable();
            Assert.Null(await infos.GetFirstOneAsync());
            Assert.Empty(await new PayRecordService(new PayRecordData(Db())).GetAllListAsync());
        }

        [Fact]
        public async Task Failing_licence_init_is_rolled_back()
        {
            var infos = DevInfos();
            // An unknown column makes the settings update fail, so the TP_DevInfo insert is rolled
            // back too.
            var bad = new Dictionary<string, object> { ["Id"] = 1, ["NoSuchColumn"] = 1 };
            Assert.ThrowsAny<Exception>(() => infos.InitAllAuth(new TP_DevInfo { DeviceId = "A-B-C" }, bad, new List<TP_DevAuthorization>(), new List<PayRecord>()));
            Assert.Null(await infos.GetFirstOneAsync());
        }

        [Fact]
        public async Task Product_grants_by_type_number_and_duration()
        {
            var grants = new List<TP_DevAuthorization>
            {
                new TP_DevAuthorization { DeviceId = "A", ProductNo = "D1", ProductType = 2, ProductName = "d", AuthorizationValidityEndTime = new DateTime(2030, 1, 1) },
                new TP_DevAuthorization { DeviceId = "A", ProductNo = "D2", ProductType = 2, ProductName = "d", AuthorizationValidityEndTime = new DateTime(2031, 1, 1) },
                new TP_DevAuthorization { DeviceId = "A", ProductNo = "F1", ProductType = 3, ProductName = "f", IsEnabled = 1 },
            };
            var service = new TP_DevAuthorizationService(new TP_DevAuthorizationData(Db()));
            Assert.Null(await service.GetMaxDurationEndTimeAsync());
            // Rows in the second list are added and rows in the third are removed, as the call at
            // the end shows.
            Assert.True(DevInfos().UpdateAuthAfterPaied(new Dictionary<string, object>(), grants, new List<TP_DevAuthorization>()));

            // The latest end time among the duration grants, type 2.
            Assert.Equal(new DateTime(2031, 1, 1), await service.GetMaxDurationEndTimeAsync());
            Assert.Equal(2, (await service.GetDataByProductTypeAsync(2)).Count);
            Assert.True(await service.IsOpenFunctionAsync("F1"));
            // D1 is a duration grant and not enabled, so it is no open function.
            Assert.False(await service.IsOpenFunctionAsync("D1"));
            Assert.Equal(new[] { "F1" }, (await service.GetModelListNotInProductNoListAsync(new List<string> { "D1", "D2" })).Select(m => m.ProductNo));

            Assert.True(DevInfos().UpdateAuthAfterPaied(new Dictionary<string, object>(), new List<TP_DevAuthorization>(), grants.Take(1).ToList()));
            Assert.Equal(new[] { "D2" }, (await service.GetDataByProductNoListAsync(new List<string> { "D1", "D2" })).Select(m => m.ProductNo));
        }

        [Fact]
        public async Task Pay_records_add_paid_closed_and_pending()
        {
            var service = new PayRecordService(new PayRecordData(Db()));
            // An empty list inserts nothing and returns 0.
            Assert.Equal(0, await service.AddModelListAsync(new List<PayRecord>()));
            await service.AddAsync(new PayRecord { Id = "a", OrderNo = "N1", ProductNo = "F1", ProductName = "f", ContactInfo = "x", CreateTime = DateTime.Now.AddDays(-1), ActualPayPrice = 12.5m });
            await service.AddModelListAsync(new List<PayRecord> { new PayRecord { Id = "b", ProductNo = "F1", ProductName = "f", ContactInfo = "y", CreateTime = DateTime.Now }, new PayRecord { Id = "c", ProductName = "f" } });
            // a and b carry F1. c has no product number.
            Assert.Equal(2, await service.PendingCountByProductNo("F1"));
            Assert.Equal("y", await service.GetLastContactInfo());

            await service.WXPaySucceed("a", DateTime.Today, "P1");
            await service.WXPayClosed("b", DateTime.Today);
            var paid = await service.GetOneById("a");
            // Paying keeps ActualPayPrice. Paid is status 1 and closed is 2.
            Assert.Equal((1, "P1", 12.5m), (paid.PayStatus, paid.PayNo, paid.ActualPayPrice));
            Assert.Equal(2, (await service.GetOneById("b")).PayStatus);
            // Only c is still neither paid nor closed.
            Assert.Equal(1, await service.GetNotCompleteCountAsync());
            Assert.Equal(new[] { "c" }, (await service.GetNotCompleteListAsync()).Select(m => m.Id));
            Assert.Equal("F1", await service.GetProductNoById("a"));
        }
    }
}
