/*
 * Turns an unhandled MVC exception from a request whose X-Requested-With header is XMLHttpRequest
 * into a logged JSON error with status 500. Any other request is left for the later error
 * handlers.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using NLog;
using BriveVel.Authorization;
using NLog.Extensions.Logging;

namespace DraraLin.Common
{
    /// <summary>
    /// Ajax异常拦击器
    /// </summary>
    public class AjaxExceptionFilter :IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            // An earlier filter already set a result, so that result is kept and not overwritten.
            if (context.ExceptionHandled == true)
                return;
            if (context.HttpContext.Request.Headers["X-Requested-With"] == "XMLHttpRequest")
            {
                var logger = LogManager.GetCurrentClassLogger();
                logger.Error(context.Exception, "拦截ajax请求错误."); 

                context.Result = new JsonResult(new ApiResult<string>(false, context.Exception.Message))
                {
                    StatusCode= StatusCodes.Status500InternalServerError
                };
                // Marking the exception handled stops it from reaching the error-page pipeline, so
                // the client gets only the JSON body.
                context.ExceptionHandled = true;
            }
        }
    }
}
