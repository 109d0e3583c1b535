/*
 * A Quartz job that runs the authorization check. It shows each returned tip on the active form,
 * as a warning for the deadline and serial-number codes and as an error for any other code.
 * Exceptions are logged and also shown as an error dialog.
 */
using Autofac;
using Commons;
using NLog;
using Quartz;
using Sunny.UI;

namespace EVVEZO.Common.Quartz;

public class AuthJob : IJob
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    public async Task Execute(IJobExecutionContext context)
    {
        try
        {
            AuthorizationUtil service;
            // The service is resolved inside a lifetime scope that lasts until the results are
            // shown.
            using (var scope = ServiceLocator.Container.BeginLifetimeScope())
            {
                service = scope.Resolve<AuthorizationUtil>();
            // An empty first argument and false are passed on each run. The returned list may be
            // empty, in which case nothing is shown.
            var list = await service.Authorization(string.Empty, false);

            foreach (var item in list)
            {
                if (item.TipCode == BriveVel.Authorization.TipCodeEnum.ExceedRemindDeadline || item.TipCode == BriveVel.Authorization.TipCodeEnum.FailedGenerateSerialNumber)
                {
                    Form.ActiveForm.ShowWarningDialog2(item.TipInfo);
                }
                else
                {
                    Form.ActiveForm.ShowErrorDialog2(item.TipInfo);
                }
            }
            }

        }
        catch (Exception ex)
        {
            _logger.Error(ex, "检查授权异常");
            Form.ActiveForm.ShowErrorDialog2("授权询问线程发生异常:" + ex.Message);
        }
    }
}
