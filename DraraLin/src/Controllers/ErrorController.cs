/*
 * Two error endpoints. Index shows an exception recorded by the exception-handler middleware.
 * NotFound shows status-code errors re-executed by the status-code pages middleware. Both write to
 * the injected logger.
 */
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace DraraLin.Controllers
{
    /// <summary>
    /// 错误页面
    /// </summary>
    public class ErrorController:Controller
    {
        private readonly ILogger<ErrorController> _logger;

        public ErrorController(ILogger<ErrorController> logger)
        {
            _logger = logger;
        }
        /// <summary>
        /// 输出内部错误的处理控制器
        /// </summary>
        /// <returns></returns>
        [HttpGet("/Error")]
        public IActionResult Index()
        {
            // The feature exists only when the exception handler re-executed this request; opening
            // /Error directly gives null.
            var exceptionDetails = this.HttpContext.Features.Get<IExceptionHandlerPathFeature>();
            if (exceptionDetails!=null)
            {
                var path = exceptionDetails.Path;
                var error = exceptionDetails.Error;
                _logger.LogError(error,"捕获到错误:" + path);
                return View("Error", exceptionDetails);
            }
            else
            {
                // With no exception recorded, the user is sent to HomeController.Error, which
                // shows a request id instead.
                return RedirectToAction("Error", "Home");
            }
        }
        /// <summary>
        /// 输出服务器级别和HTTP请求级别错误控制器
        /// </summary>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        [HttpGet("/Error/NotFound/{statusCode}")]
        public IActionResult NotFound(int statusCode)
        {
            // This is null when the URL is requested directly, so path is null and the log shows
            // nothing after the colon.
            var requestExceptionDetails = this.HttpContext.Features.Get<IStatusCodeReExecuteFeature>();
            // The code comes from the route; for example, /Error/NotFound/404 passes 404.
            ViewBag.StatusCode = statusCode;
            var path = requestExceptionDetails?.OriginalPath;
            _logger.LogError($"捕获到错误({statusCode}):{path}");
            return View("NotFound", path);
        }
    }
}
