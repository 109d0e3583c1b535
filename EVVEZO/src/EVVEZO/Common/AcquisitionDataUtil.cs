/*
 * Runs one acquisition round that polls every configured machine tool and folds each reading into
 * per-device daily status records. AcquisitionData first takes a snapshot of DeviceDataList and
 * loads each device's latest DeviceStatus row and its existing real-time row. It then pings
 * devices that were last 离线 and skips those that are still unreachable, so they are not polled.
 * The rest are polled in parallel through one IDNCHandler per protocol/brand pair. Readings pass
 * an offline-tolerance filter kept in DeviceErrorDic, are turned into insert and update lists for
 * the daily seconds, OEE and part counts, and are saved in one SaveAsync call before FreshEvent
 * fires. The DeviceDataList setter starts or stops the shared TimerCommon when the list becomes
 * empty or non-empty, so TimerCommon must be assigned before such a change.
 */
using Autofac;
using Commons;
using System.Collections.Generic;
using Commons.Utils;
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using EVVEZO_Interface.NC;
using BriveVel.Device;
using BriveVel.Entities;
using NLog;
using System.Linq;
using Autofac.Core;
using BriveVel.Commons;

namespace EVVEZO.Common
{
    public class AcquisitionDataUtil
    {

        /// <summary>
        /// Guards only reads and writes of _deviceDataList. DeviceErrorDic and the other static
        /// fields are not covered by this lock.
        /// </summary>
        private static readonly object _deviceDataListLock = new object();
        /// <summary>
        /// Shared device list; null and empty both count as zero devices for the timer start/stop
        /// rule in the setter.
        /// </summary>
        private static List<DeviceDataForAcq> _deviceDataList;
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// FreshEvent handlers return a Task, which AcquisitionData does not await after a
        /// successful save.
        /// </summary>
        public delegate Task FreshHandler();  // 声明一个事件委托
        public static event FreshHandler FreshEvent;  // 声明一个事件
        /// <summary>
        /// Device id mapped to (number of consecutive offline readings held back, estimated time
        /// the offline period began). It is read and written only inside AcquisitionData, after the
        /// reentrancy guard.
        /// </summary>
        private static Dictionary<int,(int ErrorOccurNum, DateTime Ac_Time)> DeviceErrorDic=new Dictionary<int, (int ErrorOccurNum, DateTime Ac_Time)> ();
        /// <summary>
        /// Number of held-back offline readings before an offline status is accepted. See the trace
        /// at the tolerance check below.
        /// </summary>
        private static int ErrorTolerateNum=3;
        public static int FreshMin=0; //一轮采集接近的分钟数，由于机床的清理，机床主轴数据会一下子突飞猛进，所以分钟数越大时，主轴停机数有可能会突飞猛进
        /// <summary>
        /// The larger of FreshMin and FreshMin_old sets the gap threshold used to tell a continuous
        /// reading apart from a break in the data.
        /// </summary>
        public static int FreshMin_old=0; //旧配置
        //清空请用null
        public static List<DeviceDataForAcq> DeviceDataList
        {
            // Assigning a list calls TimerCommon.StartOrStop only when the device count crosses
            // zero. For example, 0→5 calls it, 5→3 does not, and 3→null calls it again. That
            // TimerCommon getter throws if no timer has been assigned yet.
            set
            {
                lock (_deviceDataListLock)
                {
                    int oldCount = _deviceDataList?.Count ?? 0;
                    _deviceDataList = value;
                    int newCount = _deviceDataList?.Count ?? 0;
                    if (oldCount != newCount)
                    {
                        // A change between two non-zero counts leaves the timer as it is.
                        if (oldCount == 0 || newCount == 0)
                        {
                            TimerCommon.StartOrStop();
                        }
                    }
                }
            }
            // Throws when no list has been set, so callers must set one before reading.
            get
            {
                lock (_deviceDataListLock)
                {
                    if (_deviceDataList == null)
                        throw new Exception("DeviceDataList 不能为空.");
                    // Returns a new list holding the same items, so callers such as
                    // AcquisitionData can RemoveAll on it without changing the shared list.
                    return _deviceDataList.ToList();
                }
            }
        }
        public static bool IsTimerStart = false;
        public static bool IsDisposing = false;
        public static int TimerExcutingCount = 0;
        /// <summary>
        /// Lets callers test for a timer without calling the TimerCommon getter, which throws on
        /// null.
        /// </summary>
        public static bool TimerIsNULL
        {
            get
            {
                return timerCommon == null;
            }
        }
        private static TimerCommon timerCommon;
        public static TimerCommon TimerCommon
        {
            // Write-once: a second assignment throws, so exactly one TimerCommon instance is ever
            // used.
            set
            {
                if(timerCommon == null)
                    timerCommon = value;
                else
                    throw new Exception("不能重复new TimerCommon.");
            }
            get
            {
                if (timerCommon == null)
                    throw new Exception("timerCommon 为空.");
                return timerCommon;
            }
        }


        /// <summary>
        /// This is async void, so exceptions cannot reach a caller. The outer catch logs them, and
        /// the finally block always disconnects handlers and decrements TimerExcutingCount. Any
        /// early return also passes through that finally block, which keeps the counter balanced.
        /// </summary>
        public static async void AcquisitionData(object state)
        {
            DateTime freshStateTime =DateTime.Now;
            List<DeviceStatus_RealTime> newDeviceStatus_RealTimeList = null;
            Dictionary<string, IDNCHandler> handlers = new Dictionary<string, IDNCHandler>();
            bool handlersDisposed = false;
            try
            {
                // The increment comes before the check, so a second overlapping call sees a count
                // of 2 and leaves. Its decrement in finally brings the count back to 1 for the
                // call still running.
                Interlocked.Increment(ref TimerExcutingCount);
                Log.Info($"新的UI刷新采集循环开始.");
                if (TimerExcutingCount > 1)
                {
                    Log.Info($"上一次刷新采集循环未结束,新的刷新采集循环结束.");
                    return;
                }
                // IsDisposing is checked between each stage so that shutdown can stop the round
                // before more work starts.
                if (IsDisposing)
                {
                    return;
                }
                // One timestamp is used for the whole round. Dates, error windows and
                // CreateTime/UpdateTime all derive from it, so every record written in this round
                // agrees.
                freshStateTime = DateTime.Now;
                   newDeviceStatus_RealTimeList=new List<DeviceStatus_RealTime>();

                // This is a copy from the getter, and unreachable devices are removed from it
                // below without touching the shared list.
                var deviceDataList = EVVEZO.Common.AcquisitionDataUtil.DeviceDataList;
                var deviceIdListOfConfig = deviceDataList.Select(e => e.Id).ToList();//配置服务器取得的所以设备Id
                
                using var scope = ServiceLocator.Container.BeginLifetimeScope();
                var deviceStatusService = scope.Resolve<IDeviceStatusService>();


                // Old data is purged only during the first FreshMin minutes after midnight. With
                // FreshMin = 5 that is 00:00–00:04, so about one round per day does the purge, and
                // it removes data older than one month.
                if (freshStateTime.Hour == 0 && freshStateTime.Minute < EVVEZO.Common.AcquisitionDataUtil.FreshMin)
                    await deviceStatusService.DeleteOldData(freshStateTime.AddMonths(-1));
                var lastDeviceStatusList = await deviceStatusService.GetLastDeviceStatusListAsync(deviceIdListOfConfig, freshStateTime.Date);//反回的是设备或日期的状态变化开始的一行数据。
                // Existing real-time rows. Only devices found here get a real-time update in this
                // round.
                var deviceStatus_RealTimeDeviceIdList = await deviceStatusService.GetDeviceStatusRealTimeDeviceIdListAsync(deviceIdListOfConfig);

                if (IsDisposing)
                {
                    return;
                }
                    // Only devices whose latest daily row is 离线 are pinged. Any device that
                    // answers the ping stays in the polling list.
                    var lastOfflineDeviceIdList = lastDeviceStatusList.Where(e => e.Status == DeviceStatus_RealTimeStatus.离线.GetValue()).Select(e => e.DeviceId).ToList();
                    if(lastOfflineDeviceIdList.Count>0)//判断是否在线
                    {
                        List<int> unreachableDeviceIdList= new List<int>();
                        foreach (var deviceData in deviceDataList.Where(e=>lastOfflineDeviceIdList.Contains(e.Id)))
                        {
                            if (!CommonUtil.Ping(deviceData.IP))
                                unreachableDeviceIdList.Add(deviceData.Id);
                        }
                        if (unreachableDeviceIdList.Count > 0)
                        {
                            // An unreachable device gets a synthetic 离线 reading with ProductCount
                            // -1, which the part-count code treats as "no count".
                            newDeviceStatus_RealTimeList.AddRange(unreachableDeviceIdList.Select(e => new DeviceStatus_RealTime() { DeviceId = e, Status = DeviceStatus_RealTimeStatus.离线.GetValue(),Ac_Time = freshStateTime ,ProductCount=-1 }));
                            // Unreachable devices are dropped from the polling list so that no
                            // handler call is made for them.
                            deviceDataList.RemoveAll(e => unreachableDeviceIdList.Contains(e.Id));
                        }
                    }
                    if (IsDisposing)
                    {
                        return;
                    }

                handlers = new Dictionary<string, IDNCHandler>();

                // Builds one handler per distinct (TransProtocal, ControllerBrand) pair, so all
                // devices of the same kind share one instance.
                foreach (var item in deviceDataList.GroupBy(e => new { e.TransProtocal, e.ControllerBrand}).Select(e => e.Key))
                {
                    try
                    {
                        // If GetHandler throws, the error is logged and the pair gets no entry.
                        // The TryGetValue below then skips every device of that pair for this
                        // round.
                        handlers.Add(item.TransProtocal+ Constant.Comma + item.ControllerBrand, HandlerUtil.GetHandler(item.TransProtocal, item.ControllerBrand));
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, $"IDNCHandler:{item.TransProtocal},{item.ControllerBrand} {ex.Message}");
                    }
                }
                if (IsDisposing)
                {
                    return;
                }

                // One task per polled device. Each task returns the reading, or null when it was
                // skipped or failed.
                var tasks = new List<Task<DeviceStatus_RealTime>>();

                foreach (var item in deviceDataList)
                {

                    // 获取处理协议的某个实例类
                    if (handlers.TryGetValue(item.TransProtocal + Constant.Comma + item.ControllerBrand,out var handler))
                    {
                        // Each device is polled on the thread pool, so a slow device only delays
                        // Task.WhenAll and does not hold up the polling of the others.
                        tasks.Add(Task.Run(async () =>
                        {
#pragma warning disable CS8629 // 可为 null 的值类型可为 null。
                            BriveVel.Entities.DeviceStatus_RealTime? acqData = default;
#pragma warning restore CS8629 // 可为 null 的值类型可为 null。
                            try
                            {
                            if (IsDisposing)
                                return acqData;
                            Log.Info($"开始采集设备IP:{item.IP},端口号：{item.Port}");
                            acqData=await handler.GetAcquisitionDataAsync(item.Id,item.IP,item.Port, item.ControllerType);
                            Log.Info($"采集结束设备IP:{item.IP},端口号：{item.Port}");
                            }
                            catch (Exception ex)
                            {
                                // The exception is swallowed and the result set to null, so one
                                // failing device never faults Task.WhenAll for the rest.
                                Log.Error(ex,$"开始采集设备IP:{item.IP},端口号：{item.Port} {ex.Message}");
                                acqData = default;
                            }

                            

                            return acqData;
                        }));
                    }
                    if (IsDisposing)
                    {
                        return;
                    }
                }
                if (IsDisposing)
                {
                    return;
                }
                // Waits for every poll to finish. Results come back in task order, with nulls for
                // failed or skipped devices.
                var acqDataList=await Task.WhenAll(tasks);
                foreach (var data in acqDataList)
                {
                    // Null readings are dropped, so those devices get no status change at all this
                    // round.
                    if(data != null)
                        newDeviceStatus_RealTimeList.Add(data);
                }


                // Handlers are disconnected as soon as polling ends. The flag stops the finally
                // block from disconnecting them a second time.
                AcquisitionDataUtil.DisposeAdapterInstance(handlers);
                handlersDisposed = true;

                // The previous-offline set comes from the daily rows loaded at the start, not from
                // the real-time table.
                var lastOfflineIdList = lastDeviceStatusList.Where(e => e.Status == DeviceStatus_RealTimeStatus.离线.GetValue()).Select(e => e.DeviceId).ToList();
                var offlineIdList = newDeviceStatus_RealTimeList.Where(e => e.Status == DeviceStatus_RealTimeStatus.离线.GetValue()).Select(e => e.DeviceId).ToList();
                var onlineIdList = newDeviceStatus_RealTimeList.Where(e => e.Status != DeviceStatus_RealTimeStatus.离线.GetValue()).Select(e => e.DeviceId).ToList();

                Dictionary<int, DateTime> errorStartTimeByDeviceId = new Dictionary<int, DateTime>();

                // "Newly offline" means 离线 now but not 离线 in the last saved row. Held-back
                // readings are never saved, so a device that stays offline keeps counting as newly
                // offline in each round until it is accepted.
                var newlyOfflineDeviceIdList = offlineIdList.Except(lastOfflineIdList).ToList();
                foreach (var newlyOfflineDeviceId in newlyOfflineDeviceIdList)
                {
                    // An existing record means earlier offline readings were already held back for
                    // this device.
                    if (DeviceErrorDic.TryGetValue(newlyOfflineDeviceId, out var errorRecord))
                    {
                        // Trace with FreshMin = 5 and a first offline reading at 10:00: the record
                        // becomes (1, 9:55). At 10:05 it becomes 2 and at 10:10 it becomes 3. At
                        // 10:15 the count 3 is no longer below 3, and 9:55 is not later than 10:15
                        // − 20 min = 9:55, so the else branch accepts the offline status. Rounds
                        // that come faster than FreshMin keep being held back by the time test.
                        if (errorRecord.ErrorOccurNum < ErrorTolerateNum || errorRecord.Ac_Time>freshStateTime.AddMinutes(0-EVVEZO.Common.AcquisitionDataUtil.FreshMin* (ErrorTolerateNum+1)))
                        {
                            errorRecord.ErrorOccurNum++;
                            DeviceErrorDic[newlyOfflineDeviceId] = errorRecord;
                            newDeviceStatus_RealTimeList.RemoveAll(e => e.DeviceId == newlyOfflineDeviceId);
                        }
                        else//超过容错次数，就不更新过去值
                        {
                            // Gives the estimated start of the offline period to the daily-record
                            // logic below, which treats a start after the last saved Ac_Time as a
                            // break in the data.
                            errorStartTimeByDeviceId.Add(newlyOfflineDeviceId, DeviceErrorDic[newlyOfflineDeviceId].Ac_Time);
                            DeviceErrorDic.Remove(newlyOfflineDeviceId);
                        }
                    }
                    else
                    {
                        // The start time is set one interval before the first offline reading, and
                        // the reading itself is removed so nothing is saved for it this round.
                        DeviceErrorDic.Add(newlyOfflineDeviceId,new(1,freshStateTime.AddMinutes(0- EVVEZO.Common.AcquisitionDataUtil.FreshMin)));
                        newDeviceStatus_RealTimeList.RemoveAll(e => e.DeviceId == newlyOfflineDeviceId);
                    }
                }

                if(DeviceErrorDic.Count>0)
                {
                    // A device with a held-back record that now reads online has recovered. Its
                    // estimated error start is passed on and the record is cleared.
                    var recoveredDeviceIdList = DeviceErrorDic.Where(e => onlineIdList.Contains(e.Key)).Select(e => e.Key).ToList();
                    foreach (var deviceId in recoveredDeviceIdList)
                    {
                        errorStartTimeByDeviceId.Add(deviceId, DeviceErrorDic[deviceId].Ac_Time);
                        DeviceErrorDic.Remove(deviceId);
                    }
                    // Records for devices no longer in the configuration are dropped once their
                    // start time is more than an hour old, so DeviceErrorDic does not keep
                    // growing.
                    var staleDeviceIdList = DeviceErrorDic.Where(e => !deviceIdListOfConfig.Contains(e.Key) && e.Value.Ac_Time < freshStateTime.AddHours(-1)).Select(e => e.Key).ToList();
                    foreach (var deviceId in staleDeviceIdList)
                    {
                        DeviceErrorDic.Remove(deviceId);
                    }
                }
                


                    var deviceStatusList=new List<DeviceStatus>();
                    var deviceStatusChangeList = new List<DeviceStatus>();
                var deviceStatusRealTimeChangeList = new List<DeviceStatus_RealTime>();
                // Devices are processed in DeviceId order, so rows are added to the save lists in
                // that order.
                var newDeviceStatusRealTimeList_OrderByDeviceId = newDeviceStatus_RealTimeList.OrderBy(e => e.DeviceId);

                foreach (var newDeviceStatusRealTimeData in newDeviceStatusRealTimeList_OrderByDeviceId)
                {
                    // The status is captured before the real-time copy below may change 空闲 to 报警.
                    // The daily accounting always uses the reading's own status, so 空闲 time still
                    // goes to run seconds.
                    var newStatus = newDeviceStatusRealTimeData.Status;
                    // The result is only null-checked and its Id copied, so a device without a
                    // real-time row gets no real-time update.
                    var deviceStatusRealTime=deviceStatus_RealTimeDeviceIdList.FirstOrDefault(e => e.DeviceId == newDeviceStatusRealTimeData.DeviceId);
                    if (deviceStatusRealTime != null)
                    {
                        newDeviceStatusRealTimeData.Id = deviceStatusRealTime.Id;
                        // This changes the same object that was read into newStatus above. Only
                        // the real-time row sees 报警; the daily accounting keeps using newStatus.
                        if(newDeviceStatusRealTimeData.Status== DeviceStatus_RealTimeStatus.空闲.GetValue())
                             newDeviceStatusRealTimeData.Status= DeviceStatus_RealTimeStatus.报警.GetValue();
                        deviceStatusRealTimeChangeList.Add(newDeviceStatusRealTimeData);
                    }
                    


                    var lastDeviceStatus = lastDeviceStatusList.FirstOrDefault(e => e.DeviceId == newDeviceStatusRealTimeData.DeviceId);
                    // No daily row exists yet for this device, so a fresh row starts at zero
                    // seconds and counts parts relative to this reading.
                    if (lastDeviceStatus == null)
                    {
                        // CreateTime and UpdateTime on the real-time object are set only in this
                        // branch.
                        newDeviceStatusRealTimeData.UpdateTime = freshStateTime;
                        newDeviceStatusRealTimeData.CreateTime = freshStateTime;

                        DeviceStatus newDeviceStatus = new DeviceStatus()
                        {
                            DeviceId = newDeviceStatusRealTimeData.DeviceId,
                            Ac_Date = freshStateTime.Date,
                            RunStatusSeconds = 0,           //int64
                            StopStatusSeconds = 0,          //int64
                            FaultStatusSeconds = 0,         //int64
                            OfflineStatusSeconds=0,         //int64
                            CurrentProductCount = 0,
                            FisrtTimeProductCount= newDeviceStatusRealTimeData.ProductCount,
                            FirstTimeOnline = newStatus!=DeviceStatus_RealTimeStatus.离线.GetValue() ? freshStateTime:null,
                            CurrentOEE = 0,
                            Ac_Time = newDeviceStatusRealTimeData.Ac_Time,
                            CreateTime = freshStateTime,
                            UpdateTime = freshStateTime
                        };
                        deviceStatusList.Add(newDeviceStatus);
                    }
                    else
                    {
                        // The last row belongs to an earlier day, so the time since then is either
                        // split across midnight or, if the data has a break, not counted at all.
                        if (lastDeviceStatus.Ac_Date != freshStateTime.Date)//lastDeviceStatus.Ac_Time日期和当前时间不是同一天就新增
                        {
                            //当列表设置的是5分钟请求一次时，有时候会突然大幅增加，但时间却很近,所以长于刷新时间加一分钟和1小时时评估为相同的
                            int maxFreshMin = EVVEZO.Common.AcquisitionDataUtil.FreshMin> EVVEZO.Common.AcquisitionDataUtil.FreshMin_old? EVVEZO.Common.AcquisitionDataUtil.FreshMin: EVVEZO.Common.AcquisitionDataUtil.FreshMin_old;
                            // A break means the device had an accepted error that began after the
                            // last saved Ac_Time, or the readings are more than maxFreshMin + 1
                            // minutes apart. For example, with FreshMin 5 and FreshMin_old 10 the
                            // threshold is 11 minutes: 23:52 to 00:02 is a 10-minute gap and is
                            // split, while 23:40 to 00:02 is a break.
                            if ((errorStartTimeByDeviceId.Keys.Contains(newDeviceStatusRealTimeData.DeviceId) && errorStartTimeByDeviceId[newDeviceStatusRealTimeData.DeviceId] > lastDeviceStatus.Ac_Time) || (newDeviceStatusRealTimeData.Ac_Time - lastDeviceStatus.Ac_Time > new TimeSpan(0, maxFreshMin+1, 0)))
                            {
                                // After a break, today's row starts empty, and its FirstTimeOnline
                                // is the reading time rather than the round time. Yesterday's row
                                // is left untouched.
                                DeviceStatus newDeviceStatus = new DeviceStatus()
                                {
                                    DeviceId = newDeviceStatusRealTimeData.DeviceId,
                                    Ac_Date = freshStateTime.Date,
                                    RunStatusSeconds = 0,           //int64
                                    StopStatusSeconds = 0,          //int64
                                    FaultStatusSeconds = 0,         //int64
                                    OfflineStatusSeconds = 0,         //int64
                                    CurrentProductCount = 0,
                                    FisrtTimeProductCount = newDeviceStatusRealTimeData.ProductCount,
                                    FirstTimeOnline = newStatus != DeviceStatus_RealTimeStatus.离线.GetValue() ? newDeviceStatusRealTimeData.Ac_Time : null,
                                    CurrentOEE = 0,
                                    Ac_Time = newDeviceStatusRealTimeData.Ac_Time,
                                    CreateTime = freshStateTime,
                                    UpdateTime = freshStateTime
                                };
                                deviceStatusList.Add(newDeviceStatus);

                            }
                            else//否则，就算是昨天的，那也只是差几分钟，记在昨天的里面。Ps：为什么要单独立出来比较？因为当new时，UpdateTime=CreateTime=freshStateTime,而跨天了肯定会超过刷新时间1分钟和1小时，
                            {
                                // The remainder of yesterday is added only if the device was
                                // online at some point yesterday. Otherwise yesterday's row is not
                                // updated, and only today's row is written.
                                if (lastDeviceStatus.FirstTimeOnline != null)
                                {
                                    int runStatusSeconds = lastDeviceStatus.RunStatusSeconds;
                                    int stopStatusSeconds = lastDeviceStatus.StopStatusSeconds;
                                    int faultStatusSeconds = lastDeviceStatus.FaultStatusSeconds;
                                    int offlineStatusSeconds = lastDeviceStatus.OfflineStatusSeconds;


                                    // Seconds from the last Ac_Time up to midnight are added to
                                    // yesterday's bucket for the current status. For example,
                                    // 23:57:00 gives 180 s.
                                    TimeSpan timeSpan = freshStateTime.Date - lastDeviceStatus.Ac_Time;
                                    switch (newStatus)
                                    {
                                        case var n when n == DeviceStatus_RealTimeStatus.离线.GetValue():
                                            offlineStatusSeconds += (int)timeSpan.TotalSeconds;   //离线秒数
                                            break;
                                        case var n when n == DeviceStatus_RealTimeStatus.运行.GetValue():     //运行状态
                                            runStatusSeconds += (int)timeSpan.TotalSeconds;
                                            break;
                                        case var n when n == DeviceStatus_RealTimeStatus.空闲.GetValue():     //运行状态
                                            runStatusSeconds += (int)timeSpan.TotalSeconds;
                                            break;
                                        case var n when n == DeviceStatus_RealTimeStatus.停机.GetValue():     //停机状态
                                            stopStatusSeconds += (int)timeSpan.TotalSeconds;
                                            break;
                                        case var n when n == DeviceStatus_RealTimeStatus.报警.GetValue():     //报警状态
                                            faultStatusSeconds += (int)timeSpan.TotalSeconds;
                                            break;
                                    }
                                    // OEE leaves out offline time: run / (run + stop + fault). For
                                    // example, 3600 run, 1800 stop and 600 fault give 3600 / 6000
                                    // = 0.6.
                                    int statusTotalSeconds = runStatusSeconds + stopStatusSeconds + faultStatusSeconds;
                                    double currentOEE = 0.0D;

                                    if (statusTotalSeconds> 0)
                                    {
                                        // Rounded to four decimal places with midpoints away from
                                        // zero. With a zero total, OEE stays 0 instead of dividing
                                        // by zero.
                                        currentOEE = Math.Round((runStatusSeconds*1.0D) / (statusTotalSeconds), 4, MidpointRounding.AwayFromZero);
                                    }
                                    var productCount = lastDeviceStatus.CurrentProductCount;
                                    // -1 on either side means no valid count, and the previous
                                    // CurrentProductCount is kept. Otherwise the count is the
                                    // reading minus the day's first count.
                                    if (lastDeviceStatus.FisrtTimeProductCount>=0 && newDeviceStatusRealTimeData.ProductCount >= 0)
                                    {
                                        var count=newDeviceStatusRealTimeData.ProductCount-lastDeviceStatus.FisrtTimeProductCount;
                                        // The count is only allowed to rise here. A lower value,
                                        // as after a counter reset at the machine, keeps the old
                                        // count and is logged, unlike the same-day branches, which
                                        // restart from zero.
                                        if (count >= productCount)
                                            productCount = count;
                                        else
                                        {
                                            Log.Info($"刷新后的零件记数小于刷新前的，新的零件计数等于刷新后的！{newDeviceStatusRealTimeData.ProductCount}-{lastDeviceStatus.FisrtTimeProductCount}！CurrentProductCount={lastDeviceStatus.CurrentProductCount}");
                                        }
                                    }

                                    // Reuses the existing Id so the save updates yesterday's row
                                    // instead of inserting one. CreateTime is left unset on update
                                    // rows.
                                    DeviceStatus newDeviceStatus = new DeviceStatus()
                                    {
                                        Id= lastDeviceStatus.Id,
                                        DeviceId = lastDeviceStatus.DeviceId,
                                        Ac_Date = lastDeviceStatus.Ac_Date,
                                        RunStatusSeconds = runStatusSeconds,           //int64
                                        StopStatusSeconds = stopStatusSeconds,          //int64
                                        FaultStatusSeconds = faultStatusSeconds,         //int64
                                        OfflineStatusSeconds = offlineStatusSeconds,         //int64
                                        CurrentProductCount = productCount,
                                        FisrtTimeProductCount = lastDeviceStatus.FisrtTimeProductCount,
                                        FirstTimeOnline = lastDeviceStatus.FirstTimeOnline,
                                        CurrentOEE = currentOEE,
                                        Ac_Time = newDeviceStatusRealTimeData.Ac_Time,
                                        UpdateTime = freshStateTime
                                    };
                                    deviceStatusChangeList.Add(newDeviceStatus);
                                }

                                //当天零点到本次采集的时间记在今天的新记录里
                                int todayRunStatusSeconds = 0;
                                // Today's new row gets the time from midnight to the reading, all
                                // in one bucket.
                                int todayStopStatusSeconds = 0;
                                int todayFaultStatusSeconds = 0;
                                int todayOfflineStatusSeconds = 0;
                                // For example, a reading at 00:02:00 gives 120 s. Together with
                                // the 180 s above, the 23:57–00:02 interval is fully divided
                                // between the two days.
                                TimeSpan todayTimeSpan = newDeviceStatusRealTimeData.Ac_Time - freshStateTime.Date;
                                switch (newStatus)
                                {
                                    case var n when n == DeviceStatus_RealTimeStatus.离线.GetValue():
                                        todayOfflineStatusSeconds = (int)todayTimeSpan.TotalSeconds;   //离线秒数
                                        break;
                                    case var n when n == DeviceStatus_RealTimeStatus.运行.GetValue():     //运行状态
                                        todayRunStatusSeconds = (int)todayTimeSpan.TotalSeconds;
                                        break;
                                    case var n when n == DeviceStatus_RealTimeStatus.空闲.GetValue():     //运行状态
                                        todayRunStatusSeconds = (int)todayTimeSpan.TotalSeconds;
                                        break;
                                    case var n when n == DeviceStatus_RealTimeStatus.停机.GetValue():     //停机状态
                                        todayStopStatusSeconds = (int)todayTimeSpan.TotalSeconds;
                                        break;
                                    case var n when n == DeviceStatus_RealTimeStatus.报警.GetValue():     //报警状态
                                        todayFaultStatusSeconds = (int)todayTimeSpan.TotalSeconds;
                                        break;
                                }
                                // With only one non-zero bucket, today's OEE comes out as 1.0 for
                                // run or 空闲 and 0 for 停机, 报警 or 离线.
                                int todayStatusTotalSeconds = todayRunStatusSeconds + todayStopStatusSeconds + todayFaultStatusSeconds;
                                double todayOEE = 0.0D;
                                if (todayStatusTotalSeconds > 0)
                                {
                                    todayOEE = Math.Round((todayRunStatusSeconds * 1.0D) / (todayStatusTotalSeconds), 4, MidpointRounding.AwayFromZero);
                                }

                                // Today's part count starts at 0, and FisrtTimeProductCount is the
                                // reading, so later counts are measured from here.
                                DeviceStatus todayDeviceStatus = new DeviceStatus()
                                {
                                    DeviceId = newDeviceStatusRealTimeData.DeviceId,
                                    Ac_Date = freshStateTime.Date,
                                    RunStatusSeconds = todayRunStatusSeconds,           //int64
                                    StopStatusSeconds = todayStopStatusSeconds,          //int64
                                    FaultStatusSeconds = todayFaultStatusSeconds,         //int64
                                    OfflineStatusSeconds = todayOfflineStatusSeconds,         //int64
                                    CurrentProductCount = 0,
                                    FisrtTimeProductCount = newDeviceStatusRealTimeData.ProductCount,
                                    FirstTimeOnline = newStatus != DeviceStatus_RealTimeStatus.离线.GetValue() ? newDeviceStatusRealTimeData.Ac_Time : null,
                                    CurrentOEE = todayOEE,
                                    Ac_Time = newDeviceStatusRealTimeData.Ac_Time,
                                    CreateTime = freshStateTime,
                                    UpdateTime = freshStateTime
                                };
                                deviceStatusList.Add(todayDeviceStatus);
                            }
                        }
                        else//否则就是在DeviceStatus表修改该记录！
                        {//当列表设置的是5分钟请求一次时，有时候会突然大幅增加(1天4800件，一般小时都是200件),所以长于刷新时间加一分钟和1小时时评估为相同的
                            // Same-day update. Here, too, the larger of the current and old
                            // refresh intervals sets the break threshold.
                            int maxFreshMin=EVVEZO.Common.AcquisitionDataUtil.FreshMin> EVVEZO.Common.AcquisitionDataUtil.FreshMin_old? EVVEZO.Common.AcquisitionDataUtil.FreshMin : EVVEZO.Common.AcquisitionDataUtil.FreshMin_old;
                            // The same break test as the cross-day branch. On a break, no seconds
                            // are added and OEE is unchanged, so the time across the break is not
                            // counted.
                            if ((errorStartTimeByDeviceId.Keys.Contains(newDeviceStatusRealTimeData.DeviceId) && errorStartTimeByDeviceId[newDeviceStatusRealTimeData.DeviceId] > lastDeviceStatus.Ac_Time) || (newDeviceStatusRealTimeData.Ac_Time - lastDeviceStatus.Ac_Time > new TimeSpan(0, maxFreshMin+1, 0)))
                            {
                                //处理零件数
                                var firstTimeProductCount = lastDeviceStatus.FisrtTimeProductCount;
                                // A row that started without a valid count (-1) takes its baseline
                                // from the first valid reading.
                                if (firstTimeProductCount == -1 && newDeviceStatusRealTimeData.ProductCount >= 0)
                                    firstTimeProductCount = newDeviceStatusRealTimeData.ProductCount;

                                // When the baseline is only set now, the previous current count is
                                // kept for this round. Counting relative to the baseline starts at
                                // the next reading.
                                var currentProductCount = lastDeviceStatus.CurrentProductCount;
                                // The test uses the stored baseline rather than the new one, so a
                                // row whose baseline was -1 skips the count update in the round
                                // that sets it.
                                if (lastDeviceStatus.FisrtTimeProductCount >= 0 && newDeviceStatusRealTimeData.ProductCount >= 0)
                                {
                                    var count = newDeviceStatusRealTimeData.ProductCount - lastDeviceStatus.FisrtTimeProductCount;
                                    if (count >= currentProductCount)
                                        currentProductCount = count;
                                    else
                                    {
                                        // A drop is taken as a counter reset: the baseline becomes
                                        // 0, and the raw reading becomes the count. For example,
                                        // with baseline 100 and count 50, a reading of 20 gives
                                        // -80 < 50, so baseline 0 and count 20. A next reading of
                                        // 30 then gives 30.
                                        firstTimeProductCount = 0;
                                        currentProductCount = newDeviceStatusRealTimeData.ProductCount;
                                        Log.Info($"刷新后的零件记数小于刷新前的，重新刷新后的当首次零件数和新的零件数！{newDeviceStatusRealTimeData.ProductCount}-{lastDeviceStatus.FisrtTimeProductCount}！CurrentProductCount={lastDeviceStatus.CurrentProductCount}");
                                    }
                                }
                                // FirstTimeOnline is set once, at the first non-离线 reading of the
                                // day, and never moved after that.
                                var firstTimeOnline = lastDeviceStatus.FirstTimeOnline;
                                if (lastDeviceStatus.FirstTimeOnline == null && newStatus != DeviceStatus_RealTimeStatus.离线.GetValue())
                                    firstTimeOnline = newDeviceStatusRealTimeData.Ac_Time;

                                    // Only part counts, FirstTimeOnline and Ac_Time change. Moving
                                    // Ac_Time forward makes the next round measure its interval
                                    // from this reading.
                                    DeviceStatus newDeviceStatus = new DeviceStatus()
                                    {
                                        Id = lastDeviceStatus.Id,
                                        DeviceId = lastDeviceStatus.DeviceId,
                                        Ac_Date = lastDeviceStatus.Ac_Date,
                                        RunStatusSeconds = lastDeviceStatus.RunStatusSeconds,           //int64
                                        StopStatusSeconds = lastDeviceStatus.StopStatusSeconds,          //int64
                                        FaultStatusSeconds = lastDeviceStatus.FaultStatusSeconds,         //int64
                                        OfflineStatusSeconds = lastDeviceStatus.OfflineStatusSeconds,         //int64
                                        CurrentProductCount = currentProductCount,
                                        FisrtTimeProductCount = firstTimeProductCount,
                                        FirstTimeOnline = firstTimeOnline,
                                        CurrentOEE = lastDeviceStatus.CurrentOEE,
                                        Ac_Time = newDeviceStatusRealTimeData.Ac_Time,
                                        UpdateTime = freshStateTime
                                    };
                                    deviceStatusChangeList.Add(newDeviceStatus);
                            }
                            else
                            {
                                // Continuous reading: the interval since the last Ac_Time goes to
                                // the bucket for the current status.
                                int runStatusSeconds = lastDeviceStatus.RunStatusSeconds;
                                int stopStatusSeconds = lastDeviceStatus.StopStatusSeconds;
                                int faultStatusSeconds = lastDeviceStatus.FaultStatusSeconds;
                                int offlineStatusSeconds = lastDeviceStatus.OfflineStatusSeconds;
                                // Truncated to whole seconds. For example, readings 5 min 0.8 s
                                // apart add 300 s.
                                int freshSpan = (int)(newDeviceStatusRealTimeData.Ac_Time - lastDeviceStatus.Ac_Time).TotalSeconds;
                                // A zero or negative interval, as with a repeated or earlier
                                // timestamp, adds nothing but still updates counts and Ac_Time.
                                if (freshSpan > 0)
                                {
                                    switch (newStatus)
                                    {
                                        case var n when n == DeviceStatus_RealTimeStatus.离线.GetValue():
                                            offlineStatusSeconds += freshSpan;   //离线秒数
                                            break;
                                        case var n when n == DeviceStatus_RealTimeStatus.运行.GetValue():     //运行状态
                                            runStatusSeconds += freshSpan;
                                            break;
                                        case var n when n == DeviceStatus_RealTimeStatus.空闲.GetValue():     //运行状态
                                            runStatusSeconds += freshSpan;
                                            break;
                                        case var n when n == DeviceStatus_RealTimeStatus.停机.GetValue():     //停机状态
                                            stopStatusSeconds += freshSpan;
                                            break;
                                        case var n when n == DeviceStatus_RealTimeStatus.报警.GetValue():     //报警状态
                                            faultStatusSeconds += freshSpan;
                                            break;
                                    }
                                }
                                // OEE is recomputed over the whole day's totals with the same
                                // formula and rounding as above.
                                int statusTotalSeconds = runStatusSeconds + stopStatusSeconds + faultStatusSeconds;
                                double currentOEE = 0.0D;
                                if (statusTotalSeconds >0)
                                {
                                    currentOEE = Math.Round((runStatusSeconds* 1.0D) / (statusTotalSeconds), 4, MidpointRounding.AwayFromZero);
                                }

                                //处理零件数
                                var firstTimeProductCount = lastDeviceStatus.FisrtTimeProductCount;
                                // Part-count handling is the same as in the break branch: the
                                // baseline is taken from the first valid reading, and a drop is
                                // handled as a counter reset.
                                if (firstTimeProductCount == -1 && newDeviceStatusRealTimeData.ProductCount >= 0)
                                    firstTimeProductCount = newDeviceStatusRealTimeData.ProductCount;

                                var currentProductCount = lastDeviceStatus.CurrentProductCount;
                                // The test again uses the stored baseline, so the round that sets
                                // a baseline from -1 keeps the previous current count.
                                if (lastDeviceStatus.FisrtTimeProductCount >= 0 && newDeviceStatusRealTimeData.ProductCount >= 0)
                                {
                                    var count = newDeviceStatusRealTimeData.ProductCount - lastDeviceStatus.FisrtTimeProductCount;
                                    if (count >= currentProductCount)
                                        currentProductCount = count;
                                    else
                                    {
                                        // Resetting the baseline to 0 makes later counts equal the
                                        // raw counter until it drops again.
                                        firstTimeProductCount = 0;
                                        currentProductCount = newDeviceStatusRealTimeData.ProductCount;
                                        Log.Info($"刷新后的零件记数小于刷新前的，重新刷新后的当首次零件数和新的零件数！{newDeviceStatusRealTimeData.ProductCount}-{lastDeviceStatus.FisrtTimeProductCount}！CurrentProductCount={lastDeviceStatus.CurrentProductCount}");
                                    }
                                }
                                var firstTimeOnline = lastDeviceStatus.FirstTimeOnline;
                                if (lastDeviceStatus.FirstTimeOnline == null && newStatus != DeviceStatus_RealTimeStatus.离线.GetValue())
                                    firstTimeOnline = newDeviceStatusRealTimeData.Ac_Time;

                                // Reuses the existing Id, so this row is saved as an update to
                                // today's record.
                                DeviceStatus newDeviceStatus = new DeviceStatus()
                                {
                                    Id = lastDeviceStatus.Id, 
                                    DeviceId = lastDeviceStatus.DeviceId,
                                    Ac_Date = lastDeviceStatus.Ac_Date,
                                    RunStatusSeconds = runStatusSeconds,           //int64
                                    StopStatusSeconds = stopStatusSeconds,          //int64
                                    FaultStatusSeconds = faultStatusSeconds,         //int64
                                    OfflineStatusSeconds = offlineStatusSeconds,         //int64
                                    CurrentProductCount = currentProductCount,
                                    FisrtTimeProductCount = firstTimeProductCount,
                                    FirstTimeOnline = firstTimeOnline,
                                    CurrentOEE = currentOEE,
                                    Ac_Time = newDeviceStatusRealTimeData.Ac_Time,
                                    UpdateTime = freshStateTime
                                };
                                deviceStatusChangeList.Add(newDeviceStatus);
                             }
                        }
                    }
                }
                // New daily rows, updated daily rows and real-time updates are passed together in
                // one call. Any exception here skips FreshEvent and is logged by the outer catch.
                await deviceStatusService.SaveAsync(deviceStatusList, deviceStatusChangeList, deviceStatusRealTimeChangeList);

                Log.Info($"刷新状态采集循环结束.");

                // Raised only after a successful save. The Task it returns is not awaited here.
                FreshEvent?.Invoke();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AcquisitionData");
            }
            finally
            {
                // Covers early returns and exceptions that happen before the normal disconnect
                // above.
                if (!handlersDisposed)
                {
                    AcquisitionDataUtil.DisposeAdapterInstance(handlers);
                }
                // Always runs, including after the reentrancy guard's early return, so each
                // increment is matched by one decrement.
                Interlocked.Decrement(ref TimerExcutingCount);
                Log.Info($"新的采集循环结束.");
            }
        }
        /// <summary>
        /// Calls Disconnect on each handler that implements IDisconnect and ignores the others. The
        /// dictionary itself is left as it is.
        /// </summary>
        private static void DisposeAdapterInstance(Dictionary<string, IDNCHandler> handlers)
        {
            foreach (IDNCHandler item in handlers.Values)
            {

                if (item is IDisconnect disconnect)
                {
                    disconnect.Disconnect();
                }
            }
        }
    }
}
