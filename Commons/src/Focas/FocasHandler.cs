/*
 * Reads status, directory listings and program text from CNC controllers through the Focas1
 * library, and also writes program text to them and deletes it. The methods that read from or
 * write to a controller get a handle from FocasConnect and release it with cnc_freelibhndl in a
 * finally block, so no connection is kept between calls. Directory listings first read the entry
 * count, then CalculateBatchParameters splits it into ranges that ReadBatch reads in parallel,
 * each over its own connection, and the results are merged in order. Writes to a controller wait
 * on the static _LockObject. Either the controller type or whether a folder path is present
 * chooses between the path-based calls ending in 4 and the program-number calls ending in 3.
 */
using Autofac;
using Autofac.Core;
using Commons.Utils;
using Dm.util;
using NLog;
using NLog.LayoutRenderers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using BriveVel;
using BriveVel.Commons;
using BriveVel.DNC;
using BriveVel.Entities;

namespace Commons.Focas
{
    /// <summary>
    /// Instance state is limited to the logger. The lock is static, so uploads made through
    /// different instances still wait on one another. Every other value lives in locals for the
    /// length of one call.
    /// </summary>
    public class FocasHandler : IDNCHandler
    {
        /// <summary>
        /// Each catch block in the class writes the exception here first. After that, the exception
        /// is rethrown, turned into a message or result entry, or replaced by a null result.
        /// </summary>
        private readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The lock is static, so all instances share it. UpLoadFileNewAsync,
        /// UpLoadFileMoreNewAsync, UpLoadFile3, UpLoadFile4 and DisConn all take it. As a result,
        /// only one transfer to a controller runs at a time in this process, and DisConn waits
        /// until any running transfer has released the lock.
        /// </summary>
        private static readonly object _LockObject = new object();

        /// <summary>
        /// Focas连接
        /// </summary>
        /// <param name="ip">ip地址</param>
        /// <param name="port">端口</param>
        /// <param name="h">句柄</param>
        /// <returns></returns>
        public short FocasConnect(string ip, string port, ref ushort h)
        {
            // The try covers the conversions as well as the library call. If the port is not a
            // number or is outside the ushort range, Convert.ToUInt16 throws, and that error is
            // logged and rethrown the same way as a library error code.
            try
            {
                // The timeout is whatever g.ce.aih() returns, converted with Convert.ToInt32. A
                // value that cannot be converted throws before any connection is attempted.
                var timeout = g.ce.aih();//拿授权链接时间
                short focasInitRet = 0;
                // cnc_allclibhndl3 writes the library handle into the caller's variable through
                // the ref parameter. From this point the caller owns the handle and must release
                // it with cnc_freelibhndl. The callers in this class do that in a finally block
                // guarded by h != 0, or unconditionally in some cases.
                focasInitRet = Focas1.cnc_allclibhndl3(ip, Convert.ToUInt16(port), Convert.ToInt32(timeout), out h);
                // Only EW_OK counts as connected, so on success the method always returns EW_OK.
                // Callers that store that value in ret overwrite it with their next library call.
                if (focasInitRet == (short)Focas1.focas_ret.EW_OK)
                {
                    return focasInitRet;
                }
                else
                {
                    // Any other code is turned into readable text by FocasErrorMessages, and the
                    // numeric code is appended after g.ce.aij(). The log and the caller therefore
                    // see both the text and the raw number.
                    string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)focasInitRet);
                    throw new Exception($"{g.ce.aii()}{error}{g.ce.aij()}{focasInitRet}");
                }
            }
            catch (Exception ex)
            {
                // The catch logs the error, then throws a new Exception that carries only the
                // message. The original exception type and stack trace are not passed on, so
                // callers can tell failures apart only by their text.
                logger.Error(ex, g.ce.aik(), ex.Message);
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 读取设备信息
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public async Task<DeviceStatus_RealTime> GetAcquisitionDataAsync(int deviceId, string ip, string port, string controllerType = "")
        {
            // The method contains no await, so the whole read runs synchronously on the caller's
            // thread and the returned Task is already complete. handle starts at 0, which the
            // finally block treats as nothing to release. ret is reused for every library call.
            short ret = 0;
            ushort handle = 0;
            try
            {
                try
                {
                    // A failed connection is not treated as an error here. The nested catch turns
                    // it into an Offline record with ProductCount -1 and the current time. No
                    // second log entry is written, because FocasConnect has already logged the
                    // failure.
                    ret = FocasConnect(ip, port, ref handle);
                }
                catch (Exception)
                {
                    return new DeviceStatus_RealTime
                    {
                        DeviceId = deviceId,
                        Status = (short)DeviceStatusEnum.Offline,
                        Ac_Time = DateTime.Now,
                        ProductCount = -1
                    };
                }


                //读状态和报警
                DeviceStatusEnum? status = null;
                // cnc_statinfo fills statinfo, and its run and alarm fields decide the status. The
                // status is set in two steps: run chooses between running and paused, then a
                // non-zero alarm changes that choice to the matching fault value.
                Focas1.ODBST statinfo = new Focas1.ODBST();
                ret = Focas1.cnc_statinfo(handle, statinfo);
                if (ret == (int)Focas1.focas_ret.EW_OK)
                {
                    // Worked cases: run 3 with alarm 0 gives Producting, and run 3 with alarm 1
                    // gives ProductingFault. Run 1 with alarm 0 gives Pause, and run 1 with alarm
                    // 2 gives Fault. Any run value other than 3 counts as paused.
                    if (statinfo.run == 3)
                    {
                        status = DeviceStatusEnum.Producting;
                    }
                    else
                    {
                        status = DeviceStatusEnum.Pause;
                    }

                    if (statinfo.alarm != 0)
                    {
                        if (status == DeviceStatusEnum.Producting)
                        {
                            status = DeviceStatusEnum.ProductingFault;
                        }
                        else
                        {
                            status = DeviceStatusEnum.Fault;
                        }
                    }
                }
                else
                {
                    // If the status read fails, the exception goes to the outer catch, so the
                    // whole call returns null instead of a partial record. Only a connection
                    // failure produces the Offline record.
                    string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                    throw new Exception($"{g.ce.ani()}{error}{g.ce.aij()}{ret}");
                }
                // -1 stays in productCount only until the read below succeeds. A failed read of
                // parameter 6712 throws, so any record this method returns carries the value
                // ReadParameter read.
                int productCount = -1;
                //读零件数量
                ret = this.ReadParameter(handle, 6712, out int pNo);

                if (ret == (int)Focas1.focas_ret.EW_OK)
                    productCount = pNo;
                else
                {
                    string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                    throw new Exception($"{g.ce.anj()}{error}{g.ce.aij()}{ret}");
                }

                //读加工程序
                string exePath = string.Empty;
                // The program name is optional. If this read fails, exePath stays string.Empty and
                // the record is still returned with the status and count already read.
                ret = this.ReadExecutingProgramName(handle, out string _exePath);
                if (ret == (int)Focas1.focas_ret.EW_OK)
                    exePath = _exePath;



                // status cannot be null at this point, because every path that reaches this line
                // went through the EW_OK branch that assigns it. The cast of the nullable value to
                // short therefore does not throw.
                return new DeviceStatus_RealTime
                {
                    DeviceId = deviceId,
                    Status = (short)status,
                    ProductCount = productCount,
                    CurrentNCFile = exePath,
                    Ac_Time = DateTime.Now,
                };

            }
            catch (Exception ex)
            {
                // Any failure after the connection is logged with the ip and port and reported as
                // null. Callers have to treat null as a read that failed while the controller was
                // reachable, which is different from the Offline record.
                logger.Error(ex, $"{g.ce.ank()}{ip}{g.ce.anl()}{port}{g.ce.alf()}{ex.Message}");
                return null;
            }
            finally
            {
                // This runs on every exit, including the early Offline return and the null return.
                // The handle is released once and then set back to 0.
                if (handle != 0)
                {
                    Focas1.cnc_freelibhndl(handle);
                    handle = 0;
                }
            }
        }

        /// <summary>
        /// 读取实时详情状态
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public async Task<DeviceStatus_RealTime> GetRealTimeDetailInfo(string ip, string port, string controllerType = "")
        {
            // result starts as an empty record and is replaced by the fully populated one before
            // the final return. Failure paths return earlier, with either the Offline record or
            // null.
            var result = new DeviceStatus_RealTime();
            ushort h = 0;
            try
            {
                try
                {
                    try
                    {
                        // The return value is not needed. Success is signalled only by
                        // FocasConnect returning without throwing.
                        this.FocasConnect(ip, port, ref h);
                    }
                    catch (Exception)
                    {
                        // The Offline record carries only Status. This overload receives no device
                        // id, so the caller must attach any identifying data itself.
                        return new DeviceStatus_RealTime
                        {
                            Status = (short)DeviceStatusEnum.Offline
                        };
                    }
                    //读坐标
                    (double x, double y, double z) absPosition = new(0, 0, 0);
                    (double x, double y, double z) rcPosition = new(0, 0, 0);
                    (double x, double y, double z) mcPosition = new(0, 0, 0);


                    // axisCount starts as the number of axes requested, and cnc_rdposition overwrites it
                    // with the number actually returned. Only the first three axes are mapped to
                    // X, Y and Z.
                    short axisCount = 32;//动态设置分配大小
                    Focas1.ODBPOS odbPos = new Focas1.ODBPOS();
                    var xyzret = Focas1.cnc_rdposition(h, -1, ref axisCount, odbPos);
                    if (xyzret == (int)Focas1.focas_ret.EW_OK)
                    {
                        // The loop runs min(axisCount, 3) times. If the controller reports two
                        // axes, only x and y are filled and every z coordinate stays 0.
                        for (int i = 0; i < axisCount; i++)
                        {
                            if (i > 2)//只处理前三项数据
                                break;
                            switch (i)
                            {
                                case 0:
                                    // Each position arrives as an integer plus a count of decimal
                                    // places, and the real value is data / 10^dec. For example,
                                    // data 123456 with dec 3 gives 123.456. The p1, p2 and p3
                                    // entries map to x, y and z in axis order.
                                    absPosition.x = odbPos.p1.abs.data / Math.Pow(10, odbPos.p1.abs.dec);
                                    rcPosition.x = odbPos.p1.rel.data / Math.Pow(10, odbPos.p1.rel.dec);
                                    mcPosition.x = odbPos.p1.mach.data / Math.Pow(10, odbPos.p1.mach.dec);
                                    break;
                                case 1:
                                    absPosition.y = odbPos.p2.abs.data / Math.Pow(10, odbPos.p2.abs.dec);
                                    rcPosition.y = odbPos.p2.rel.data / Math.Pow(10, odbPos.p2.rel.dec);
                                    mcPosition.y = odbPos.p2.mach.data / Math.Pow(10, odbPos.p2.mach.dec);
                                    break;
                                case 2:
                                    absPosition.z = odbPos.p3.abs.data / Math.Pow(10, odbPos.p3.abs.dec);
                                    rcPosition.z = odbPos.p3.rel.data / Math.Pow(10, odbPos.p3.rel.dec);
                                    mcPosition.z = odbPos.p3.mach.data / Math.Pow(10, odbPos.p3.mach.dec);
                                    break;
                            }
                        }
                    }

                    //宏变量，时间
                    TimeSpan powerOnTimeSpan = new TimeSpan();//上电时间
                    TimeSpan operationTimeSpan = new TimeSpan();//运行时间
                    TimeSpan cutTimeSpan = new TimeSpan();//切削时间
                    TimeSpan circleTimeSpan = new TimeSpan();//循环时间

                    //上电时间
                    if (ReadParameter(h, 6750, out int powerOnMinutes) == (int)Focas1.focas_ret.EW_OK)
                    {
                        powerOnTimeSpan = new TimeSpan(0, powerOnMinutes, 0);
                    }
                    //运行时间
                    if (ReadParameter(h, 6751, out int operationMilliseconds) == (int)Focas1.focas_ret.EW_OK && ReadParameter(h, 6752, out int operationMinutes) == (int)Focas1.focas_ret.EW_OK)
                    {
                        operationTimeSpan = new TimeSpan(0, 0, operationMinutes, 0, operationMilliseconds);
                    }
                    //切削时间
                    if (ReadParameter(h, 6753, out int cutMilliseconds) == (int)Focas1.focas_ret.EW_OK && ReadParameter(h, 6754, out int cutMinutes) == (int)Focas1.focas_ret.EW_OK)
                    {
                        cutTimeSpan = new TimeSpan(0, 0, cutMinutes, 0, cutMilliseconds);
                    }
                    //循环时间
                    if (ReadParameter(h, 6757, out int circleMilliseconds) == (int)Focas1.focas_ret.EW_OK && ReadParameter(h, 6758, out int circleMinutes) == (int)Focas1.focas_ret.EW_OK)
                    {
                        circleTimeSpan = new TimeSpan(0, 0, circleMinutes, 0, circleMilliseconds);
                    }


                    //读主轴速度
                    double spindleSpeed = 0;
                    // Spindle speed and load stay 0 if the spindle meter read fails. A failed read
                    // does not throw, so the rest of the record is still built.
                    double MainLoad = 0;
                    short spindleCount = 3;
                    Focas1.ODBSPLOAD spInfo = new Focas1.ODBSPLOAD();
                    // spindleCount asks for up to 3 spindle entries. Only the first spindle's speed and
                    // load are used.
                    var spinfoRet = Focas1.cnc_rdspmeter(h, -1, ref spindleCount, spInfo);
                    if (spinfoRet == (int)Focas1.focas_ret.EW_OK)
                    {
                        //读第一主轴实际转速
                        spindleSpeed = spInfo.spload1.spspeed.data / Math.Pow(10, spInfo.spload1.spspeed.dec);
                        //读第一主轴负载
                        MainLoad = spInfo.spload1.spload.data / Math.Pow(10, spInfo.spload1.spload.dec);

                    }
                    //读轴负载
                    double ServoLoad_X = 0;
                    double ServoLoad_Y = 0;
                    double ServoLoad_Z = 0;
                    // The three servo loads default to 0 and are filled only for the axes the
                    // controller returns. No more than three are filled, in the same x, y, z order
                    // as the positions.
                    Focas1.ODBSVLOAD vlload = new Focas1.ODBSVLOAD();
                    // axisCount is reused from the position read, so the servo meter request asks for
                    // the axis count returned there. Axes that are not returned keep the load at
                    // 0.
                    var svloadReturn = Focas1.cnc_rdsvmeter(h, ref axisCount, vlload);
                    if (svloadReturn == (int)Focas1.focas_ret.EW_OK)
                    {
                        for (int i = 0; i < axisCount; i++)
                        {
                            if (i > 2)//只处理前三项数据
                                break;
                            switch (i)
                            {
                                case 0:
                                    // Each servo load is scaled the same way, data / 10^dec. For
                                    // example, svload data 35 with dec 0 gives 35.
                                    ServoLoad_X = vlload.svload1.data / Math.Pow(10, vlload.svload1.dec);
                                    break;
                                case 1:
                                    ServoLoad_Y = vlload.svload2.data / Math.Pow(10, vlload.svload2.dec);
                                    break;
                                case 2:
                                    ServoLoad_Z = vlload.svload3.data / Math.Pow(10, vlload.svload3.dec);
                                    break;
                            }
                        }
                    }

                    //调试进给倍率 M:80-FF，这里取80就是100%
                    double Feed = 0;
                    //快速倍率：K：00-04，这里取0就是100%
                    double RapidFeed = 0;
                    // Three bytes are copied from the first PMC read, matching the address range
                    // 12 to 14 requested below.
                    int p_len = 3;
                    // The buffer is unmanaged memory the size of one IODBPMC0 structure. Each of
                    // the two branches below frees it exactly once with FreeCoTaskMem.
                    IntPtr ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(new Focas1.IODBPMC0()));
                    var pmcrng2 = Focas1.pmc_rdpmcrng(
                    h,
                    0,
                    0,
                    12,
                    14,
                    11,
                    ptr);
                    if (pmcrng2 == (short)Focas1.focas_ret.EW_OK)
                    {
                        // The copy starts 8 bytes into the block. ptr is then moved back by the
                        // same 8 before freeing, because FreeCoTaskMem must receive the same
                        // address that AllocCoTaskMem returned.
                        ptr = ptr + 8;
                        byte[] pmc_buf2 = new byte[p_len];
                        Marshal.Copy(ptr, pmc_buf2, 0, p_len);
                        ptr = ptr - 8;
                        Marshal.FreeCoTaskMem(ptr);

                        // Feed is 255 minus the first byte. For example, a byte of 155 gives 100
                        // and a byte of 255 gives 0. The second copied byte is not used.
                        Feed = 255 - pmc_buf2[0];

                        // The third byte selects the rapid value: 0 gives 100, 1 gives 75, 2 gives
                        // 50 and 3 gives 0. Any other byte leaves RapidFeed at its initial 0.
                        switch (pmc_buf2[2])
                        {
                            case 0:
                                RapidFeed = 100;
                                break;
                            case 1:
                                RapidFeed = 75;
                                break;
                            case 2:
                                RapidFeed = 50;
                                break;
                            case 3:
                                RapidFeed = 0;
                                break;
                        }
                    }
                    else
                    {
                        Marshal.FreeCoTaskMem(ptr);
                    }


                    //主轴倍率 R：G30046

                    double SpeedMagnification = 0;
                    // Only one byte is copied from the second PMC read, which covers the single
                    // address 30.
                    p_len = 1;
                    // The second read gets its own unmanaged buffer with the same size and
                    // ownership rule: it is freed once, on whichever branch runs.
                    IntPtr ptr3 = Marshal.AllocCoTaskMem(Marshal.SizeOf(new Focas1.IODBPMC0()));
                    var pmcrng3 = Focas1.pmc_rdpmcrng(
                    h,
                    0,
                    0,
                    30,
                    30,
                    9,
                    ptr3);
                    if (pmcrng3 == (short)Focas1.focas_ret.EW_OK)
                    {
                        // The offset handling is the same as in the first read. The copy starts 8
                        // bytes in, and the pointer is moved back before FreeCoTaskMem so that the
                        // freed address is the allocated one.
                        ptr3 = ptr3 + 8;
                        byte[] pmc_buf3 = new byte[p_len];
                        Marshal.Copy(ptr3, pmc_buf3, 0, p_len);
                        ptr3 = ptr3 - 8;
                        Marshal.FreeCoTaskMem(ptr3);

                        // The raw byte is stored without scaling. A byte of 120 gives a
                        // SpindleOverride of 120.
                        SpeedMagnification = pmc_buf3[0];

                    }
                    else
                    {
                        Marshal.FreeCoTaskMem(ptr3);
                    }
                    // Each Hour field adds whole days as 24 hours, so 1 day 2 hours becomes 26.
                    // The Minute and Second fields are the remaining components in the range 0 to
                    // 59, and milliseconds are dropped.
                    result = new DeviceStatus_RealTime
                    {
                        AbsoluteCoordinate_X = absPosition.x,
                        AbsoluteCoordinate_Y = absPosition.y,
                        AbsoluteCoordinate_Z = absPosition.z,
                        RelativeCoordinate_X = rcPosition.x,
                        RelativeCoordinate_Y = rcPosition.y,
                        RelativeCoordinate_Z = rcPosition.z,
                        MachineCoordinate_X  = mcPosition.x,
                        MachineCoordinate_Y = mcPosition.y,
                        MachineCoordinate_Z = mcPosition.z,
                        PowerOnDuration_Hour = powerOnTimeSpan.Days * 24 + powerOnTimeSpan.Hours,
                        PowerOnDuration_Minite = (short)powerOnTimeSpan.Minutes,
                        PowerOnDuration_Second = (short)powerOnTimeSpan.Seconds,
                        CuttingDuration_Hour = cutTimeSpan.Days * 24 + cutTimeSpan.Hours,
                        CuttingDuration_Minite = (short)cutTimeSpan.Minutes,
                        CuttingDuration_Second = (short)cutTimeSpan.Seconds,
                        RunDuration_Hour = operationTimeSpan.Days * 24 + operationTimeSpan.Hours,
                        RunDuration_Minite = (short)operationTimeSpan.Minutes,
                        RunDuration_Second = (short)operationTimeSpan.Seconds,
                        CycleDuration_Hour = circleTimeSpan.Days * 24 + circleTimeSpan.Hours,
                        CycleDuration_Minite = (short)circleTimeSpan.Minutes,
                        CycleDuration_Second = (short)circleTimeSpan.Seconds,
                        Load_S1 = MainLoad,
                        Load_X = ServoLoad_X,
                        Load_Y = ServoLoad_Y,
                        Load_Z = ServoLoad_Z,
                        SpindleSpeed = spindleSpeed,
                        SpindleOverride = SpeedMagnification,
                        Feed = Feed,
                        RapidFeed = RapidFeed,
                    };


                } catch (Exception ex)
                {
                    // Any exception after the connection, for example from marshalling or a
                    // numeric conversion, is logged with the ip and port, and the caller receives
                    // null.
                    logger.Error(ex, $"{g.ce.anr()}{ip}{g.ce.anl()}{port}{g.ce.alf()}{ex.Message}");
                    return null;
                }
            }
            finally
            {
                // This runs after every return in the outer try, including the Offline and null
                // returns, so the handle is released once.
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }
            }

            return result;
        }


        /// <summary>
        /// Reads one parameter as a 4-byte value (length 8 with the header). value is 0 whenever
        /// the read fails, so callers must check the return code and not the value.
        /// </summary>
        private short ReadParameter(ushort handle, short number, out int value)
        {
            short ret = 0;
            Focas1.IODBPSD_1 param = new Focas1.IODBPSD_1();
            // The parameter is read with axis argument 0 into an IODBPSD_1, and the int value is
            // taken from ldata. For example, a successful read whose ldata is 90 sets value to 90.
            ret = Focas1.cnc_rdparam(handle, number, 0, 8, param);
            value = ret == (int)Focas1.focas_ret.EW_OK ? param.ldata : 0;
            return ret;
        }
        /// <summary>
        /// Reads the executing program name into a 256-byte buffer and turns it into text one byte
        /// at a time up to the first zero byte. Each byte becomes the char with the same code, so
        /// only single-byte characters come through unchanged. On failure exePath is set to
        /// g.ce.acd(), and the returned code tells the caller to ignore it.
        /// </summary>
        private short ReadExecutingProgramName(ushort handle, out string exePath)
        {
            short ret = 0;
            byte[] path = new byte[256];
            ret = Focas1.cnc_exeprgname2(handle, path);
            StringBuilder buffer = new StringBuilder();
            // If the buffer holds no zero byte, all 256 bytes are appended.
            for (int i = 0; i < path.Length; i++)
            {
                if (path[i] == 0)
                    break;
                buffer.Append((char)path[i]);
            }


            exePath = ret == (int)Focas1.focas_ret.EW_OK ? buffer.toString() : g.ce.acd();

            return ret;
        }


        /// <summary>
        /// 读磁盘
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public List<string> ReadDrive(string ip, string port)
        {
            // The result list is filled only from a successful drive read. Failing to connect
            // throws, but a failed cnc_rdpdf_drive just leaves the list empty.
            var driveList = new List<string>();

            ushort h = 0;
            try
            {
                // A connection failure throws here. Unlike the status methods, ReadDrive logs the
                // failure and passes it on to its caller.
                this.FocasConnect(ip, port, ref h); ;

                Focas1.ODBPDFDRV odb = new Focas1.ODBPDFDRV();
                int ret = Focas1.cnc_rdpdf_drive(h, odb);
                // Drives are collected only when the read returns EW_OK and max_num is above zero.
                // All sixteen drive fields are then checked, whatever the value of max_num.
                if (ret == (int)Focas1.focas_ret.EW_OK && odb.max_num > 0)
                {
                    // A field is kept when removing every g.ce.aby() from it leaves something
                    // other than g.ce.acd(). What gets added is the original, unmodified field
                    // text, and the drives keep their field order 1 to 16.
                    if (odb.drive1.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive1);
                    }
                    if (odb.drive2.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive2);
                    }
                    if (odb.drive3.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive3);
                    }
                    if (odb.drive4.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive4);
                    }
                    if (odb.drive5.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive5);
                    }
                    if (odb.drive6.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive6);
                    }
                    if (odb.drive7.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive7);
                    }
                    if (odb.drive8.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive8);
                    }
                    if (odb.drive9.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive9);
                    }
                    if (odb.drive10.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive10);
                    }
                    if (odb.drive11.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive11);
                    }
                    if (odb.drive12.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive12);
                    }
                    if (odb.drive13.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive13);
                    }
                    if (odb.drive14.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive14);
                    }
                    if (odb.drive15.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive15);
                    }
                    if (odb.drive16.Replace(g.ce.aby(), g.ce.acd()) != g.ce.acd())
                    {
                        driveList.Add(odb.drive16);
                    }
                }

            }
            catch (Exception ex)
            {
                // The log entry includes the ip and port. The exception is then rethrown as a new
                // Exception that carries only the message.
                logger.Error(ex, $"{g.ce.ail()}{ip}{g.ce.aim()}{port}{g.ce.ain()}{ex.Message}");
                throw new Exception(ex.Message);
            }
            finally
            {
                // The handle is released only if FocasConnect set it. It is then set to 0.
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }
            }


            return driveList;
        }


        /// <summary>
        /// 读取文件列表
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public async Task<List<FileNodeData>> GetFileListAsync(string ip, string port, FileNodeData parent, string controllerType = "")
        {
            ushort h = 0;
            var fileNodeList = new List<FileNodeData>();
            try
            {
                // A connection failure throws into the outer catch, which logs it and rethrows it
                // to the caller.
                this.FocasConnect(ip, port, ref h);

                Focas1.ODBPDFNFIL pdfInfo = new Focas1.ODBPDFNFIL();
                // cnc_rdpdf_subdirn fills in the file and directory counts of parent.FilePath.
                // Their sum is the number of entries that the batches read below.
                var pdfInfoRet = Focas1.cnc_rdpdf_subdirn(h, parent.FilePath, pdfInfo);
                if (pdfInfoRet != (short)Focas1.focas_ret.EW_OK)
                {
                    string err = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)pdfInfoRet);
                    throw new Exception($"{g.ce.aio()}{err}{g.ce.aij()}{pdfInfoRet}");
                }
                // The counting handle is released here, before the batches open their own
                // connections, and set to 0 so the finally block does not release it a second
                // time.
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }
                // The sum is cast to short before it is split into batches.
                short total = (short)(pdfInfo.file_num + pdfInfo.dir_num);




                int BatchSize;
                int BatchCount;

                (BatchSize, BatchCount) = FocasHandler.CalculateBatchParameters(total);
                // Each task returns the raw entries of one range. Task.WhenAll later collects them
                // into an array in the order the tasks were added.
                var tasks = new List<Task<List<Focas1.ODBPDFADIR>>>();
                // ReadBatch opens its own connection from the IPAddress, Port and FilePath in this
                // request. Port is parsed once here, so a non-numeric port fails before any batch
                // starts.
                var request = new DNCRequestData { IPAddress = ip, Port = Convert.ToInt32(port), FilePath = parent.FilePath };
                // For example, a total of 80 gives BatchSize 35 and BatchCount 3, so the tasks
                // read [0,35), [35,70) and [70,80). A total of 0 creates no tasks, and the method
                // returns an empty list.
                for (int i = 0; i < BatchCount; i++)
                {


                    // 闭包捕获当前参数
                    int _start = i * BatchSize;
                    // The last range is clipped to total. With 80 entries, the third batch starts
                    // at 70 and ends at 80 instead of 105.
                    int _end = Math.Min(_start + BatchSize, total); // 防止超出范围

                    // _start and _end are new locals in each iteration, so every lambda keeps its
                    // own range. Each Task.Run calls ReadBatch on the thread pool, so several
                    // connections to the same controller are open at once.
                    tasks.Add(Task.Run(() =>
                    {                                               // 每个线程独立创建资源

                        return ReadBatch(request, _start, _end);

                    }));
                }
                //启动所有线程并等待完成
                List<Focas1.ODBPDFADIR>[] result = await Task.WhenAll(tasks);
                // 合并结果
                var handResult = new List<Focas1.ODBPDFADIR>();
                // Because the results are in task order, the merged list keeps the controller's
                // entry order. If any batch throws, the await rethrows that failure and the whole
                // listing fails.
                foreach (var item in result)
                {
                    handResult.AddRange(item);
                }



                //循环读取子级
                foreach (var nodeInfo in handResult)
                {

                    // data_kind 0 is treated as a directory, and any other value as a file.
                    bool isDir = nodeInfo.data_kind == 0;
                    // The child path is parent.FilePath followed directly by the entry name, with
                    // no separator inserted. Directories then get g.ce.ano() appended.
                    string fileNodePath = parent.FilePath + nodeInfo.d_f;
                    string fileNodeSize = string.Empty;
                    string fileNodeComment = string.Empty;
                    string fileNodeLastWriteTime = string.Empty;
                    if (isDir)
                    {
                        fileNodePath += g.ce.ano();
                    }
                    else
                    {
                        // Only files get a size, comment and timestamp. For directories these
                        // three values stay string.Empty.
                        fileNodeSize = FormatSize(nodeInfo.size);
                        fileNodeComment = nodeInfo.comment;
                        // The timestamp is the year followed by month, day, hour, minute and
                        // second. Each of the last five is formatted with g.ce.anm(), and the
                        // parts are joined with '/', '-' and ':'.
                        fileNodeLastWriteTime = $"{nodeInfo.year}/{nodeInfo.mon.ToString(g.ce.anm())}/{nodeInfo.day.ToString(g.ce.anm())}-{nodeInfo.hour.ToString(g.ce.anm())}:{nodeInfo.min.ToString(g.ce.anm())}:{nodeInfo.sec.ToString(g.ce.anm())}";
                    }
                    // Every node keeps a reference to parent, so the caller can go back up the
                    // tree from any returned entry.
                    fileNodeList.Add(new FileNodeData(fileNodePath, nodeInfo.d_f, parent, isDir, fileNodeSize, fileNodeComment, fileNodeLastWriteTime));
                }

                return fileNodeList;
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown as a new Exception with only the message. This
                // includes a failure that comes back through the await from one of the batches.
                logger.Error(ex, g.ce.aik(), ex.Message);
                throw new Exception(ex.Message);

            }
            finally
            {
                // A handle is still open here only when the failure happened before the early
                // release above.
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }
            }
        }



        /// <summary>
        /// 读取文件列表
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public async Task<List<string>> GetFileNameListAsync(string ip, string port, string currentPath, string controllerType = "")
        {
            ushort h = 0;
            var fileNameList = new List<string>();
            try
            {
                this.FocasConnect(ip, port, ref h);

                Focas1.ODBPDFNFIL pdfInfo = new Focas1.ODBPDFNFIL();
                // The counts for currentPath come from the same call the batch methods use. A
                // failure here throws before any entries are read.
                var pdfInfoRet = Focas1.cnc_rdpdf_subdirn(h, currentPath, pdfInfo);
                if (pdfInfoRet != (int)Focas1.focas_ret.EW_OK)
                {
                    string err = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)pdfInfoRet);
                    throw new Exception($"{g.ce.aio()}{err}{g.ce.aij()}{pdfInfoRet}");
                }
                // entryCount covers files and directories, because the read below requests both
                // kinds and filters them afterwards.
                int entryCount = pdfInfo.file_num + pdfInfo.dir_num;

                // The loop has no increment expression. i moves forward only by the count the
                // controller reports back in readNumber.
                for (int i = 0; i < entryCount;)
                {
                    //每次读取五个
                    short readNumber = (i + 5) >= entryCount ? (short)(entryCount - i) : (short)5;
                    Focas1.IDBPDFADIR pdfADir = new Focas1.IDBPDFADIR();

                    pdfADir.path = currentPath;
                    // req_num is the index of the first entry to return. Reads therefore continue
                    // from where the previous read ended.
                    pdfADir.req_num = (short)i;
                    pdfADir.size_kind = 2;//只读字符大小 = 2
                    pdfADir.type = 0;//0（文件、目录一列表） <> 1（只罗列目录）
                    Focas1.ODBPDFADIR2 pdfADir2 = new Focas1.ODBPDFADIR2();
                    // cnc_rdpdf_alldir receives readNumber by ref and can lower it to the number
                    // of entries it actually returned. Only data1 up to that count are looked at.
                    var nodeRet = Focas1.cnc_rdpdf_alldir(h, ref readNumber, pdfADir, pdfADir2);
                    if (nodeRet == (int)Focas1.focas_ret.EW_OK)
                    {
                        i += readNumber;//递增一次读的数量
                        // Only entries whose data_kind is 1 are added. Directories and any other
                        // kinds are skipped, and the names keep the controller's order.
                        for (int j = 1; j <= readNumber; j++)
                        {
                            switch (j)
                            {
                                case 1:
                                    if (pdfADir2.data1.data_kind == 1)
                                    {
                                        fileNameList.Add(pdfADir2.data1.d_f);
                                    }
                                    break;
                                case 2:
                                    if (pdfADir2.data2.data_kind == 1)
                                    {
                                        fileNameList.Add(pdfADir2.data2.d_f);
                                    }
                                    break;
                                case 3:
                                    if (pdfADir2.data3.data_kind == 1)
                                    {
                                        fileNameList.Add(pdfADir2.data3.d_f);
                                    }
                                    break;
                                case 4:
                                    if (pdfADir2.data4.data_kind == 1)
                                    {
                                        fileNameList.Add(pdfADir2.data4.d_f);
                                    }
                                    break;
                                case 5:
                                    if (pdfADir2.data5.data_kind == 1)
                                    {
                                        fileNameList.Add(pdfADir2.data5.d_f);
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // A failed read throws, and the names collected so far are discarded along
                        // with it.
                        string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)nodeRet);
                        throw new Exception($"{error}{g.ce.akr()}{nodeRet}");
                    }
                }
                return fileNameList;
            }
            catch (Exception ex)
            {
                // The log entry names the ip, port and currentPath. The error is then rethrown as
                // a new Exception that carries only the message.
                logger.Error(ex, $"{g.ce.anp()}{ip}{g.ce.aln()}{port}{g.ce.anq()}{currentPath}{g.ce.ain()}{ex.Message}");
                throw new Exception(ex.Message);

            }
            finally
            {
                // The handle stays open for the whole loop and is released once here.
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }
            }
        }

        /// <summary>
        /// 读取文件内容
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="cnFullPath"></param>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        public async Task<string> ReadFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            ushort handle = 0;
            short ret;
            StringBuilder fileContent = new StringBuilder();
            try
            {
                // A connection failure throws into the outer catch, which logs it and rethrows it.
                ret = this.FocasConnect(ip, port, ref handle);
                int length;
                // Each upload call fills at most bufferSize characters of buffer.
                int bufferSize = 1024;
                char[] buffer = new char[bufferSize];
                // GetFuncType maps controllerType to a call family. Func4 uses the path-based
                // upstart4, upload4 and upend4 calls, and anything else uses the program-number
                // calls ending in 3.
                var funType = FocasEnum.GetFuncType(controllerType);
                if (funType == FuncType.Func4)
                {
                    // The path-based call takes cnFullPath unchanged.
                    ret = Focas1.cnc_upstart4(handle, 0, cnFullPath);
                }
                else
                {
                    // Only the text after the last '/' is kept. For example, "a/b/1234" becomes
                    // "1234". Every g.ce.abn() is then removed, and the rest must parse as a
                    // short, which is used as both the start and the end program number.
                    string fileName = cnFullPath;
                    int index = fileName.LastIndexOf('/');
                    if (index >= 0)
                    {
                        fileName = ExtensionUtil.substring(fileName, index + 1);
                    }
                    if (short.TryParse(fileName.Replace(g.ce.abn(), g.ce.acd()), out short programNo))
                    {
                        ret = Focas1.cnc_upstart3(handle, 0, programNo, programNo);
                    }
                    else
                    {
                        // A name that does not parse fails before any upload session is started,
                        // so no end call is needed.
                        throw new Exception(g.ce.ans() + fileName + g.ce.ant());
                    }
                }

                // If starting the session fails, it is ended with the matching end call before the
                // method throws.
                if (ret != (int)Focas1.focas_ret.EW_OK)
                {
                    if (funType == FuncType.Func4)
                    {
                        Focas1.cnc_upend4(handle);
                    }
                    else
                    {
                        Focas1.cnc_upend3(handle);
                    }
                    string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                    throw new Exception($"{g.ce.aiw()}{error}{g.ce.aij()}{ret}");
                }

                do
                {
                    // length is reset on every round, because each upload call replaces it with
                    // the number of characters it actually delivered.
                    length = bufferSize;
                    // EW_BUFFER means no data was ready yet. The same request is repeated until
                    // some other code comes back.
                    do
                    {
                        if (funType == FuncType.Func4)
                        {
                            ret = Focas1.cnc_upload4(handle, ref length, buffer);
                        }
                        else
                        {
                            ret = Focas1.cnc_upload3(handle, ref length, buffer);
                        }
                    } while (ret == (int)Focas1.focas_ret.EW_BUFFER);

                    // Only the first length characters are appended. The outer loop stops on any
                    // error, or when the chunk just read ends with '%'. Because && short-circuits,
                    // buffer[length - 1] is not read after an error.
                    if (ret == (int)Focas1.focas_ret.EW_OK)
                    {
                        fileContent.Append(buffer, 0, length);
                    }
                } while (ret == (int)Focas1.focas_ret.EW_OK && buffer[length - 1] != '%');

                // A failed read still ends the session below, then is reported instead of the truncated text.
                var readRet = ret;
                // The session is ended whether or not the read loop succeeded.
                if (funType == FuncType.Func4)
                {
                    ret = Focas1.cnc_upend4(handle);
                }
                else
                {
                    ret = Focas1.cnc_upend3(handle);
                }
                // A read error is reported before an end error. If both fail, the caller sees the
                // read failure.
                if (readRet != (int)Focas1.focas_ret.EW_OK)
                {
                    throw new Exception($"{g.ce.aiw()}{FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)readRet)}{g.ce.aij()}{readRet}");
                }
                if (ret != (int)Focas1.focas_ret.EW_OK)
                {
                    string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                    throw new Exception($"{g.ce.aix()}{error}{g.ce.aij()}{ret}");
                }
            }
            catch (Exception ex)
            {
                // Every failure, from connecting, parsing, starting, reading or ending, is logged
                // and rethrown as a new Exception with only the message.
                logger.Error(ex, g.ce.aik(), ex.Message);
                throw new Exception(ex.Message);
            }
            finally
            {
                if (handle != 0)
                {
                    Focas1.cnc_freelibhndl(handle);
                    handle = 0;
                }
            }

            // The text is returned only after the session has ended successfully. It includes the
            // chunk that ended with '%'.
            return fileContent.ToString();
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="cnFullPath"></param>
        /// <returns></returns>
        public async Task<string> DeleteFileAsync(string ip, string port, string cnFullPath, string controllerType = "")
        {
            ushort h = 0;
            try
            {
                this.FocasConnect(ip, port, ref h);
                short ret;
                // cnc_pdf_del receives cnFullPath unchanged, and controllerType does not affect
                // the call.
                ret = Focas1.cnc_pdf_del(h, cnFullPath);
                if (ret != (int)Focas1.focas_ret.EW_OK)
                {
                    string err = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                    throw new Exception($"{g.ce.akq()}{err}{g.ce.akr()}{ret}");
                }

                // On success the method returns g.ce.acd(). Every failure, including a connection
                // failure, comes back as the exception message, so callers tell the outcomes apart
                // by the returned text.
                return g.ce.acd();
            }
            catch (Exception ex)
            {
                logger.Error(ex, g.ce.aik(), ex.Message);
                return ex.Message;
            }
            finally
            {
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }
            }
        }
        /// <summary>
        /// 读取文件列表
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public async Task<DNCResponseData> GetFileListAsync(DNCRequestData equipment)
        {
            // DeviceCode is copied into the response, which then collects one DeviceFileInfo per
            // entry of equipment.FilePath.
            var response = new DNCResponseData { DeviceCode = equipment.DeviceCode };
            ushort h = 0;
            try
            {
                // Port is converted back to a string for FocasConnect, which parses it again.
                this.FocasConnect(equipment.IPAddress, equipment.Port.ToString(), ref h);
                Focas1.ODBPDFNFIL pdfInfo = new Focas1.ODBPDFNFIL();
                var pdfInfoRet = Focas1.cnc_rdpdf_subdirn(h, equipment.FilePath, pdfInfo);
                if (pdfInfoRet != (int)Focas1.focas_ret.EW_OK)
                {
                    string err = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)pdfInfoRet);
                    throw new Exception($"{g.ce.aio()}{err}{g.ce.aij()}{pdfInfoRet}");
                }
                // As in the other listing method, the counting handle is released and set to 0
                // before the parallel batches open their own connections.
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }

                // The total is split into ranges of 35 by CalculateBatchParameters, and each range
                // becomes one task below.
                short total = (short)(pdfInfo.file_num + pdfInfo.dir_num);
                int BatchSize;
                int BatchCount;

                (BatchSize, BatchCount) = CalculateBatchParameters(total);
                List<Focas1.ODBPDFADIR> handResult = new List<Focas1.ODBPDFADIR>();
                var tasks = new List<Task<List<Focas1.ODBPDFADIR>>>();
                // The request record is passed to ReadBatch unchanged. Each batch connects to the
                // same IPAddress and Port and reads from FilePath.
                for (int i = 0; i < BatchCount; i++)
                {


                    // 闭包捕获当前参数
                    int _start = i * BatchSize;
                    int _end = Math.Min(_start + BatchSize, total); // 防止超出范围

                    // _start and _end are new locals in each iteration, so each task reads its own
                    // range on a separate connection.
                    tasks.Add(Task.Run(() =>
                    {                                               // 每个线程独立创建资源

                        return ReadBatch(equipment, _start, _end);

                    }));
                }
                //启动所有线程并等待完成
                var result = await Task.WhenAll(tasks);
                // 合并结果
                foreach (var item in result)
                {
                    // The batch results are concatenated in task order, which keeps the
                    // controller's entry order.
                    handResult.AddRange(item);
                }
                //循环读取子级
                foreach (var nodeInfo in handResult)
                {
                    // Unlike the FileNodeData overload, size and timestamp are filled for every
                    // entry, including directories. Type is g.ce.ann() for data_kind 0 and
                    // g.ce.ajh() otherwise, and FullPath is FilePath plus the name with no suffix.
                    response.FileListDetals.Add(new DeviceFileInfo
                    {
                        FileName = nodeInfo.d_f,
                        FileSize = FormatSize(nodeInfo.size),
                        LastUpdateTime = $"{nodeInfo.year}/{nodeInfo.mon.ToString(g.ce.anm())}/{nodeInfo.day.ToString(g.ce.anm())}-{nodeInfo.hour.ToString(g.ce.anm())}:{nodeInfo.min.ToString(g.ce.anm())}:{nodeInfo.sec.ToString(g.ce.anm())}",
                        FullPath = equipment.FilePath + nodeInfo.d_f,
                        Type = nodeInfo.data_kind == 0 ? g.ce.ann() : g.ce.ajh()
                    });
                }

                return response;
            }
            catch (Exception ex)
            {
                // Failures, including a batch failure that comes back through the await, are
                // logged and rethrown with only the message.
                logger.Error(ex, g.ce.aik(), ex.Message);
                throw new Exception(ex.Message);
            }
            finally
            {
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }
            }
        }


        /// <summary>
        /// Reads the entries with indexes in [start, end) of equipment.FilePath over its own
        /// connection, requesting at most five per call, and returns the raw records in controller
        /// order. For example, start 35 and end 70 take seven calls, at 35, 40, ... 65, when each
        /// call returns five entries.
        /// </summary>
        public List<Focas1.ODBPDFADIR> ReadBatch(DNCRequestData equipment, int start, int end)
        {
            var response = new List<Focas1.ODBPDFADIR>();

            short ret = 0;
            ushort h = 0;
            try
            {

                // Each batch connects independently. A connection failure throws, and through
                // Task.WhenAll it makes the whole listing fail.
                ret = this.FocasConnect(equipment.IPAddress, equipment.Port.ToString(), ref h);

                //文件和目录一次最多只能获取5组数据，所以这里按每次5个累加读取
                short remainingFiles = (short)(end - start);
                short nextIndex = (short)start;
                // The loop ends once the reported counts add up to end minus start.
                while (remainingFiles > 0)
                {
                    short filesToProcess = remainingFiles >= 5 ? (short)5 : remainingFiles;
                    Focas1.IDBPDFADIR pdfADir = new Focas1.IDBPDFADIR();

                    pdfADir.path = equipment.FilePath;
                    // nextIndex is the index of the first entry requested by this call. It
                    // advances by the number the controller actually returned.
                    pdfADir.req_num = nextIndex;
                    pdfADir.size_kind = 2;
                    pdfADir.type = 1;
                    Focas1.ODBPDFADIR2 pdfADir2 = new Focas1.ODBPDFADIR2();
                    // filesToProcess is passed by ref and can come back lower than requested. The
                    // counters below use the returned value.
                    ret = Focas1.cnc_rdpdf_alldir(h, ref filesToProcess, pdfADir, pdfADir2);
                    if (ret == (int)Focas1.focas_ret.EW_OK)
                    {
                        remainingFiles -= filesToProcess;
                        nextIndex += filesToProcess;
                        // Only data1 up to the returned count are copied. The switch maps the
                        // position j to the fixed fields of ODBPDFADIR2.
                        for (int j = 1; j <= filesToProcess; j++)
                        {

                            switch (j)
                            {
                                case 1:
                                    response.Add(pdfADir2.data1);
                                    break;
                                case 2:
                                    response.Add(pdfADir2.data2);
                                    break;
                                case 3:
                                    response.Add(pdfADir2.data3);
                                    break;
                                case 4:
                                    response.Add(pdfADir2.data4);
                                    break;
                                case 5:
                                    response.Add(pdfADir2.data5);
                                    break;
                            }


                        }
                    }
                    else
                    {
                        // A failed call throws, and the entries gathered so far in this batch are
                        // discarded.
                        string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                        throw new Exception($"{g.ce.aio()}{error}{g.ce.aij()}{ret}");
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                // The error is logged, and then the inner exception is thrown if there is one,
                // otherwise the exception itself.
                logger.Error(ex, g.ce.aik(), ex.Message);
                ex = ex.InnerException == null ? ex : ex.InnerException;
                throw ex;
            }
            finally
            {
                // The handle opened by this batch is released here, independently of the handles
                // of the other batches.
                if (h != 0)
                {
                    Focas1.cnc_freelibhndl(h);
                    h = 0;
                }
            }
        }

        /// <summary>
        /// 根据文件总数计算批次参数，批次大小固定为35
        /// </summary>
        public static (int BatchSize, int BatchCount) CalculateBatchParameters(int totalFiles)
        {
            const int idealBatchSize = 35;  // 批次大小

            // 计算基础批次参数
            int BatchSize = idealBatchSize;
            // For example, 80 entries give ceil(80 / 35) = 3 batches, 35 entries give 1, 36 give
            // 2, and 0 give 0. BatchSize is always 35, and callers clip the last range to the
            // total.
            int BatchCount = (int)Math.Ceiling(totalFiles / (double)idealBatchSize);

            return (BatchSize, BatchCount);
        }


        /// <summary>
        /// Chooses the program-number path UpLoadFile3 when FilePath is null or empty, and the
        /// path-based UpLoadFile4 otherwise. Task.Run moves the blocking work, including the wait
        /// on _LockObject, off the caller's thread. Both helpers report failures per file in
        /// FileActionDetails. Any exception that does reach this method is replaced by a new
        /// Exception with no message.
        /// </summary>
        public async Task<DNCResponseData> UpLoadFileAsync(DNCRequestData equipment)
        {
            var response = new DNCResponseData();
            try
            {
                if (string.IsNullOrEmpty(equipment.FilePath))
                {
                    response = await Task.Run(() => UpLoadFile3(equipment));
                }
                else
                {
                    response = await Task.Run(() => UpLoadFile4(equipment));
                }
            }
            catch (Exception)
            {
                throw new Exception();
            }

            return response;
        }
        public async Task<(bool state, string msg)> UpLoadFileNewAsync(string ip, string port, string content, string filePath, string fileName, bool overwrite, string overwriteFileName = "", string controllerType = "")
        {
            // success becomes true only after the end call returns EW_OK. On success msg stays
            // string.Empty.
            bool success = false;
            string msg = string.Empty;
            ushort handle = 0;
            try
            {
                // Connecting, deleting and transferring all happen while the static lock is held,
                // so no other upload or DisConn can run at the same time.
                lock (_LockObject)
                {
                    try
                    {
                        FocasConnect(ip, port, ref handle);
                    }
                    catch (Exception ex)
                    {
                        // Returning from inside the lock releases it. The finally block below
                        // still runs and releases any handle that was set.
                        return (false, ex.Message);
                    }
                    // fullFileName is the default delete target and is also what gets deleted
                    // after a failed end call.
                    var fullFileName = filePath + fileName;
                    if (overwrite)
                    {
                        // For example, with filePath "A/", fileName "B" and overwriteFileName "C",
                        // the file deleted is "A/C". Without overwriteFileName it is "A/B".
                        var delFileName = !string.IsNullOrEmpty(overwriteFileName) ? filePath + overwriteFileName : fullFileName;
                        // The delete result is not checked, so a failed delete does not stop the
                        // transfer.
                        int ret = Focas1.cnc_pdf_del(handle, delFileName);
                    }
                    var funType = FocasEnum.GetFuncType(controllerType);
                    if (funType == FuncType.Func4)
                    {
                        //缓存上载缓冲区名，定义通过cnc_pdf_del删除的文件名
                        int ret = Focas1.cnc_dwnstart4(handle, 0, filePath);
                        if (ret != (int)Focas1.focas_ret.EW_OK)
                        {
                            msg = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                            msg = $"{g.ce.aiv()}{msg}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                            throw new Exception(msg);
                        }
                    }
                    else
                    {
                        //第三步：缓存上载缓冲区名，定义通过cnc_pdf_del删除的文件名
                        int ret = Focas1.cnc_dwnstart3(handle, 0);
                        if (ret != (int)Focas1.focas_ret.EW_OK)
                        {
                            msg = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                            msg = $"{g.ce.aiv()}{msg}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                            throw new Exception(msg);
                        }
                    }
                    //第四步：文件上传，一次最大传输1280字节数据
                    int remainingLength = 0;
                    int sentLength = 0;
                    remainingLength = content.Length;
                    // cnc_download3/4 take sentLength by ref and return how many characters were
                    // accepted. On EW_BUFFER nothing is consumed and the same chunk is sent again,
                    // so the loop only moves forward on EW_OK.
                    while (remainingLength > 0)
                    {
                        // Each call offers everything that is left. For example, with 3000
                        // characters, if the controller accepts 1280, then 1720 are left and the
                        // next call offers those 1720.
                        sentLength = remainingLength;
                        if (funType == FuncType.Func4)
                        {
                            int ret = Focas1.cnc_download4(handle, ref sentLength, content);

                            if (ret != (int)Focas1.focas_ret.EW_BUFFER)
                            {
                                if (ret == (int)Focas1.focas_ret.EW_OK)
                                {
                                    // The accepted characters are removed from the front of
                                    // content, so the next call sends the rest. remainingLength tracks the
                                    // characters still left to send.
                                    content = content.Remove(0, sentLength);
                                    remainingLength = remainingLength - sentLength;
                                }
                                // Any code other than EW_OK or EW_BUFFER ends the session with the
                                // matching end call and throws, so msg reaches the caller through
                                // the outer catch.
                                if (ret != (int)Focas1.focas_ret.EW_OK)
                                {
                                    msg = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                    msg = $"{g.ce.air()}{msg}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                                    Focas1.cnc_dwnend4(handle);
                                    throw new Exception(msg);
                                }
                            }
                        }
                        else
                        {
                            int ret = Focas1.cnc_download3(handle, ref sentLength, content);

                            if (ret != (int)Focas1.focas_ret.EW_BUFFER)
                            {
                                if (ret == (int)Focas1.focas_ret.EW_OK)
                                {
                                    content = content.Remove(0, sentLength);
                                    remainingLength = remainingLength - sentLength;
                                }
                                if (ret != (int)Focas1.focas_ret.EW_OK)
                                {
                                    msg = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                    msg = $"{g.ce.air()}{msg}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                                    Focas1.cnc_dwnend3(handle);
                                    throw new Exception(msg);
                                }
                            }
                        }
                    }


                    //  第五步：FOCAS通信结束
                    int endRet;
                    // The end call is where the controller reports whether the transferred program
                    // was accepted. Success is judged only from its code.
                    if (funType == FuncType.Func4)
                    {
                        endRet = Focas1.cnc_dwnend4(handle);
                    }
                    else
                    {
                        endRet = Focas1.cnc_dwnend3(handle);
                    }

                    if (endRet == (int)Focas1.focas_ret.EW_OK)
                    {
                        success = true;
                    }
                    else
                    {
                        // For EW_DATA, cnc_getdtailerr gives a detail number, and
                        // GetUpLoadErrorDetails turns it into the message. Any other code is
                        // described with GetErrorMessage.
                        if (endRet == (int)Focas1.focas_ret.EW_DATA)
                        {
                            Focas1.ODBERR odb = new Focas1.ODBERR();
                            Focas1.cnc_getdtailerr(handle, odb);
                            msg = FocasErrorMessages.GetUpLoadErrorDetails(odb.err_no);
                        }
                        else
                        {
                            msg = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)endRet);
                        }
                        msg = $"{g.ce.ait()}{msg}{g.ce.aij()}{endRet}{g.ce.aiq()}{handle}";
                        int ret;
                        // After a failed end call, fullFileName is deleted. That delete's result
                        // is not checked before the method throws.
                        ret = Focas1.cnc_pdf_del(handle, fullFileName);
                        throw new Exception(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure ends here with success still false, and the exception message
                // becomes the returned msg.
                logger.Error(ex, g.ce.aik(), ex.Message);
                msg = ex.Message;
            }
            finally
            {
                if (handle != 0)
                {
                    Focas1.cnc_freelibhndl(handle);
                    handle = 0;
                }
            }
            // The tuple is returned after the finally block has released the handle.
            return (success, msg);
        }
        /// <summary>
        /// Sends several texts to one controller over a single connection while holding the static
        /// lock. Each dictionary key is a file name, and the value pairs a display name called
        /// extension with the content. A failing file is recorded and the loop moves on, so one bad
        /// file does not stop the rest. The result has one entry per file, or a single entry if the
        /// connection fails.
        /// </summary>
        public async Task<List<(bool state, string fileName, string msg)>> UpLoadFileMoreNewAsync(string ip, string port, string filePath, Dictionary<string, (string extension, string content)> fileNameAndContent, bool overwrite, string controllerType = "")
        {

            #region 上载
            List<(bool success, string name, string msg)> responseDetails = new List<(bool success, string name, string msg)>();
            ushort handle = 0;
            // ret is shared by every call in the loop. Each file overwrites it with its own start,
            // transfer and end codes.
            short ret = 0;
            string fullPath = string.Empty;
            string msg = string.Empty;
            try
            {
                // The whole batch runs under the static lock, so other uploads and DisConn wait
                // until every file has been handled.
                lock (_LockObject)
                {
                    try
                    {
                        this.FocasConnect(ip, port, ref handle);
                    }
                    catch (Exception ex)
                    {
                        // A connection failure yields a single entry named g.ce.acd() with the
                        // error message, and no per-file entries are added.
                        responseDetails.Add((false, g.ce.acd(), ex.Message));
                        return responseDetails;
                    }
                    // Files are handled in the dictionary's enumeration order. The catch at the
                    // end of each iteration keeps one file's failure from affecting the next file.
                    foreach (var item in fileNameAndContent)
                    {
                        try
                        {
                            var Key = item.Key;
                            // fullPath is the folder plus the key. It is deleted if the end call
                            // for this file fails.
                            fullPath = string.Concat(filePath, Key);

                            if (overwrite)
                            {

                                List<string> names = new List<string>();
                                // For example, the key "O1234.nc" gives "1234.nc" after the first
                                // character is removed, then "1234" without the extension, so
                                // programNo is 1234 and two candidate names are tried.
                                if (Key.StartsWith('O') && int.TryParse(Path.GetFileNameWithoutExtension(Key.Substring(1)), out int programNo))
                                {
                                    // The two candidates are g.ce.abn() followed by the plain
                                    // number, and g.ce.abn() followed by the number formatted with
                                    // g.ce.anu() and then g.ce.anv().
                                    names.Add(string.Concat(g.ce.abn(), programNo.ToString()));
                                    names.Add(string.Concat(g.ce.abn(), programNo.ToString(g.ce.anu()), g.ce.anv()));
                                }
                                else
                                {
                                    // A key that does not match that pattern is deleted under its
                                    // own name.
                                    names.Add(Key);
                                }
                                // The candidates are tried in order, and the first successful
                                // delete stops the loop. If none succeeds, the upload still goes
                                // ahead.
                                foreach (var temp in names)
                                {
                                    var delFileName = string.Concat(filePath, temp);
                                    ret = Focas1.cnc_pdf_del(handle, delFileName);
                                    if (ret == (int)Focas1.focas_ret.EW_OK)
                                        break;
                                }
                            }
                            // The call family is chosen again for each file from controllerType,
                            // using the same mapping as the single-file upload.
                            var funType = FocasEnum.GetFuncType(controllerType);
                            if (funType == FuncType.Func4)
                            {
                                ret = Focas1.cnc_dwnstart4(handle, 0, filePath);
                            }
                            else
                            {
                                ret = Focas1.cnc_dwnstart3(handle, 0);
                            }


                            // A start failure throws into the per-file catch, which records this
                            // file as failed and moves on to the next one.
                            if (ret != (int)Focas1.focas_ret.EW_OK)
                            {
                                msg = $"{g.ce.aiv()}{FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret)}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                                throw new Exception(msg);
                            }

                            // remainingLength counts the characters not yet accepted by the controller.
                            int remainingLength = 0;
                            int sentLength = 0;

                            // content is a local copy that is shortened as characters are
                            // accepted. The value stored in the dictionary is not changed.
                            var content = item.Value.content;
                            remainingLength = content.Length;
                            // The loop advances only on EW_OK, by the count returned in
                            // sentLength. On EW_BUFFER the same text is offered again.
                            while (remainingLength > 0)
                            {
                                sentLength = remainingLength;

                                if (funType == FuncType.Func4)
                                {
                                    ret = Focas1.cnc_download4(handle, ref sentLength, content);
                                }
                                else
                                {
                                    ret = Focas1.cnc_download3(handle, ref sentLength, content);
                                }

                                if (ret != (int)Focas1.focas_ret.EW_BUFFER)
                                {
                                    if (ret == (int)Focas1.focas_ret.EW_OK)
                                    {
                                        content = content.Remove(0, sentLength);
                                        remainingLength = remainingLength - sentLength;
                                    }
                                    // A transfer error ends the session before throwing, so the
                                    // next file can start a new one.
                                    if (ret != (int)Focas1.focas_ret.EW_OK)
                                    {
                                        msg = $"{g.ce.air()}{FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret)}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                                        if (funType == FuncType.Func4)
                                        {
                                            ret = Focas1.cnc_dwnend4(handle);
                                        }
                                        else
                                        {
                                            ret = Focas1.cnc_dwnend3(handle);
                                        }
                                        throw new Exception(msg);
                                    }
                                }
                            }

                            // The end call decides whether this file counts as uploaded.
                            if (funType == FuncType.Func4)
                            {
                                ret = Focas1.cnc_dwnend4(handle);
                            }
                            else
                            {
                                ret = Focas1.cnc_dwnend3(handle);
                            }

                            if (ret != (int)Focas1.focas_ret.EW_OK)
                            {
                                // For EW_DATA, the detail number from cnc_getdtailerr is turned
                                // into text. Other codes use GetErrorMessage.
                                if (ret == (int)Focas1.focas_ret.EW_DATA)
                                {
                                    Focas1.ODBERR odb = new Focas1.ODBERR();
                                    Focas1.cnc_getdtailerr(handle, odb);
                                    msg = FocasErrorMessages.GetUpLoadErrorDetails(odb.err_no);
                                }
                                else
                                {
                                    msg = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                }
                                msg = $"{g.ce.ait()}{msg}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                                // After a failed end call, fullPath is deleted. That delete's
                                // result is not checked before the method throws.
                                ret = Focas1.cnc_pdf_del(handle, fullPath);
                                throw new Exception(msg);
                            }
                            // The reported name is the extension value alone when it equals the
                            // key. Otherwise it is extension, then g.ce.ahn(), the key and
                            // g.ce.aho().
                            responseDetails.Add((true, item.Value.extension + (item.Value.extension == item.Key ? g.ce.acd() : g.ce.ahn() + item.Key + g.ce.aho()), g.ce.acd()));
                        }
                        catch (Exception ex)
                        {
                            // A failed file is reported under the same name format as a successful
                            // one and gets its own log entry with the ip and port.
                            responseDetails.Add((false, item.Value.extension + (item.Value.extension == item.Key ? g.ce.acd() : g.ce.ahn() + item.Key + g.ce.aho()), ex.Message));
                            logger.Error(ex, $"{g.ce.ahp()}{ip}{g.ce.akf()}{port}{g.ce.ahq()}{item.Value.extension}{g.ce.alf()}{ex.Message}");
                            continue;
                        }
                    }
                }
                // The list is returned after the lock is released. The finally block then releases
                // the handle.
                return responseDetails;
            }
            finally
            {
                // One handle serves all the files and is released once, after the loop.
                if (handle != 0)
                {
                    Focas1.cnc_freelibhndl(handle);
                    handle = 0;
                }
            }
            #endregion
        }

        /// <summary>
        /// Uploads each local file listed in equipment.Details using the program-number calls
        /// ending in 3, over one connection held under the static lock. Each detail gets a result
        /// entry with its RecordId. A file's failure is recorded and the remaining files are still
        /// tried. The returned Task is already complete, because all the work is done
        /// synchronously.
        /// </summary>
        public Task<DNCResponseData> UpLoadFile3(DNCRequestData equipment)
        {
            var response = new DNCResponseData
            {
                DeviceCode = equipment.DeviceCode,
            };
            ushort handle = 0;
            short ret = 0;
            string fullPath = string.Empty;
            string filePath = equipment.FilePath;
            #region 上载
            try
            {
                // The static lock is held from connecting until the last detail has been handled.
                lock (_LockObject)
                {
                    //连接机床
                    try
                    {
                        // The return value is stored in ret but not used. Success is signalled by
                        // FocasConnect not throwing.
                        ret = this.FocasConnect(equipment.IPAddress, equipment.Port.ToString(), ref handle);
                    }
                    catch (Exception ex)
                    {
                        // If the connection fails, every detail is marked as failed with the same
                        // message and the method returns at once.
                        foreach (var item in equipment.Details)
                        {
                            response.FileActionDetails.Add(new DNCResponseDataDetail()
                            {
                                Success = false,
                                RecordId = item.RecordId,
                                Msg = ex.Message,
                                Timestamp = CommonUtil.GetTimestamp()
                            });
                        }
                        return Task.FromResult(response);
                    }
                    //上载缓冲区名更改
                    ret = Focas1.cnc_wrpdf_curdir(handle, 2, equipment.FilePath);


                    // Each detail is handled inside its own try, so a missing local file or a bad
                    // name fails only that item.
                    foreach (var item in equipment.Details)
                    {
                        try
                        {
                            // The local file is read as UTF-8 text, and that text is what the
                            // download calls send.
                            var content = File.ReadAllText(item.LocalPath, System.Text.Encoding.UTF8);
                            // fullPath is the folder, then g.ce.abn(), then NCFileName with every
                            // g.ce.abn() removed. It is used only for cleanup after a failed end
                            // call.
                            fullPath = filePath + g.ce.abn() + item.NCFileName.Replace(g.ce.abn(), g.ce.acd());
                            if (item.Overwrite)
                            {
                                // Overwriting deletes by program number, parsed with short.Parse.
                                // A name that is not numeric throws a FormatException that fails
                                // this item. The delete result is not checked.
                                ret = Focas1.cnc_delete(handle, short.Parse(item.NCFileName.Replace(g.ce.abn(), g.ce.acd())));
                            }


                            int remainingLength = 0;
                            int sentLength = 0;


                            //第三步：缓存上载缓冲区名，定义通过cnc_pdf_del删除的文件名
                            ret = Focas1.cnc_dwnstart3(handle, 0);
                            if (ret != (int)Focas1.focas_ret.EW_OK)
                            {
                                string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                error = $"{g.ce.aip()}{error}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                                ret = Focas1.cnc_dwnend3(handle);
                                throw new Exception(error);
                            }


                            //第四步：文件上传，一次最大传输1280字节数据

                            remainingLength = content.Length;
                            // Characters are removed from the front of content as the controller
                            // accepts them. EW_BUFFER repeats the same call, and any other error
                            // ends the session and throws.
                            while (remainingLength > 0)
                            {
                                sentLength = remainingLength;
                                ret = Focas1.cnc_download3(handle, ref sentLength, content);
                                if (ret != (int)Focas1.focas_ret.EW_BUFFER)
                                {
                                    if (ret == (int)Focas1.focas_ret.EW_OK)
                                    {
                                        content = content.Remove(0, sentLength);
                                        remainingLength = remainingLength - sentLength;
                                    }
                                    if (ret != (int)Focas1.focas_ret.EW_OK)
                                    {
                                        string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                        Focas1.cnc_dwnend3(handle);
                                        throw new Exception($"{g.ce.air()}{error}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}");
                                    }
                                }
                            }

                            //  第五步：FOCAS通信结束
                            ret = Focas1.cnc_dwnend3(handle);
                            // A failed end call is explained with the detail number for EW_DATA,
                            // otherwise with GetErrorMessage. fullPath is then deleted before the
                            // item is reported as failed.
                            if (ret != (int)Focas1.focas_ret.EW_OK)
                            {
                                string error = g.ce.acd();
                                if (ret == (int)Focas1.focas_ret.EW_DATA)
                                {
                                    Focas1.ODBERR odb = new Focas1.ODBERR();
                                    Focas1.cnc_getdtailerr(handle, odb);
                                    error = FocasErrorMessages.GetUpLoadErrorDetails(odb.err_no);
                                }
                                else
                                {
                                    error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                }

                                error = $"{g.ce.ait()}{error}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                                ret = Focas1.cnc_pdf_del(handle, fullPath);
                                throw new Exception($"{error}");
                            }
                            else
                            {
                                // A successful item gets the message g.ce.ais() and the current
                                // timestamp.
                                response.FileActionDetails.Add(new DNCResponseDataDetail
                                {
                                    Success = true,
                                    RecordId = item.RecordId,
                                    Msg = g.ce.ais(),
                                    Timestamp = CommonUtil.GetTimestamp()
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // The per-item failure is logged and recorded under the item's
                            // RecordId. The loop then moves on to the next detail.
                            logger.Error(ex, g.ce.aik(), ex.Message);
                            response.FileActionDetails.Add(new DNCResponseDataDetail
                            {
                                Success = false,
                                RecordId = item.RecordId,
                                Msg = ex.Message,
                                Timestamp = CommonUtil.GetTimestamp()
                            });
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception outside the per-item handling marks every detail as failed with
                // that message. This adds to any entries already recorded.
                logger.Error(ex, g.ce.aik(), ex.Message);
                foreach (var item in equipment.Details)
                {
                    response.FileActionDetails.Add(new DNCResponseDataDetail()
                    {
                        Success = false,
                        RecordId = item.RecordId,
                        Msg = ex.Message,
                        Timestamp = CommonUtil.GetTimestamp()
                    });
                }


                return Task.FromResult(response);
            }
            finally
            {
                // The handle is released only if FocasConnect set it.
                if (handle != 0)
                {
                    Focas1.cnc_freelibhndl(handle);
                    handle = 0;
                }
            }
            return Task.FromResult(response);
            #endregion
        }

        /// <summary>
        /// Uploads each local file in equipment.Details using the path-based calls ending in 4,
        /// with the same lock, per-item reporting and cleanup as UpLoadFile3. Overwrite removes the
        /// target by path. Without overwrite, an existing file makes that item fail.
        /// </summary>
        public Task<DNCResponseData> UpLoadFile4(DNCRequestData equipment)
        {
            var response = new DNCResponseData
            {
                DeviceCode = equipment.DeviceCode,
            };
            ushort handle = 0;
            short ret = 0;
            string fullPath = string.Empty;
            string filePath = equipment.FilePath;
            #region 上载
            try
            {
                lock (_LockObject)
                {
                    //连接机床
                    try
                    {
                        ret = this.FocasConnect(equipment.IPAddress, equipment.Port.ToString(), ref handle);
                    }
                    catch (Exception ex)
                    {
                        foreach (var item in equipment.Details)
                        {
                            response.FileActionDetails.Add(new DNCResponseDataDetail()
                            {
                                Success = false,
                                RecordId = item.RecordId,
                                Msg = ex.Message,
                                Timestamp = CommonUtil.GetTimestamp()
                            });
                        }
                        return Task.FromResult(response);
                    }
                    //上载缓冲区名更改
                    ret = Focas1.cnc_wrpdf_curdir(handle, 2, equipment.FilePath);


                    foreach (var item in equipment.Details)
                    {
                        try
                        {
                            var content = File.ReadAllText(item.LocalPath, System.Text.Encoding.UTF8);
                            // fullPath is built the same way as in UpLoadFile3. Here it is used
                            // for the overwrite delete, the existence check and the cleanup.
                            fullPath = filePath + g.ce.abn() + item.NCFileName.Replace(g.ce.abn(), g.ce.acd());
                            if (item.Overwrite)
                            {
                                // The delete result is not checked, so the transfer goes ahead
                                // even if there was nothing to delete.
                                ret = Focas1.cnc_pdf_del(handle, fullPath);
                            }
                            else
                            {
                                // Starting a read of fullPath serves as an existence check. If it
                                // succeeds, the file is already there, so that session is ended
                                // and the item fails with g.ce.aiu().
                                ret = Focas1.cnc_upstart4(handle, 0, fullPath);
                                if (ret == (int)Focas1.focas_ret.EW_OK)
                                {
                                    Focas1.cnc_upend4(handle);
                                    throw new Exception(g.ce.aiu());
                                }
                                else
                                {
                                    // If the check fails, the file is taken to be absent. The
                                    // probe session is ended and the upload goes ahead.
                                    Focas1.cnc_upend4(handle);
                                }
                            }


                            // The session is started on the folder filePath rather than on
                            // fullPath.
                            ret = Focas1.cnc_dwnstart4(handle, 0, filePath);
                            if (ret != (int)Focas1.focas_ret.EW_OK)
                            {
                                string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                throw new Exception($"{g.ce.aiv()}{error}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}");
                            }

                            int remainingLength = 0;
                            int sentLength = 0;

                            //第四步：文件上传，一次最大传输1280字节数据

                            remainingLength = content.Length;
                            // The transfer loop follows the same rule as UpLoadFile3: advance only
                            // on EW_OK, repeat on EW_BUFFER, and end the session and throw on any
                            // other code.
                            while (remainingLength > 0)
                            {
                                sentLength = remainingLength;
                                ret = Focas1.cnc_download4(handle, ref sentLength, content);
                                if (ret != (int)Focas1.focas_ret.EW_BUFFER)
                                {
                                    if (ret == (int)Focas1.focas_ret.EW_OK)
                                    {
                                        content = content.Remove(0, sentLength);
                                        remainingLength = remainingLength - sentLength;
                                    }
                                    if (ret != (int)Focas1.focas_ret.EW_OK)
                                    {
                                        string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                        Focas1.cnc_dwnend4(handle);
                                        throw new Exception($"{g.ce.air()}{error}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}");
                                    }
                                }
                            }

                            //  第五步：FOCAS通信结束
                            ret = Focas1.cnc_dwnend4(handle);
                            // A failed end call is explained the same way as in UpLoadFile3, and
                            // fullPath is deleted before the item is reported as failed.
                            if (ret != (int)Focas1.focas_ret.EW_OK)
                            {
                                string error = g.ce.acd();
                                if (ret == (int)Focas1.focas_ret.EW_DATA)
                                {
                                    Focas1.ODBERR odb = new Focas1.ODBERR();
                                    Focas1.cnc_getdtailerr(handle, odb);
                                    error = FocasErrorMessages.GetUpLoadErrorDetails(odb.err_no);
                                }
                                else
                                {
                                    error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                                }

                                error = $"{g.ce.ait()}{error}{g.ce.aij()}{ret}{g.ce.aiq()}{handle}";
                                ret = Focas1.cnc_pdf_del(handle, fullPath);
                                throw new Exception($"{error}");
                            }
                            else
                            {
                                // A successful item gets the message g.ce.ais() and the current
                                // timestamp.
                                response.FileActionDetails.Add(new DNCResponseDataDetail
                                {
                                    Success = true,
                                    RecordId = item.RecordId,
                                    Msg = g.ce.ais(),
                                    Timestamp = CommonUtil.GetTimestamp()
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // The per-item failure is logged and recorded, and the loop continues
                            // with the next detail.
                            logger.Error(ex, g.ce.aik(), ex.Message);
                            response.FileActionDetails.Add(new DNCResponseDataDetail
                            {
                                Success = false,
                                RecordId = item.RecordId,
                                Msg = ex.Message,
                                Timestamp = CommonUtil.GetTimestamp()
                            });
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception outside the per-item handling marks every detail as failed with
                // that message.
                logger.Error(ex, g.ce.aik(), ex.Message);
                foreach (var item in equipment.Details)
                {
                    response.FileActionDetails.Add(new DNCResponseDataDetail()
                    {
                        Success = false,
                        RecordId = item.RecordId,
                        Msg = ex.Message,
                        Timestamp = CommonUtil.GetTimestamp()
                    });
                }


                return Task.FromResult(response);
            }
            finally
            {
                // The handle is released only if FocasConnect set it.
                if (handle != 0)
                {
                    Focas1.cnc_freelibhndl(handle);
                    handle = 0;
                }
            }
            return Task.FromResult(response);
            #endregion
        }
        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public async Task<DNCResponseData> DownLoadFileAsync(DNCRequestData equipment)
        {
            // Uses the same dispatch rule as UpLoadFileAsync. An empty or null FilePath selects
            // DownLoadFile3 (program numbers), and anything else selects DownLoadFile4 (paths).
            // Each helper runs on the thread pool.
            var response = new DNCResponseData();
            try
            {
                if (string.IsNullOrEmpty(equipment.FilePath))
                {
                    response = await Task.Run(() => DownLoadFile3(equipment));
                }
                else
                {
                    response = await Task.Run(() => DownLoadFile4(equipment));
                }
            }
            catch (Exception)
            {
                // Any exception that reaches this point is replaced by a new Exception with no
                // message. The helpers themselves report failures per file.
                throw new Exception();
            }
            return response;
        }

        /// <summary>
        /// Copies each program named in equipment.Details from the controller into its LocalPath
        /// using the program-number calls ending in 3. The whole program is buffered in memory, and
        /// the local file is written only after the session has ended successfully. Each detail
        /// gets its own result entry. This path does not take the static lock.
        /// </summary>
        public Task<DNCResponseData> DownLoadFile3(DNCRequestData equipment)
        {
            var response = new DNCResponseData
            {
                DeviceCode = equipment.DeviceCode,
            };


            #region 下载
            ushort handle = 0;
            try
            {
                short ret;
                try
                {
                    // If the connection fails, every detail is marked as failed and the method
                    // returns at once.
                    ret = this.FocasConnect(equipment.IPAddress, equipment.Port.ToString(), ref handle);
                }
                catch (Exception ex)
                {
                    foreach (var item in equipment.Details)
                    {
                        response.FileActionDetails.Add(new DNCResponseDataDetail
                        {
                            Success = false,
                            RecordId = item.RecordId,
                            Msg = ex.Message,
                            Timestamp = CommonUtil.GetTimestamp()
                        });
                    }
                    return Task.FromResult(response);
                }

                // Each detail has its own try, so one missing program does not stop the others.
                foreach (var item in equipment.Details)
                {
                    try
                    {
                        // The program number is NCFileName with every g.ce.abn() removed, parsed
                        // with short.Parse. A name that is not numeric fails only this detail.
                        var fileName = short.Parse(item.NCFileName.Replace(g.ce.abn(), g.ce.acd()));
                        // Step 1: Create a Stream to store the file content
                        Stream stream = new MemoryStream();

                        byte[] buffer = new byte[1280];

                        // The same number is passed as both the start and the end of the range, so
                        // exactly one program is requested.
                        ret = Focas1.cnc_upstart3(handle, 0, fileName, fileName);
                        if (ret != (short)Focas1.focas_ret.EW_OK)
                        {
                            Focas1.cnc_upend3(handle);
                            string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                            throw new Exception($"{g.ce.aiw()}{error}{g.ce.aij()}{ret}");
                        }

                        int length;
                        do
                        {
                            // Up to 1280 bytes are requested each round. EW_BUFFER repeats the
                            // request until data or an error comes back.
                            length = 1280;
                            do
                            {
                                ret = Focas1.cnc_upload3(handle, ref length, buffer);
                            } while (ret == (int)Focas1.focas_ret.EW_BUFFER);

                            // Only the bytes actually received are written. The loop stops on an
                            // error, or when the last byte received is 0x25, the ASCII code of
                            // '%', the same end marker ReadFileAsync checks.
                            if (ret == (int)Focas1.focas_ret.EW_OK)
                            {
                                stream.Write(buffer, 0, length);
                            }
                        } while (ret == (int)Focas1.focas_ret.EW_OK && buffer[length - 1] != 0x25);

                        // A read error ends the session before throwing, so the next detail can
                        // start a new one.
                        if (ret != (int)Focas1.focas_ret.EW_OK)
                        {
                            Focas1.cnc_upend3(handle);
                            string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                            throw new Exception($"{g.ce.aiw()}{error}{g.ce.aij()}{ret}");
                        }

                        // A failed end call makes the item fail. In that case the buffered bytes
                        // are not written to disk.
                        ret = Focas1.cnc_upend3(handle);
                        if (ret != (int)Focas1.focas_ret.EW_OK)
                        {
                            string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                            throw new Exception($"{g.ce.aix()}{error}{g.ce.aij()}{ret}");
                        }


                        // 确保文件夹存在
                        var filepath = Path.GetDirectoryName(item.LocalPath) ?? string.Empty;
                        // The directory of LocalPath is created if it does not exist, so the write
                        // below can create the file.
                        if (!Directory.Exists(filepath))
                        {
                            Directory.CreateDirectory(filepath);
                        }


                        // FileMode.Create replaces any existing local file of the same name.
                        using (FileStream fs = new FileStream(item.LocalPath, FileMode.Create, FileAccess.Write))
                        {
                            // The memory stream is rewound first, because the writes left its
                            // position at the end. Without the rewind, CopyTo would copy nothing.
                            stream.Seek(0, SeekOrigin.Begin);
                            stream.CopyTo(fs);

                        }
                        // On success the message is g.ce.aiy() followed by the local path that was
                        // written.
                        response.FileActionDetails.Add(new DNCResponseDataDetail
                        {
                            Success = true,
                            RecordId = item.RecordId,
                            Msg = g.ce.aiy() + item.LocalPath,
                            Timestamp = CommonUtil.GetTimestamp()
                        });
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex, g.ce.aik(), ex.Message);
                        response.FileActionDetails.Add(new DNCResponseDataDetail
                        {
                            Success = false,
                            RecordId = item.RecordId,
                            Msg = ex.Message,
                            Timestamp = CommonUtil.GetTimestamp()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception outside the per-item handling marks every detail as failed with
                // that message.
                logger.Error(ex, g.ce.aik(), ex.Message);
                foreach (var item in equipment.Details)
                {
                    response.FileActionDetails.Add(new DNCResponseDataDetail
                    {
                        Success = false,
                        RecordId = item.RecordId,
                        Msg = ex.Message,
                        Timestamp = CommonUtil.GetTimestamp()
                    });
                }
            }
            finally
            {
                // The handle is released here on every exit, including the early return after a
                // failed connection.
                Focas1.cnc_freelibhndl(handle);
            }

            return Task.FromResult(response);
            #endregion
        }

        /// <summary>
        /// Works like DownLoadFile3, but identifies each program by path and uses the calls ending
        /// in 4. The controller path is FilePath combined with NCFileName, and the result is
        /// written to LocalPath with the same directory creation and overwrite behaviour.
        /// </summary>
        public Task<DNCResponseData> DownLoadFile4(DNCRequestData equipment)
        {
            var response = new DNCResponseData
            {
                DeviceCode = equipment.DeviceCode,
            };


            #region 下载
            ushort handle = 0;
            try
            {
                short ret;
                try
                {
                    ret = this.FocasConnect(equipment.IPAddress, equipment.Port.ToString(), ref handle);
                }
                catch (Exception ex)
                {
                    foreach (var item in equipment.Details)
                    {
                        response.FileActionDetails.Add(new DNCResponseDataDetail
                        {
                            Success = false,
                            RecordId = item.RecordId,
                            Msg = ex.Message,
                            Timestamp = CommonUtil.GetTimestamp()
                        });
                    }
                    return Task.FromResult(response);
                }

                foreach (var item in equipment.Details)
                {
                    try
                    {
                        // Path.Combine adds no separator when FilePath already ends with one. For
                        // example, "A/" and "B" give "A/B". The name is used as given, without
                        // removing g.ce.abn().
                        var fileName = Path.Combine(equipment.FilePath, item.NCFileName);
                        // Step 1: Create a Stream to store the file content
                        Stream stream = new MemoryStream();

                        byte[] buffer = new byte[1280];

                        // If the start fails, the session is ended with cnc_upend4 before
                        // throwing, and this detail is recorded as failed.
                        ret = Focas1.cnc_upstart4(handle, 0, fileName);
                        if (ret != (short)Focas1.focas_ret.EW_OK)
                        {
                            Focas1.cnc_upend4(handle);
                            string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                            throw new Exception($"{g.ce.aiw()}{error}{g.ce.aij()}{ret}");
                        }

                        int length;
                        do
                        {
                            // The read loop matches DownLoadFile3: 1280-byte requests, repeats on
                            // EW_BUFFER, and a stop once the last byte is '%'.
                            length = 1280;
                            do
                            {
                                ret = Focas1.cnc_upload4(handle, ref length, buffer);
                            } while (ret == (int)Focas1.focas_ret.EW_BUFFER);

                            if (ret == (int)Focas1.focas_ret.EW_OK)
                            {
                                stream.Write(buffer, 0, length);
                            }
                        } while (ret == (int)Focas1.focas_ret.EW_OK && buffer[length - 1] != 0x25);

                        if (ret != (int)Focas1.focas_ret.EW_OK)
                        {
                            Focas1.cnc_upend4(handle);
                            string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                            throw new Exception($"{g.ce.aiw()}{error}{g.ce.aij()}{ret}");
                        }

                        // Only a successful end call lets the buffered program be written to
                        // LocalPath.
                        ret = Focas1.cnc_upend4(handle);
                        if (ret != (int)Focas1.focas_ret.EW_OK)
                        {
                            string error = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);
                            throw new Exception($"{g.ce.aix()}{error}{g.ce.aij()}{ret}");
                        }


                        // 确保文件夹存在
                        var filepath = Path.GetDirectoryName(item.LocalPath) ?? string.Empty;
                        // The directory of LocalPath is created if it does not exist, so the write
                        // below can create the file.
                        if (!Directory.Exists(filepath))
                        {
                            Directory.CreateDirectory(filepath);
                        }


                        // The memory stream is rewound and copied into a file created with
                        // FileMode.Create, which replaces any existing local file.
                        using (FileStream fs = new FileStream(item.LocalPath, FileMode.Create, FileAccess.Write))
                        {
                            stream.Seek(0, SeekOrigin.Begin);
                            stream.CopyTo(fs);

                        }
                        response.FileActionDetails.Add(new DNCResponseDataDetail
                        {
                            Success = true,
                            RecordId = item.RecordId,
                            Msg = g.ce.aiy() + item.LocalPath,
                            Timestamp = CommonUtil.GetTimestamp()
                        });
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex, g.ce.aik(), ex.Message);
                        response.FileActionDetails.Add(new DNCResponseDataDetail
                        {
                            Success = false,
                            RecordId = item.RecordId,
                            Msg = ex.Message,
                            Timestamp = CommonUtil.GetTimestamp()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, g.ce.aik(), ex.Message);
                foreach (var item in equipment.Details)
                {
                    response.FileActionDetails.Add(new DNCResponseDataDetail
                    {
                        Success = false,
                        RecordId = item.RecordId,
                        Msg = ex.Message,
                        Timestamp = CommonUtil.GetTimestamp()
                    });
                }
            }
            finally
            {
                // The handle is released here on every exit, including the early return after a
                // failed connection.
                Focas1.cnc_freelibhndl(handle);
            }

            return Task.FromResult(response);
            #endregion
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public async Task<DNCResponseData> DeleteFileAsync(DNCRequestData equipment)
        {
            // The response carries DeviceCode and gets one entry per detail, unless the outer
            // catch adds more.
            var response = new DNCResponseData { DeviceCode = equipment.DeviceCode };
            ushort handle = 0;
            try
            {
                try
                {
                    // This method does not take the static lock, so it can delete while an upload
                    // holds the lock.
                    this.FocasConnect(equipment.IPAddress, equipment.Port.ToString(), ref handle);
                }
                catch (Exception ex)
                {
                    // If the connection fails, every detail is marked as failed with the
                    // connection message.
                    foreach (var item in equipment.Details)
                        response.FileActionDetails.Add(new DNCResponseDataDetail()
                        {
                            Success = false,
                            RecordId = item.RecordId,
                            Msg = ex.Message,
                            Timestamp = CommonUtil.GetTimestamp()
                        });

                    return response;
                }
                // Each detail is deleted separately, and a failure is recorded without stopping
                // the loop.
                foreach (var item in equipment.Details)
                    try
                    {
                        short ret;
                        // A non-empty FilePath deletes by path. Otherwise the name is treated as a
                        // program number.
                        if (!string.IsNullOrEmpty(equipment.FilePath))
                        {
                            // The path is FilePath combined with g.ce.abn() plus NCFileName with
                            // every g.ce.abn() removed, so the prefix appears exactly once however
                            // the name was given.
                            var fullpath = System.IO.Path.Combine(equipment.FilePath, g.ce.abn() + item.NCFileName.Replace(g.ce.abn(), g.ce.acd()));
                            ret = Focas1.cnc_pdf_del(handle, fullpath);
                        }
                        else
                        {
                            // short.Parse throws for a non-numeric name. The per-item catch
                            // records that as a failure.
                            var fileName = short.Parse(item.NCFileName.Replace(g.ce.abn(), g.ce.acd()));
                            ret = Focas1.cnc_delete(handle, fileName);
                        }

                        // Only EW_OK counts as deleted, and the success message is g.ce.anh().
                        if (ret == (int)Focas1.focas_ret.EW_OK)//文件删除成功
                        {
                            response.FileActionDetails.Add(new DNCResponseDataDetail()
                            {
                                Success = true,
                                RecordId = item.RecordId,
                                Msg = g.ce.anh(),
                                Timestamp = CommonUtil.GetTimestamp()
                            });

                        }
                        else
                        {
                            string err = FocasErrorMessages.GetErrorMessage((Focas1.focas_ret)ret);

                            // Any other code is described with GetErrorMessage, followed by
                            // g.ce.akr() and the numeric code.
                            throw new Exception($"{g.ce.akq()}{err}{g.ce.akr()}{ret}");
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex, g.ce.aik(), ex.Message);
                        response.FileActionDetails.Add(new DNCResponseDataDetail()
                        {
                            Success = false,
                            RecordId = item.RecordId,
                            Msg = ex.Message,
                            Timestamp = CommonUtil.GetTimestamp()
                        });

                    }
            }
            catch (Exception ex)
            {
                // An exception outside the per-item handling marks every detail as failed with
                // that message.
                logger.Error(ex, g.ce.aik(), ex.Message);
                foreach (var item in equipment.Details)
                    response.FileActionDetails.Add(new DNCResponseDataDetail()
                    {
                        Success = false,
                        RecordId = item.RecordId,
                        Msg = ex.Message,
                        Timestamp = CommonUtil.GetTimestamp()
                    });
            }
            finally
            {
                // The handle is released here on every exit, including the early return after a
                // failed connection.
                Focas1.cnc_freelibhndl(handle);
            }

            // Task.FromResult is already complete, so the await finishes at once and the method
            // returns synchronously.
            return await Task.FromResult(response);
        }





        /// <summary>
        /// Releases a handle handed in by the caller. Only a boxed ushort is accepted; any other
        /// object, including null, makes the method return without doing anything.
        /// </summary>
        public void DisConn(object client)
        {
            ushort handle;
            if (client is ushort clientint)
            {
                handle = clientint;

            }
            else
                return;
            // The release waits on the static lock, so it cannot happen in the middle of an upload
            // that holds the lock.
            lock (_LockObject)
            {

                Focas1.cnc_freelibhndl(handle);

            }
        }
        /// <summary>
        /// Sizes of 1024 or more are divided by 1024, formatted with g.ce.abi() and followed by
        /// g.ce.abj(). Smaller sizes are shown as the plain number followed by g.ce.abk(). For
        /// example, 2048 goes through the first branch with the value 2, and 512 through the
        /// second.
        /// </summary>
        private static string FormatSize(long size)
        {
            if (size >= 1024)
            {
                return ((double)size / 1024).ToString(g.ce.abi()) + g.ce.abj();
            }
            else
            {
                return size.ToString() + g.ce.abk();
            }
        }
    }



}
