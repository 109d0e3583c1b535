/*
 * Starts the desktop client: registers global click handling, builds the Autofac container,
 * prepares acquisition state and checks the license. It then starts acquisition and the Quartz
 * scheduler and runs the main window. If the license check fails, it shuts logging down and
 * returns before acquisition, the scheduler or any window starts. Acquisition settings live in
 * static AcquisitionDataUtil members, and Authorize is public so the menu's manual sync can reuse
 * it.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using BriveVel.Authorization;
using EVVEZO.Common;
using EVVEZO.Common.Quartz;
using EVVEZO.Pages.Auth;
using EVVEZO_Interface.Device;
using EVVEZO_Interface.NC;
using Microsoft.Extensions.DependencyInjection;
using NLog.Extensions.Logging;
using Quartz.Impl;
using Sunny.UI;
using TelraRen.DeviceList;
using TelraRen.NoticeBoard;
using TelraRen.QRManage;
using TelraRen.Setting;

namespace EVVEZO
{
    public static class Program
    {
        /// <summary>日志配置在 exe 旁的 EVVEZO.exe.nlog；数据库是 exe 旁的 DNC.db</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.AddMessageFilter(new GlobalClickListener());
            var container = BuildContainer();
            // Main is synchronous, so each async setup step blocks on GetResult; an exception from
            // it surfaces here and ends startup.
            PrepareAcquisition(container).GetAwaiter().GetResult();
            // Shutting NLog down writes out buffered log entries before the process returns.
            if (!Authorize(container.Resolve<AuthorizationUtil>()))
            {
                NLog.LogManager.Shutdown();
                return;
            }
            StartAcquisition(container).GetAwaiter().GetResult();
            new SchedulerService().InitializeScheduler().GetAwaiter().GetResult();
            // Resolving through the container supplies the main window's constructor dependencies.
            var mainForm = container.Resolve<MainForm>();
            Application.Run(mainForm);
            // 调度器的线程会让进程在窗口关闭后继续运行
            StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult().Shutdown().GetAwaiter().GetResult();
            NLog.LogManager.Shutdown();
        }

        /// <summary>
        /// Web 程序的模块（服务、数据类、SqlSugarClient、设备处理程序，建成后初始化 ServiceLocator），
        /// 加上 IHttpClientFactory、ILogger&lt;T&gt;、授权工具和页面
        /// </summary>
        public static IContainer BuildContainer()
        {
            var services = new ServiceCollection();
            services.AddHttpClient();
            services.AddLogging(b => b.AddNLog());
            var builder = new ContainerBuilder();
            // Copies the ServiceCollection registrations into Autofac so IHttpClientFactory and
            // ILogger<T> resolve alongside the module's types.
            builder.Populate(services);
            builder.RegisterModule<DraraLin.Common.MyApplicationModule>();
            builder.RegisterType<AuthorizationUtil>();
            builder.RegisterType<AuthorizationApiUtil>();
            builder.RegisterTypes(typeof(DLPage), typeof(NBPage), typeof(QRMPage), typeof(SPage), typeof(AuthMenu), typeof(MainForm));
            return builder.Build();
        }

        /// <summary>
        /// 采集按取值的顺序准备（未赋值的 getter 会抛异常）：刷新周期（未设置时同设置页默认 3 分钟）、定时器；授权校验会重新加载采集设备列表，所以二者在校验前准备
        /// </summary>
        public static async Task PrepareAcquisition(IContainer container)
        {
            var setting = await container.Resolve<INCSettingService>().GetFirstAsync();
            // With no settings row the value is 3; a row with DeviceStatusFreshMin 5 gives 5.
            AcquisitionDataUtil.FreshMin = setting?.DeviceStatusFreshMin ?? 3;
            AcquisitionDataUtil.TimerCommon = new TimerCommon(AcquisitionDataUtil.AcquisitionData);
        }

        /// <summary>授权通过后设置采集设备列表（有设备时启动定时器）</summary>
        public static async Task StartAcquisition(IContainer container)
        {
            AcquisitionDataUtil.DeviceDataList = await container.Resolve<IDeviceService>().GetDeviceDataForAcqList();
        }

        /// <summary>
        /// 用本机授权编号校验授权（启动时；isManually 为“立即同步”），逐条显示返回的提示。
        /// 授权接近过期、点数即将用完只是提醒；其余提示（授权过期、授权信息不合法、授权程序异常、资源占用）拒绝登录，返回 false
        /// </summary>
        public static bool Authorize(AuthorizationUtil authorizationUtil, bool isManually = false)
        {
            // 校验在线程池上运行，调用线程（启动时还没有消息循环）只等结果并显示提示
            var tips = Task.Run(() => authorizationUtil.Authorization(new HardwareInfo().GetAuthorizationNumber, isManually)).GetAwaiter().GetResult();
            // Starts true, so an empty tip list allows login.
            bool allowed = true;
            foreach (var tip in tips)
            {
                if (tip.TipCode == TipCodeEnum.ReachRemindDate || tip.TipCode == TipCodeEnum.AuthPointsExceeded)
                {
                    FormEx.ShowWarningDialog2(null, tip.TipInfo);
                }
                else
                {
                    // Any other tip code denies login, but the loop goes on so every remaining tip
                    // is still shown.
                    FormEx.ShowErrorDialog2(null, tip.TipInfo);
                    allowed = false;
                }
            }
            return allowed;
        }
    }
}
