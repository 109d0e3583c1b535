/*
 * Wraps one static threading timer that fires the data refresh callback every FreshMin minutes,
 * aligned to the start of the next minute. It sets AcquisitionDataUtil's IsTimerStart and
 * IsDisposing flags to match.
 */
using Timer = System.Threading.Timer;

namespace EVVEZO.Common;

public class TimerCommon
{
    private static Timer _timer;
    public TimerCommon(TimerCallback timerCallback)
    {
        // The timer is created stopped. Because the field is static, a new instance replaces the
        // timer of any earlier one.
        _timer = new Timer(timerCallback, null, Timeout.Infinite, Timeout.Infinite);
    }

    public void StartOrStop()
    {
        if (_timer != null)
        {
            if (AcquisitionDataUtil.FreshMin > 0 && AcquisitionDataUtil.DeviceDataList.Count > 0)
            {
                // The first run waits for the next whole minute. At 12:00:45 the due time is 15000
                // ms, and at second 0 it fires at once.
                int second = DateTime.Now.Second;
                if (second > 0)
                {
                    _timer.Change((60 - second) * 1000, AcquisitionDataUtil.FreshMin * 60 * 1000); // 注意：刷新停止，timer要释放资源 否则占用系统资源,严重 导致界面几十秒才能操作
                }
                else
                {
                    _timer.Change(0, AcquisitionDataUtil.FreshMin * 60 * 1000); // 注意：刷新停止，timer要释放资源 否则占用系统资源,严重 导致界面几十秒才能操作
                }
                AcquisitionDataUtil.IsTimerStart = true;
            }
            else
            {
                // With no refresh interval or no devices, the timer is parked, not disposed, so
                // StartOrStop can start it again later.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                AcquisitionDataUtil.IsTimerStart = false;
            }
        }
    }

    public void Dispose()
    {
        AcquisitionDataUtil.IsDisposing = true;
        _timer?.Dispose();
        _timer = null;
    }
}
