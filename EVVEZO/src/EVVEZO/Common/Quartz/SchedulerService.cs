/*
 * Starts the default Quartz scheduler and registers AuthJob on a cron trigger whose expression
 * comes from app settings; InitializeScheduler must run before ScheduleJob, which relies on the
 * scheduler it stores.
 */
using System.Threading.Tasks;
using Quartz;
using Quartz.Impl;

namespace EVVEZO.Common.Quartz
{
    public class SchedulerService
    {
        private IScheduler? _scheduler;

        public async Task InitializeScheduler()
        {
            _scheduler = await StdSchedulerFactory.GetDefaultScheduler();
            await _scheduler.Start();
            await ScheduleJob();
        }

        public async Task ScheduleJob()
        {
            var job = JobBuilder.Create<AuthJob>()
                .WithIdentity(JobKeys.AuthJobKey.Name, JobKeys.AuthJobKey.Group)
                .Build();

            // nameof gives the settings key "CrontabCron"; prefixing string.Empty turns a missing
            // setting into an empty string instead of null.
            string CrontabCron = string.Empty + System.Configuration.ConfigurationManager.AppSettings[nameof(JobKeys.AuthJobKey.CrontabCron)];

            ITrigger trigger = TriggerBuilder.Create()
                .WithIdentity(JobKeys.AuthJobKey.Name, JobKeys.AuthJobKey.Group)
                .StartNow()
               .WithCronSchedule(CrontabCron)
                .Build();
            // Uses the scheduler set in InitializeScheduler.
            await _scheduler.ScheduleJob(job, trigger);
        }
    }
}
