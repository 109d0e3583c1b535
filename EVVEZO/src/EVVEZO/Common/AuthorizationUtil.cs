/*
 * Checks the device licence against a remote authorization service and mirrors the result into
 * local tables. Authorization picks one of three paths from the stored device record: first
 * activation or re-activation, a record with no server sync time yet, or a normally activated
 * record. Each path fetches a server model through AuthorizationApiUtil, diffs it against local
 * rows and passes only changed columns to ITP_DevInfoService. When the server is unreachable,
 * offline days are added up and compared with the sync interval. A static flag lets only one of
 * the two public methods run at a time.
 */
using BriveVel.Commons;
using NLog;
using Microsoft.Extensions.DependencyInjection;
using BriveVel.Authorization;
using BriveVel.Entities;
using EVVEZO_Interface.Authorization;
using EVVEZO_Interface.NC;
using BriveVel.Device;

namespace EVVEZO.Common;

/// <summary>
/// Holds no per-call state of its own apart from the injected services; the only shared state is
/// the static lock pair declared further down, which is common to every instance.
/// </summary>
public class AuthorizationUtil
{
    private readonly ITP_DevInfoService tP_DevInfoService;
    private readonly IAuthSettingService authSettingService;
    private readonly INCSettingService nCSettingService;
    private readonly EVVEZO_Interface.Device.IDeviceService deviceService;
    private readonly ITP_DevAuthorizationService tP_DevAuthorizationService;
    private readonly IPayRecordService payRecordService;
    private readonly AuthorizationApiUtil authorizationApiUtil;
    /// <summary>
    /// One NLog logger per class, shared by the offline warnings, the activation steps and the
    /// exception handler of Authorization.
    /// </summary>
    private readonly Logger logger = LogManager.GetCurrentClassLogger();
    public AuthorizationUtil(ITP_DevInfoService tP_DevInfoService,
        IAuthSettingService authSettingService,
        INCSettingService settingService,
        EVVEZO_Interface.Device.IDeviceService deviceService,
        ITP_DevAuthorizationService tP_DevAuthorizationService,
        IPayRecordService payRecordService,
        IHttpClientFactory httpClientFactory,
        AuthorizationApiUtil authorizationApiUtil)
    {        
        this.tP_DevInfoService = tP_DevInfoService;
        this.authSettingService = authSettingService;
        this.nCSettingService = settingService;
        this.deviceService = deviceService;
        this.tP_DevAuthorizationService = tP_DevAuthorizationService;
        this.payRecordService = payRecordService;
        this.authorizationApiUtil = authorizationApiUtil;
    }
    /// <summary>
    /// 授权校验，返回值为提示信息列表，如果返回null则认为在授权时发生了不可预料的异常，这种情况应该弹窗拒绝登录
    /// </summary>
    /// <param name="authorizationNumber"></param>
    /// <returns></returns>
    public async Task<List<TipModel>> Authorization(string authorizationNumber = "", bool isManually = false)
    {
        // deviceId starts as the caller's number and is replaced by the stored DeviceId once a
        // local record exists and activation is skipped, so later calls use the stored identity.
        string deviceId = authorizationNumber;
        // An await cannot run inside a lock, so the lock only guards testing and setting lockFlag.
        // A second caller is not queued: it gets an AlreadyExec tip at once and the work is skipped.
        lock (synObj)
        {
            if (lockFlag)
            {
                return new()
                {
                    new TipModel(TipCodeEnum.AlreadyExec,EVVEZO.Language.TipInfo.失败_校验同步锁)
                };
            }
            else
            {
                lockFlag = true;
            }
        }
        try
        {
            // Only the first stored device record is read; every branch below treats it as the
            // device's single licence record.
            TP_DevInfo? devInfo = await tP_DevInfoService.GetFirstOneAsync();
            // With no local record, the panel number cannot stand in for a real authorization
            // number. The exception is caught below and returned as an ExceptionSync tip.
            if(devInfo == null && deviceId == GlobalParams.PANEL_NUMBER)
            {
                throw new Exception(EVVEZO.Language.TipInfo.异常_设备未登录也未曾登录成功);
            }
            // Activation runs when there is no local record yet. It also runs when a non-empty,
            // non-panel number is passed that Common.CheckAuthorizationNumber rejects against the
            // stored DeviceId; an empty number keeps the stored licence.
            if (devInfo == null || (deviceId != GlobalParams.PANEL_NUMBER && !string.IsNullOrEmpty(deviceId) && !Common.CheckAuthorizationNumber(devInfo.DeviceId, deviceId)))//初次激活状态、立即激活或者重新激活触发
            {
                // Reached with a non-null record only on re-activation with a different number;
                // the old licence tables are emptied first so rows of the previous number do not
                // mix with the new ones.
                if (devInfo != null && !Common.CheckAuthorizationNumber(devInfo.DeviceId, deviceId))
                {

                    logger.Info(Language.日志.重复激活发生);
                    tP_DevInfoService.TruncateAllAuthTable();
                    // The shared acquisition device list is reloaded after the truncate so it no
                    // longer reflects the cleared licence.
                    AcquisitionDataUtil.DeviceDataList = await deviceService.GetDeviceDataForAcqList();
                }

                // The local settings row serves two purposes: it supplies the gift points for an
                // offline trial record, and it is the baseline the server's settings are diffed
                // against.
                var authsetting = await authSettingService.GetFirstOneAsync();

                logger.Info(Language.日志.发送授权校验请求1);
                // Zero client-used points are reported here, since a record being activated has no
                // local consumption to carry over.
                var asfm = await authorizationApiUtil.GetSyncAuthorizationFirstModel(deviceId, 0);
                DateTime createTime = DateTime.Now;
                // A null model means the server gave no usable answer. Instead of failing, a local
                // trial record is written from the local gift points and the call returns no tips,
                // so login goes on.
                if (asfm == null)
                {
                    logger.Info(Language.日志.校验失败);
                    // AllPoints and RemainingPoints both equal GiftPoints here, and
                    // LastSynchronizeTime stays null. That null is what routes the next call into
                    // the branch that retries the first sync.
                    devInfo = new TP_DevInfo()
                    {
                        DeviceId = deviceId,
                        GiftPoints = authsetting.GiftPoints,
                        AuthPoints = 0,
                        AllPoints = authsetting.GiftPoints,
                        UsedPoints = 0,
                        RemainingPoints = authsetting.GiftPoints,
                        AuthorizationValidityBeginTime = null,
                        AuthorizationValidityEndTime = null,
                        LastSynchronizeTime = null,
                        LastClientTime = null,
                        OpenedFunctionCounts = 0,
                        CreateTime = createTime,
                        ExtSyncStatus = CommonData.失败,
                        ClientUsedPoints = 0,
                        ExtLastExecClientTime = createTime,
                        ExtOfflineTotalDays = 0
                    };
                    // Written before the early return so the next call finds a record and skips
                    // activation. Without this row every login would retry activation from
                    // scratch.
                    await tP_DevInfoService.AddAsync(devInfo);
                    //新数据第一次登录可以不联机
                    return new List<TipModel>();
                }
                logger.Info(Language.日志.初次激活);
                // Points and validity come from the server. ClientUsedPoints and the offline
                // counters restart at zero, and CreateTime and ExtLastExecClientTime share one
                // local timestamp.
                devInfo = new TP_DevInfo()
                {
                    DeviceId = deviceId,
                    GiftPoints = asfm.devInfo.GiftPoints,
                    AuthPoints = asfm.devInfo.AuthPoints,
                    AllPoints = asfm.devInfo.AllPoints,
                    UsedPoints = asfm.devInfo.UsedPoints,
                    RemainingPoints = asfm.devInfo.RemainingPoints,
                    AuthorizationValidityBeginTime = asfm.devInfo.AuthorizationValidityBeginTime,
                    AuthorizationValidityEndTime = asfm.devInfo.AuthorizationValidityEndTime,
                    LastSynchronizeTime = asfm.devInfo.LastSynchronizeTime,
                    LastClientTime = asfm.devInfo.LastClientTime,
                    OpenedFunctionCounts = asfm.devInfo.OpenedFunctionCounts,
                    CreateTime = createTime,
                    ExtSyncStatus = CommonData.成功,
                    ClientUsedPoints = 0,
                    ExtLastExecClientTime = createTime,
                    ExtOfflineTotalDays = 0
                };
                // Collects only the settings whose server value differs. For example, local
                // GiftPoints 50 against server GiftPoints 80 yields one entry, GiftPoints = 80.
                Dictionary<string, object> keyValuePairs = new();
                if (authsetting.GiftPoints != asfm.authSetting.GiftPoints)
                {
                    keyValuePairs.Add(nameof(AuthSetting.GiftPoints), asfm.authSetting.GiftPoints);
                }
                if (authsetting.ESOPActivationPoints != asfm.authSetting.ESOPActivationPoints)
                {
                    keyValuePairs.Add(nameof(AuthSetting.ESOPActivationPoints), asfm.authSetting.ESOPActivationPoints);
                }
                if (authsetting.SingleDevDataPoints != asfm.authSetting.SingleDevDataPoints)
                {
                    keyValuePairs.Add(nameof(AuthSetting.SingleDevDataPoints), asfm.authSetting.SingleDevDataPoints);
                }
                if (authsetting.SingleDevNCPoints != asfm.authSetting.SingleDevNCPoints)
                {
                    keyValuePairs.Add(nameof(AuthSetting.SingleDevNCPoints), asfm.authSetting.SingleDevNCPoints);
                }
                if (authsetting.SynchronizeIntervalDays != asfm.authSetting.SynchronizeIntervalDays)
                {
                    keyValuePairs.Add(nameof(AuthSetting.SynchronizeIntervalDays), asfm.authSetting.SynchronizeIntervalDays);
                }
                // Id is added only when at least one setting differs, so an empty dictionary
                // reaches InitAllAuth when local and server settings already match.
                if (keyValuePairs.Count > 0)
                {
                    keyValuePairs.Add(nameof(AuthSetting.Id), authsetting.Id);
                }
                // Each server licence row is re-stamped with the local deviceId and the local
                // createTime; the other fields are copied as they are.
                var tP_DevAuthorizations = asfm.tP_DevAuthorizationList.Select(e => new TP_DevAuthorization()
                {
                    DeviceId = deviceId,
                    ProductNo = e.ProductNo,
                    ProductType = e.ProductType,
                    ProductName = e.ProductName,
                    PurchasePoints = e.PurchasePoints,
                    AdjustPoints = e.AdjustPoints,
                    AuthPoints = e.AuthPoints,
                    AuthorizationValidityBeginTime = e.AuthorizationValidityBeginTime,
                    AuthorizationValidityEndTime = e.AuthorizationValidityEndTime,
                    IsEnabled = e.IsEnabled,
                    CreateTime = createTime
                }).ToList();
                // Pay records keep the server's Id and CreateTime and get only DeviceId replaced,
                // unlike the licence rows above, which take the local time.
                var payRecords = asfm.payRecordList.Select(e => new PayRecord()
                {
                    Id = e.Id,
                    DeviceId = deviceId,
                    ProductNo = e.ProductNo,
                    ProductType = e.ProductType,
                    ProductName = e.ProductName,
                    UnitPrice = e.UnitPrice,
                    BuyPoint = e.BuyPoint,
                    GiftPoint = e.GiftPoint,
                    PurchaseAllPoints = e.PurchaseAllPoints,
                    ValidityNumber = e.ValidityNumber,
                    DurationOfEffect = e.DurationOfEffect,
                    DurationType = e.DurationType,
                    GiftDurationCount = e.GiftDurationCount,
                    GiftDurationType = e.GiftDurationType,
                    AuthBeginDate = e.AuthBeginDate,
                    AuthEndDate = e.AuthEndDate,
                    PayablePrice = e.PayablePrice,
                    ActualPayPrice = e.ActualPayPrice,
                    DiscountAmount = e.DiscountAmount,
                    PayTime = e.PayTime,
                    OrderNo = e.OrderNo,
                    PayType = e.PayType,
                    PayNo = e.PayNo,
                    PayStatus = e.PayStatus,
                    CreateTime = e.CreateTime,
                    PayQRCode = e.PayQRCode,
                    PayDeadline = e.PayDeadline,
                    PayCloseTime = e.PayCloseTime
                }).ToList();
                // The device record, the changed settings, the licence rows and the pay records
                // are handed over in one call.
                tP_DevInfoService.InitAllAuth(devInfo, keyValuePairs, tP_DevAuthorizations, payRecords);
                return new();
            }
            // preDevNo keeps the caller's number so it can be compared with the stored DeviceId
            // that deviceId now takes.
            string preDevNo = deviceId;
            deviceId = devInfo.DeviceId;
            // A null sync time marks a record that has never been synced with the server, such as
            // the offline trial row written by the activation branch; this branch retries that
            // first sync.
            if (devInfo.LastSynchronizeTime == null)
            {
                //devInfo.LastSynchronizeTime == null 意味着是重复激活或代码BUG，但设备状态为试用
                //一般认为此时条码是正常状态
                logger.Info(Language.日志.检查授权编号变更);
                // With no number from the caller, the hardware-derived authorization number is
                // used as the candidate. A record stored under the panel number is rejected at
                // this point, because it has no hardware number to fall back on.
                if (string.IsNullOrEmpty(preDevNo))
                {
                    preDevNo = new HardwareInfo().GetAuthorizationNumber;
                    if (deviceId == GlobalParams.PANEL_NUMBER)
                    {
                        return new()
                        {
                            new TipModel(TipCodeEnum.FailedGenerateSerialNumber,EVVEZO.Language.TipInfo.失败_面板机必须重新授权)
                        };
                    }
                }
                // When the candidate differs from the stored id, the record is renamed and saved
                // before the server call, so the sync and every row written below use the new
                // number.
                if (preDevNo != deviceId)
                {
                    deviceId = devInfo.DeviceId = preDevNo;
                    await tP_DevInfoService.UpdateDeviceId(devInfo);
                }
                // Unlike activation, the locally counted ClientUsedPoints are sent so the server
                // can take account of consumption that happened while offline.
                var syncModel = await authorizationApiUtil.GetSyncAuthorizationFirstModel(deviceId, devInfo.ClientUsedPoints);
                DateTime createTime = DateTime.Now;
                if (syncModel == null)
                {
                    // A manual check turns a missing network into an exception. The catch below
                    // returns it as an ExceptionSync tip instead of the lenient offline handling.
                    if (isManually)
                    {
                        throw new Exception(EVVEZO.Language.TipInfo.失败_检测到无网络连接无法正常授权);
                    }
                    logger.Info(Language.日志.校验失败);
                    // Offline time is added up between runs. For example, if the last run was 1.25
                    // days ago, 1.25 is added to ExtOfflineTotalDays and the mark moves to now.
                    var tp = createTime - devInfo.ExtLastExecClientTime;

                    var tpDay = tp.TotalDays;
                    // A negative span, which appears when the system clock has been set back, is
                    // not subtracted. The timestamp is still moved forward below.
                    if (tpDay > 0)
                    {
                        devInfo.ExtOfflineTotalDays += tpDay;
                    }
                    devInfo.ExtLastExecClientTime = createTime;
                    devInfo.ExtSyncStatus = CommonData.失败;
                    // The offline counter, timestamp and status are saved even though the call may
                    // still return a plain success below.
                    tP_DevInfoService.UpdateWhenOffline(devInfo.ExtOfflineTotalDays,
                        devInfo.ExtLastExecClientTime,
                        devInfo.ExtSyncStatus,
                        devInfo.DeviceId);
                    int days = await authSettingService.GetSynchronizeIntervalDaysAsync();

                    // For example, with a 30-day interval and 31.2 offline days the tip is
                    // ExceedRemindDeadline. This trial path only warns and does not downgrade,
                    // unlike the activated path.
                    if (devInfo.ExtOfflineTotalDays > days)
                    {
                        string msg = Language.ModelMsg.脱机授权校验结果1.Replace("{count}", $"{days}");

                        logger.Warn(msg);
                        return new List<TipModel>()
                        {
                            new TipModel(TipCodeEnum.ExceedRemindDeadline,msg)
                        };
                    }
                    else if (devInfo.ExtOfflineTotalDays > 7)
                    {
                        logger.Warn(Language.ModelMsg.脱机授权校验结果2);
                        return new List<TipModel>()
                        {
                            new TipModel(TipCodeEnum.ReachRemindDate,string.Format(Language.ModelMsg.脱机授权校验结果3, days - (int)devInfo.ExtOfflineTotalDays))
                        };
                    }
                    // At seven offline days or fewer, no tip is produced and login continues as
                    // normal.
                    return new();//在允许的时间内，正常登录
                }

                List<TipModel> tipList = new();
                var authSetting = await authSettingService.GetFirstOneAsync();
                // Reconciliation with the server runs only when points were consumed locally. With
                // zero local usage the server's devInfo is used unchanged.
                if (devInfo.ClientUsedPoints != 0)
                {
                    (syncModel.devInfo, tipList) = await this.SyncResidualUsedPoints(deviceId, devInfo, syncModel.devInfo, syncModel.tP_DevAuthorizationList, syncModel.authSetting, tipList, syncModel.devInfo.LastSynchronizeTime.Value);
                }
                // Holds only the device columns whose server value differs from the local record,
                // plus the fixed bookkeeping entries added after the comparisons.
                Dictionary<string, object> keyValuePairs1 = new();
                if (devInfo.GiftPoints != syncModel.devInfo.GiftPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.GiftPoints), syncModel.devInfo.GiftPoints);
                }
                if (devInfo.AuthPoints != syncModel.devInfo.AuthPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.AuthPoints), syncModel.devInfo.AuthPoints);
                }
                if (devInfo.AllPoints != syncModel.devInfo.AllPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.AllPoints), syncModel.devInfo.AllPoints);
                }
                if (devInfo.UsedPoints != syncModel.devInfo.UsedPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.UsedPoints), syncModel.devInfo.UsedPoints);
                }
                if (devInfo.RemainingPoints != syncModel.devInfo.RemainingPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.RemainingPoints), syncModel.devInfo.RemainingPoints);
                }
                if (devInfo.AuthorizationValidityBeginTime != syncModel.devInfo.AuthorizationValidityBeginTime)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.AuthorizationValidityBeginTime), syncModel.devInfo.AuthorizationValidityBeginTime);
                }
                if (devInfo.AuthorizationValidityEndTime != syncModel.devInfo.AuthorizationValidityEndTime)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.AuthorizationValidityEndTime), syncModel.devInfo.AuthorizationValidityEndTime);
                }
                if (devInfo.LastSynchronizeTime != syncModel.devInfo.LastSynchronizeTime)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.LastSynchronizeTime), syncModel.devInfo.LastSynchronizeTime);
                }
                if (devInfo.LastClientTime != syncModel.devInfo.LastClientTime)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.LastClientTime), syncModel.devInfo.LastClientTime);
                }
                if (devInfo.OpenedFunctionCounts != syncModel.devInfo.OpenedFunctionCounts)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.OpenedFunctionCounts), syncModel.devInfo.OpenedFunctionCounts);
                }

                // ClientUsedPoints is aligned to the server's UsedPoints, so the next run starts
                // from the figure the server has accepted.
                if (devInfo.ClientUsedPoints != syncModel.devInfo.UsedPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.ClientUsedPoints), syncModel.devInfo.UsedPoints);
                }
                // A successful sync always marks the status as synced, zeroes the offline days and
                // stamps the run time.
                keyValuePairs1.Add(nameof(TP_DevInfo.ExtSyncStatus), CommonData.成功);
                keyValuePairs1.Add(nameof(TP_DevInfo.ExtLastExecClientTime), createTime);
                keyValuePairs1.Add(nameof(TP_DevInfo.ExtOfflineTotalDays), 0);
                // The indexer is used because LastClientTime may already have been added above,
                // and Add would throw on a duplicate key.
                keyValuePairs1[nameof(TP_DevInfo.LastClientTime)] = createTime;
                // DeviceId travels with the changed columns so the update can address the record;
                // it is added after all comparisons.
                keyValuePairs1.Add(nameof(TP_DevInfo.DeviceId), devInfo.DeviceId);

                // The same settings diff as in activation; Id joins only when a setting changed.
                Dictionary<string, object> keyValuePairs2 = new();
                if (authSetting.GiftPoints != syncModel.authSetting.GiftPoints)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.GiftPoints), syncModel.authSetting.GiftPoints);
                }
                if (authSetting.ESOPActivationPoints != syncModel.authSetting.ESOPActivationPoints)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.ESOPActivationPoints), syncModel.authSetting.ESOPActivationPoints);
                }
                if (authSetting.SingleDevDataPoints != syncModel.authSetting.SingleDevDataPoints)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.SingleDevDataPoints), syncModel.authSetting.SingleDevDataPoints);
                }
                if (authSetting.SingleDevNCPoints != syncModel.authSetting.SingleDevNCPoints)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.SingleDevNCPoints), syncModel.authSetting.SingleDevNCPoints);
                }
                if (authSetting.SynchronizeIntervalDays != syncModel.authSetting.SynchronizeIntervalDays)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.SynchronizeIntervalDays), syncModel.authSetting.SynchronizeIntervalDays);
                }
                if (keyValuePairs2.Count > 0)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.Id), authSetting.Id);
                }

                // In this branch every server licence row and pay record is rebuilt and passed on,
                // with no comparison against the local rows.
                var newTpDevAuthorization = syncModel.tP_DevAuthorizationList.Select(e => new TP_DevAuthorization()
                {
                    DeviceId = deviceId,
                    ProductNo = e.ProductNo,
                    ProductType = e.ProductType,
                    ProductName = e.ProductName,
                    PurchasePoints = e.PurchasePoints,
                    AdjustPoints = e.AdjustPoints,
                    AuthPoints = e.AuthPoints,
                    AuthorizationValidityBeginTime = e.AuthorizationValidityBeginTime,
                    AuthorizationValidityEndTime = e.AuthorizationValidityEndTime,
                    IsEnabled = e.IsEnabled,
                    CreateTime = createTime
                }).ToList();
                var newPayRecord = syncModel.payRecordList.Select(e => new PayRecord()
                {
                    Id = e.Id,
                    DeviceId = deviceId,
                    ProductNo = e.ProductNo,
                    ProductType = e.ProductType,
                    ProductName = e.ProductName,
                    UnitPrice = e.UnitPrice,
                    BuyPoint = e.BuyPoint,
                    GiftPoint = e.GiftPoint,
                    PurchaseAllPoints = e.PurchaseAllPoints,
                    ValidityNumber = e.ValidityNumber,
                    DurationOfEffect = e.DurationOfEffect,
                    DurationType = e.DurationType,
                    GiftDurationCount = e.GiftDurationCount,
                    GiftDurationType = e.GiftDurationType,
                    AuthBeginDate = e.AuthBeginDate,
                    AuthEndDate = e.AuthEndDate,
                    PayablePrice = e.PayablePrice,
                    ActualPayPrice = e.ActualPayPrice,
                    DiscountAmount = e.DiscountAmount,
                    PayTime = e.PayTime,
                    OrderNo = e.OrderNo,
                    PayType = e.PayType,
                    PayNo = e.PayNo,
                    PayStatus = e.PayStatus,
                    CreateTime = e.CreateTime,
                    PayQRCode = e.PayQRCode,
                    PayDeadline = e.PayDeadline,
                    PayCloseTime = e.PayCloseTime
                }).ToList();
                // Device changes, setting changes, licence rows and pay records are passed
                // together, the same grouping InitAllAuth receives at activation.
                tP_DevInfoService.UpdateAndInitAllAuth(keyValuePairs1, keyValuePairs2, newTpDevAuthorization, newPayRecord);
                return new();
            }
            else//有激活过的记录，且激活状态正常【提示】
            {
                // A record that has been synced before: pending payments are settled first, then
                // the licence is synced again.
                logger.Info(Language.日志.跳过授权编号变更);

                // Each unfinished payment is queried in turn. PayStatus 1 records success with its
                // time and number, and 2 records closure; any other status leaves the row
                // untouched.
                int notCompleteCount = await payRecordService.GetNotCompleteCountAsync();
                if (notCompleteCount > 0)
                {
                    logger.Info($"存在{notCompleteCount}条未完成的支付记录");
                    var notCompleteList = await payRecordService.GetNotCompleteListAsync();
                    foreach (var item in notCompleteList)
                    {
                        var (queryModel, queryMsg) = await authorizationApiUtil.QueryWXOrderOrClose(item);
                        if (queryModel == null)
                        {
                            logger.Error("查询支付订单失败：" + queryMsg);
                            // A failed query is logged and skipped, so one bad order does not stop
                            // the remaining ones from being checked.
                            continue;
                        }
                        if (queryModel.PayStatus == 1)
                        {
                            await payRecordService.WXPaySucceed(item.Id, queryModel.PayTime, queryModel.PayNo);
                        }
                        else if (queryModel.PayStatus == 2)
                        {
                            await payRecordService.WXPayClosed(item.Id, queryModel.PayCloseTime);
                        }
                    }
                }

                // This call uses GetSyncAuthorizationModel, not the first-sync variant. Pay
                // records are fetched separately below, and only for manual checks.
                var syncModel = await authorizationApiUtil.GetSyncAuthorizationModel(deviceId, devInfo.ClientUsedPoints);
                DateTime createTime = DateTime.Now;
                if (syncModel == null)
                {
                    if (isManually)
                    {
                        throw new Exception(EVVEZO.Language.TipInfo.失败_检测到无网络连接无法正常授权);
                    }
                    logger.Error(Language.日志.校验失败); //服务器可能宕机或网络异常
                    // The failed status is saved on its own first, and then again together with
                    // the offline counters through UpdateWhenOffline.
                    tP_DevInfoService.SetDeviceExtSyncStatus(CommonData.失败);
                    var tp = createTime - devInfo.ExtLastExecClientTime;
                    var tpDay = tp.TotalDays;
                    if (tpDay > 0)
                    {
                        devInfo.ExtOfflineTotalDays += tpDay;
                    }
                    devInfo.ExtLastExecClientTime = createTime;
                    devInfo.ExtSyncStatus = CommonData.失败;
                    tP_DevInfoService.UpdateWhenOffline(devInfo.ExtOfflineTotalDays,
                        devInfo.ExtLastExecClientTime,
                        devInfo.ExtSyncStatus,
                        devInfo.DeviceId);
                    List<TipModel> tipModelList = new();
                    int days = await authSettingService.GetSynchronizeIntervalDaysAsync();
                    // Past the interval, the outcome depends on whether the device has anything
                    // beyond the free tier.
                    if (devInfo.ExtOfflineTotalDays > days)
                    {
                        // allStop is true only when local usage fits within the gift points, no
                        // validity range is set and no functions are open. For example: 30 used
                        // against 50 gift, no dates and 0 functions gives allStop. A null
                        // GiftPoints counts as 0.
                        bool allStop = false;
                        if (devInfo.ClientUsedPoints <= devInfo.GiftPoints.GetValueOrDefault())
                        {
                            if (!devInfo.AuthorizationValidityBeginTime.HasValue || !devInfo.AuthorizationValidityEndTime.HasValue)
                            {
                                if (devInfo.OpenedFunctionCounts <= 0)
                                {
                                    allStop = true;
                                }
                            }
                        }

                        // The two messages differ only by allStop; both get the interval
                        // substituted for {count}.
                        string msg = allStop ? Language.ModelMsg.脱机授权校验结果1.Replace("{count}", $"{days}") : Language.ModelMsg.脱机授权校验结果4.Replace("{count}", $"{days}");

                        logger.Warn(msg);
                        tipModelList.Add(new TipModel(TipCodeEnum.ExceedRemindDeadline, msg));
                        // Only a device with paid features or validity is downgraded, and the
                        // shared acquisition list is reloaded so the downgrade shows there too.
                        if (!allStop)
                        {
                            tP_DevInfoService.DownToFreeVersion();
                            AcquisitionDataUtil.DeviceDataList = await deviceService.GetDeviceDataForAcqList();
                        }
                    }
                    else if (devInfo.ExtOfflineTotalDays > 7)
                    {
                        // Same countdown as the trial path: days minus truncated offline days,
                        // e.g. 30 − 10 = 20 for 10.6 days.
                        string msg = string.Format(Language.ModelMsg.脱机授权校验结果3, days - (int)devInfo.ExtOfflineTotalDays);
                        logger.Warn(msg);
                        tipModelList.Add(new TipModel(TipCodeEnum.ReachRemindDate,msg));
                    }
                    return tipModelList;
                }

                // Here reconciliation always runs, whatever ClientUsedPoints is, and any
                // AuthPointsExceeded tip it adds is returned at the end.
                List<TipModel> tipList = new();
                var authSetting = await authSettingService.GetFirstOneAsync();

                (syncModel.devInfo, tipList) = await this.SyncResidualUsedPoints(deviceId, devInfo, syncModel.devInfo, syncModel.tP_DevAuthorizationList, syncModel.authSetting, tipList, syncModel.devInfo.LastSynchronizeTime.Value);

                // Holds only the device columns whose server value differs from the local record,
                // plus the bookkeeping entries added after the comparisons.
                Dictionary<string, object> keyValuePairs1 = new();
                if (devInfo.GiftPoints != syncModel.devInfo.GiftPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.GiftPoints), syncModel.devInfo.GiftPoints);
                }
                if (devInfo.AuthPoints != syncModel.devInfo.AuthPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.AuthPoints), syncModel.devInfo.AuthPoints);
                }
                if (devInfo.AllPoints != syncModel.devInfo.AllPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.AllPoints), syncModel.devInfo.AllPoints);
                }
                if (devInfo.UsedPoints != syncModel.devInfo.UsedPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.UsedPoints), syncModel.devInfo.UsedPoints);
                }
                if (devInfo.RemainingPoints != syncModel.devInfo.RemainingPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.RemainingPoints), syncModel.devInfo.RemainingPoints);
                }
                if (devInfo.AuthorizationValidityBeginTime != syncModel.devInfo.AuthorizationValidityBeginTime)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.AuthorizationValidityBeginTime), syncModel.devInfo.AuthorizationValidityBeginTime);
                }
                if (devInfo.AuthorizationValidityEndTime != syncModel.devInfo.AuthorizationValidityEndTime)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.AuthorizationValidityEndTime), syncModel.devInfo.AuthorizationValidityEndTime);
                }
                if (devInfo.LastSynchronizeTime != syncModel.devInfo.LastSynchronizeTime)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.LastSynchronizeTime), syncModel.devInfo.LastSynchronizeTime);
                }
                if (devInfo.LastClientTime != syncModel.devInfo.LastClientTime)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.LastClientTime), syncModel.devInfo.LastClientTime);
                }
                if (devInfo.OpenedFunctionCounts != syncModel.devInfo.OpenedFunctionCounts)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.OpenedFunctionCounts), syncModel.devInfo.OpenedFunctionCounts);
                }

                if (devInfo.ClientUsedPoints != syncModel.devInfo.UsedPoints)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.ClientUsedPoints), syncModel.devInfo.UsedPoints);
                }

                // The status is written only when it is changing from 失败, so an already synced
                // record does not get the entry again.
                if (devInfo.ExtSyncStatus == CommonData.失败)
                {
                    keyValuePairs1.Add(nameof(TP_DevInfo.ExtSyncStatus), CommonData.成功);
                }
                keyValuePairs1.Add(nameof(TP_DevInfo.ExtLastExecClientTime), createTime);
                keyValuePairs1.Add(nameof(TP_DevInfo.ExtOfflineTotalDays), 0);
                // The indexer overwrites any LastClientTime added above with the local run time,
                // avoiding a duplicate-key exception.
                keyValuePairs1[nameof(TP_DevInfo.LastClientTime)] = createTime;
                keyValuePairs1.Add(nameof(TP_DevInfo.DeviceId), devInfo.DeviceId);



                // The same settings diff as in the other branches; Id joins only when a setting
                // changed.
                Dictionary<string, object> keyValuePairs2 = new();
                if (authSetting.GiftPoints != syncModel.authSetting.GiftPoints)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.GiftPoints), syncModel.authSetting.GiftPoints);
                }
                if (authSetting.ESOPActivationPoints != syncModel.authSetting.ESOPActivationPoints)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.ESOPActivationPoints), syncModel.authSetting.ESOPActivationPoints);
                }
                if (authSetting.SingleDevDataPoints != syncModel.authSetting.SingleDevDataPoints)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.SingleDevDataPoints), syncModel.authSetting.SingleDevDataPoints);
                }
                if (authSetting.SingleDevNCPoints != syncModel.authSetting.SingleDevNCPoints)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.SingleDevNCPoints), syncModel.authSetting.SingleDevNCPoints);
                }
                if (authSetting.SynchronizeIntervalDays != syncModel.authSetting.SynchronizeIntervalDays)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.SynchronizeIntervalDays), syncModel.authSetting.SynchronizeIntervalDays);
                }
                if (keyValuePairs2.Count > 0)
                {
                    keyValuePairs2.Add(nameof(AuthSetting.Id), authSetting.Id);
                }

                // Licence rows are rewritten only when they differ from the server's. The first
                // test compares the row counts.
                var theSameOld = await tP_DevAuthorizationService.GetAllDataAsync();
                bool canUpdate = false;
                if (theSameOld.Count != syncModel.tP_DevAuthorizationList.Count)
                {
                    canUpdate = true;
                }
                else
                {
                    foreach (var item in syncModel.tP_DevAuthorizationList)
                    {
                        // Matching is by ProductNo and the current deviceId. A server row without
                        // a match, or with any compared field different, sets canUpdate and ends
                        // the scan.
                        TP_DevAuthorization? file = theSameOld.FirstOrDefault((oldModem) =>
                        {
                            return oldModem.ProductNo == item.ProductNo && oldModem.DeviceId == deviceId;
                        });
                        if (file == null || !(
                            file.ProductType == item.ProductType &&
                            file.ProductName == item.ProductName &&
                            file.PurchasePoints == item.PurchasePoints &&
                            file.AdjustPoints == item.AdjustPoints &&
                            file.AuthPoints == item.AuthPoints &&
                            file.AuthorizationValidityBeginTime == item.AuthorizationValidityBeginTime &&
                            file.AuthorizationValidityEndTime == item.AuthorizationValidityEndTime &&
                            file.IsEnabled == item.IsEnabled
                            ))
                        {
                            canUpdate = true;
                            break;
                        }
                    }
                }
                // When nothing changed, an empty list goes to UpdateAuth together with canUpdate =
                // false.
                List<TP_DevAuthorization> newTpDevAuthorization = new();
                if (canUpdate)
                {
                    newTpDevAuthorization = syncModel.tP_DevAuthorizationList.Select(e => new TP_DevAuthorization()
                    {
                        DeviceId = deviceId,
                        ProductNo = e.ProductNo,
                        ProductType = e.ProductType,
                        ProductName = e.ProductName,
                        PurchasePoints = e.PurchasePoints,
                        AdjustPoints = e.AdjustPoints,
                        AuthPoints = e.AuthPoints,
                        AuthorizationValidityBeginTime = e.AuthorizationValidityBeginTime,
                        AuthorizationValidityEndTime = e.AuthorizationValidityEndTime,
                        IsEnabled = e.IsEnabled,
                        CreateTime = createTime
                    }).ToList();
                }

                tP_DevInfoService.UpdateAuth(keyValuePairs1, keyValuePairs2, canUpdate, newTpDevAuthorization);

                // Pay records are pulled only on a manual check. Only records whose Id is not yet
                // stored are added; existing rows are not updated. Server ids 1, 2, 3 against
                // local 1, 2 insert only 3.
                if (isManually)
                {
                    var payRecords = await authorizationApiUtil.GetPayRecordList(deviceId);

                    if (payRecords != null)
                    {
                        var oldIds = await payRecordService.GetAllIdList();
                        var newList = payRecords.Where(e => !oldIds.Contains(e.Id)).ToList();
                        if (newList.Any())
                        {
                            var newModelList = newList.Select(e => new PayRecord()
                            {
                                Id = e.Id,
                                DeviceId = deviceId,
                                ProductNo = e.ProductNo,
                                ProductType = e.ProductType,
                                ProductName = e.ProductName,
                                UnitPrice = e.UnitPrice,
                                BuyPoint = e.BuyPoint,
                                GiftPoint = e.GiftPoint,
                                PurchaseAllPoints = e.PurchaseAllPoints,
                                ValidityNumber = e.ValidityNumber,
                                DurationOfEffect = e.DurationOfEffect,
                                DurationType = e.DurationType,
                                GiftDurationCount = e.GiftDurationCount,
                                GiftDurationType = e.GiftDurationType,
                                AuthBeginDate = e.AuthBeginDate,
                                AuthEndDate = e.AuthEndDate,
                                PayablePrice = e.PayablePrice,
                                ActualPayPrice = e.ActualPayPrice,
                                DiscountAmount = e.DiscountAmount,
                                PayTime = e.PayTime,
                                OrderNo = e.OrderNo,
                                PayType = e.PayType,
                                PayNo = e.PayNo,
                                PayStatus = e.PayStatus,
                                CreateTime = e.CreateTime,
                                PayQRCode = e.PayQRCode,
                                PayDeadline = e.PayDeadline,
                                PayCloseTime = e.PayCloseTime
                            }).ToList();
                            await payRecordService.AddModelListAsync(newModelList);
                        }
                    }
                }

                // An empty list means the sync succeeded. A non-empty one holds the
                // AuthPointsExceeded tip from SyncResidualUsedPoints.
                return tipList;
            }
        }
        catch (Exception e)
        {
            // Every failure ends up here as a single ExceptionSync tip that carries the exception
            // message.
            logger.Error(e, Language.日志.授权校验出现错误);
            return new List<TipModel>()
            {
                new TipModel(TipCodeEnum.ExceptionSync, EVVEZO.Language.TipInfo.失败_授权异常 + e.Message)
            };
        }
        finally
        {
            // Runs on every exit from the try block, early returns included, so the flag is freed
            // for the next caller. The AlreadyExec return happens before the try and leaves the
            // flag as it is.
            lockFlag = false;
        }
    }
    /// <summary>
    /// Static, so the flag guards both public methods across every instance. synObj protects only
    /// the test-and-set of lockFlag.
    /// </summary>
    private static object synObj = new();
    private static bool lockFlag = false;
    private async Task<(TP_DevInfoModel, List<TipModel>)> SyncResidualUsedPoints(string devNumber, TP_DevInfo devInfo, TP_DevInfoModel devInfoModel, List<TP_DevAuthorizationModel> tP_DevAuthorizationList, AuthSettingModel authSetting, List<TipModel> tipList, DateTime dateTime)
    {
        // Usage stays 0 when a time-based licence covers dateTime, which means such a licence
        // stops point charging entirely.
        int usedPoints = 0;
        // Point consumption is charged only when no DurationSale product covers dateTime. A product
        // still counts if its end time is within one day before dateTime.
        if (tP_DevAuthorizationList.Count(e => e.ProductType == (int)ProductTypeEnum.DurationSale && e.AuthorizationValidityBeginTime <= dateTime && e.AuthorizationValidityEndTime > dateTime.AddDays(-1)) <= 0)
        {
            var se = await nCSettingService.IsOpenESOPAsync();
            if (se)
            {
                // ESOP is charged only when it is open and there is no enabled FeatureSale licence
                // for the panel number.
                if (tP_DevAuthorizationList.Count(e => e.ProductType == (int)ProductTypeEnum.FeatureSale && e.ProductNo == GlobalParams.PANEL_NUMBER && e.IsEnabled == CommonData.成功) <= 0)
                {
                    usedPoints += authSetting.ESOPActivationPoints;
                }
            }
            // Per-device charges: 2 NC devices at 5 points, plus 3 data devices at 2 points, plus
            // 10 for ESOP, gives 10 + 6 + 10 = 26.
            var (ncCount, dataCount) = await deviceService.GetNCCountAndDataCount(0);
            if (ncCount > 0)
            {
                usedPoints += ncCount * authSetting.SingleDevNCPoints;
            }
            if (dataCount > 0)
            {
                usedPoints += dataCount * authSetting.SingleDevDataPoints;
            }
        }
        // When the server's UsedPoints already equals the figure just computed, no server call is
        // made and the model comes back unchanged.
        if (devInfoModel.UsedPoints == usedPoints)
        {
            return (devInfoModel, tipList);
        }

        var synRtn = await authorizationApiUtil.SyncDevInfoUsedPoints(devNumber, usedPoints);
        // A null reply throws. Authorization catches it as an ExceptionSync tip;
        // SyncDevAndDevAuthAfterPaied has no catch, so it reaches that method's caller.
        if (synRtn == null)
        {
            throw new Exception(Language.日志.残余点数同步失败);
        }
        // A negative remaining balance means usage exceeds the points. Functions are shut off
        // first; only if that succeeds is zero usage reported and the AuthPointsExceeded tip
        // added.
        if (synRtn.RemainingPoints < 0)
        {
            // Functions are shut off first. Zero usage is then reported so the server stops
            // charging, and an AuthPointsExceeded tip is returned.
            if (tP_DevInfoService.ShutDownFunction())
            {
                // The shared acquisition list is reloaded so that the functions just shut off drop
                // out of it.
                AcquisitionDataUtil.DeviceDataList = await deviceService.GetDeviceDataForAcqList();

                usedPoints = 0;
                synRtn = await authorizationApiUtil.SyncDevInfoUsedPoints(devNumber, usedPoints);
                if (synRtn == null)
                {
                    throw new Exception(Language.日志.残余点数同步失败);
                }
                string msg = Language.ModelMsg.授权强制关闭;
                logger.Warn(msg);
                // The tip goes into the caller's own list instance, which is also the list
                // returned in the tuple.
                tipList.Add(new TipModel(TipCodeEnum.AuthPointsExceeded, msg));
            }
            else
            {
                // A failed shutdown throws rather than reporting zero usage. The server figure is
                // then left as it was.
                throw new Exception(Language.日志.残余点数同步关闭失败);
            }
        }
        // The server's model replaces the caller's model, so the points the caller writes locally
        // are the ones the server accepted.
        devInfoModel = synRtn;
        return (devInfoModel, tipList);
    }

    public async Task<(bool, string)> SyncDevAndDevAuthAfterPaied(string authorizationNumber, List<string> productNoList)
    {
        // Shares the flag with Authorization. When another run holds it, this returns success
        // without syncing anything.
        lock (synObj)
        {
            if (lockFlag)
            {
                return (true, EVVEZO.Language.TipInfo.成功_data);
            }
            else
            {
                lockFlag = true;
            }
        }
        try
        {
            var afterPayiedModel = await authorizationApiUtil.SyncDevAndDevAuthAfterPaied(authorizationNumber, productNoList);
            // An empty server reply returns failure right away; the finally block still clears the
            // lock.
            if (afterPayiedModel == null)
            {
                return (false, EVVEZO.Language.TipInfo.失败_后台返回数据异常);
            }
            var dateTime = DateTime.Now;
            //1、DevInfo
            var devInfo = await tP_DevInfoService.GetFirstOneAsync()!;
            // Only the points, validity and function-count fields are carried. These are the
            // fields compared below when the model comes back unchanged from
            // SyncResidualUsedPoints.
            TP_DevInfoModel devInfoModel = new()
            {
                DeviceId = afterPayiedModel.DeviceId,
                GiftPoints = afterPayiedModel.GiftPoints,
                AuthPoints = afterPayiedModel.AuthPoints,
                AllPoints = afterPayiedModel.AllPoints,
                UsedPoints = afterPayiedModel.UsedPoints,
                RemainingPoints = afterPayiedModel.RemainingPoints,
                AuthorizationValidityBeginTime = afterPayiedModel.AuthorizationValidityBeginTime,
                AuthorizationValidityEndTime = afterPayiedModel.AuthorizationValidityEndTime,
                OpenedFunctionCounts = afterPayiedModel.OpenedFunctionCounts,
            };
            //2、AuthSetting
            var authsetting = await authSettingService.GetFirstOneAsync();
            // Only the three per-unit charges read by SyncResidualUsedPoints are filled;
            // GiftPoints and SynchronizeIntervalDays keep their defaults.
            AuthSettingModel setModel = new AuthSettingModel()
            {
                ESOPActivationPoints = authsetting.ESOPActivationPoints,
                SingleDevNCPoints = authsetting.SingleDevNCPoints,
                SingleDevDataPoints = authsetting.SingleDevDataPoints,
            };
            //3、TP_DevAuthorization
            List<TipModel> tipList = new();
            // The reference time for the licence-coverage check is derived by Common.GetNowTime
            // from the last sync, the last run and the offline days, not read from the system
            // clock.
            var nowTime = Common.GetNowTime(devInfo.LastSynchronizeTime, devInfo.ExtLastExecClientTime, devInfo.ExtOfflineTotalDays);

            // Only the fields SyncResidualUsedPoints reads are projected: type, number, validity
            // window and enabled flag.
            List<TP_DevAuthorizationModel> localTP_DevAuthorizationList = afterPayiedModel.tP_DevAuthorizationList.Select(e => new TP_DevAuthorizationModel()
            {
                ProductType = e.ProductType,
                ProductNo = e.ProductNo,
                AuthorizationValidityBeginTime = e.AuthorizationValidityBeginTime,
                AuthorizationValidityEndTime = e.AuthorizationValidityEndTime,
                IsEnabled = e.IsEnabled
            }).ToList();
            //考虑到：试用时间期间绑定了刀具，则以下逻辑可能导致服务器端认为没绑定刀具，但从时间角度估算，概率较小，暂定如下
            var newtp = await tP_DevAuthorizationService.GetModelListNotInProductNoListAsync(productNoList);
            // The server's rows for the paid products are joined by the local rows from
            // GetModelListNotInProductNoListAsync, so usage is computed over both sets.
            localTP_DevAuthorizationList.AddRange(newtp);
            // synRtn.Item1 is the server-accepted model; tipList may have received an
            // AuthPointsExceeded tip.
            var synRtn = await this.SyncResidualUsedPoints(authorizationNumber, devInfo, devInfoModel, localTP_DevAuthorizationList, setModel, tipList, nowTime);

            Dictionary<string, object> keyValuePairs1 = new();
            //1、Devinfo
            if (devInfo.GiftPoints != synRtn.Item1.GiftPoints)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.GiftPoints), synRtn.Item1.GiftPoints);
            }
            if (devInfo.AuthPoints != synRtn.Item1.AuthPoints)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.AuthPoints), synRtn.Item1.AuthPoints);
            }
            if (devInfo.AllPoints != synRtn.Item1.AllPoints)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.AllPoints), synRtn.Item1.AllPoints);
            }
            if (devInfo.UsedPoints != synRtn.Item1.UsedPoints)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.UsedPoints), synRtn.Item1.UsedPoints);
            }
            if (devInfo.RemainingPoints != synRtn.Item1.RemainingPoints)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.RemainingPoints), synRtn.Item1.RemainingPoints);
            }
            if (devInfo.AuthorizationValidityBeginTime != synRtn.Item1.AuthorizationValidityBeginTime)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.AuthorizationValidityBeginTime), synRtn.Item1.AuthorizationValidityBeginTime);
            }
            if (devInfo.AuthorizationValidityEndTime != synRtn.Item1.AuthorizationValidityEndTime)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.AuthorizationValidityEndTime), synRtn.Item1.AuthorizationValidityEndTime);
            }
            if (devInfo.OpenedFunctionCounts != synRtn.Item1.OpenedFunctionCounts)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.OpenedFunctionCounts), synRtn.Item1.OpenedFunctionCounts);
            }
            if (devInfo.ClientUsedPoints != synRtn.Item1.UsedPoints)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.ClientUsedPoints), synRtn.Item1.UsedPoints);
            }

            // Run time and DeviceId are added only when some device column changed, so an
            // unchanged record gives an empty dictionary.
            if (keyValuePairs1.Count > 0)
            {
                keyValuePairs1.Add(nameof(TP_DevInfo.ExtLastExecClientTime), dateTime);
                keyValuePairs1.Add(nameof(TP_DevInfo.DeviceId), devInfo.DeviceId);
            }
            //TP_DevAuthorization
            var tPDevAuthorization = await tP_DevAuthorizationService.GetDataByProductNoListAsync(productNoList);
            List<TP_DevAuthorization> addTpDevAuthorization = new();
            List<TP_DevAuthorization> updateTpDevAuthorization = new();

            // Each paid product is classified. Server-only rows are added. Local-only rows go to
            // the update list. Rows on both sides that differ produce a new row plus an update
            // entry. Rows that match, or products on neither side, are skipped.
            foreach (var productNo in productNoList)
            {
                var localmodel = tPDevAuthorization.Where(e => e.ProductNo == productNo).FirstOrDefault();
                var synmodel = afterPayiedModel.tP_DevAuthorizationList.Where(e => e.ProductNo == productNo).FirstOrDefault();
                if (localmodel != null || synmodel != null)
                {
                    if (localmodel == null && synmodel != null)
                    {
                        addTpDevAuthorization.Add(new TP_DevAuthorization()
                        {
                            DeviceId = authorizationNumber,
                            ProductNo = synmodel.ProductNo,
                            ProductType = synmodel.ProductType,
                            ProductName = synmodel.ProductName,
                            PurchasePoints = synmodel.PurchasePoints,
                            AdjustPoints = synmodel.AdjustPoints,
                            AuthPoints = synmodel.AuthPoints,
                            AuthorizationValidityBeginTime = synmodel.AuthorizationValidityBeginTime,
                            AuthorizationValidityEndTime = synmodel.AuthorizationValidityEndTime,
                            IsEnabled = synmodel.IsEnabled,
                            CreateTime = dateTime
                        });
                    }
                    else if (localmodel != null && synmodel == null)
                    {
                        updateTpDevAuthorization.Add(localmodel);
                    }
                    else if (localmodel != null && synmodel != null)
                    {
                        // ProductType is not among the compared fields, so a type-only difference
                        // leaves the row untouched.
                        if (localmodel.ProductName != synmodel.ProductName
                            || localmodel.PurchasePoints != synmodel.PurchasePoints
                            || localmodel.AdjustPoints != synmodel.AdjustPoints
                            || localmodel.AuthPoints != synmodel.AuthPoints
                            || localmodel.AuthorizationValidityBeginTime != synmodel.AuthorizationValidityBeginTime
                            || localmodel.AuthorizationValidityEndTime != synmodel.AuthorizationValidityEndTime
                            || localmodel.IsEnabled != synmodel.IsEnabled)
                        {
                            addTpDevAuthorization.Add(new TP_DevAuthorization()
                            {
                                DeviceId = authorizationNumber,
                                ProductNo = synmodel.ProductNo,
                                ProductType = synmodel.ProductType,
                                ProductName = synmodel.ProductName,
                                PurchasePoints = synmodel.PurchasePoints,
                                AdjustPoints = synmodel.AdjustPoints,
                                AuthPoints = synmodel.AuthPoints,
                                AuthorizationValidityBeginTime = synmodel.AuthorizationValidityBeginTime,
                                AuthorizationValidityEndTime = synmodel.AuthorizationValidityEndTime,
                                IsEnabled = synmodel.IsEnabled,
                                CreateTime = dateTime
                            });
                            updateTpDevAuthorization.Add(localmodel);
                        }
                    }
                }

            }

            // The database write decides the result. On success, an AuthPointsExceeded tip's text
            // takes the place of the generic success text.
            if (tP_DevInfoService.UpdateAuthAfterPaied(keyValuePairs1,addTpDevAuthorization, updateTpDevAuthorization))
            {
                if (tipList.Count(e => e.TipCode == TipCodeEnum.AuthPointsExceeded) > 0)
                {
                    return (true, tipList.First(e => e.TipCode == TipCodeEnum.AuthPointsExceeded).TipInfo);
                }
                return (true, EVVEZO.Language.TipInfo.成功_data);
            }
            else
            {
                return (false, EVVEZO.Language.TipInfo.失败_未成功写入新数据到本地数据库);
            }
        }
        finally
        {
            lockFlag = false;
        }
    }
}
