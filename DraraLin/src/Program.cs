/*
 * Starts the web application: an Autofac container loaded from MyApplicationModule, NLog as the
 * only logging provider, Kestrel bound to the address and ports resolved from the startup context,
 * and MVC with an AJAX exception filter and views under /src/Views. The request pipeline then
 * handles errors, serves static files from wwwroot and node_modules, and routes to controllers.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using DraraLin.Common;
using Microsoft.Extensions.FileProviders;
using NLog.Web;

var builder = WebApplication.CreateBuilder(args);
builder.Host.UseServiceProviderFactory(new AutofacServiceProviderFactory())
    .ConfigureContainer<ContainerBuilder>(b => b.RegisterModule<MyApplicationModule>());
// Removes the default providers, so NLog, added next, is the only log output.
builder.Logging.ClearProviders();
builder.Host.UseNLog();
// 启动参数: 地址 HTTP端口 HTTPS端口; HTTPS 只在配置了证书(Kestrel:Certificates:Default)时监听
builder.WebHost.ConfigureKestrel((context, options) =>
{
    var (ip, httpPort, httpsPort) = IpAdressAndPort.GetIpAdressAndPort(context);
    options.Listen(ip, httpPort);
    // Without a configured default certificate only the HTTP port is opened.
    if (context.Configuration.GetSection("Kestrel:Certificates:Default").Exists())
        options.Listen(ip, httpsPort, listen => listen.UseHttps());
});
builder.Services.AddHttpClient();
builder.Services.AddControllersWithViews(o => o.Filters.Add<AjaxExceptionFilter>())
    .AddRazorOptions(o => { o.ViewLocationFormats.Add("/src/Views/{1}/{0}.cshtml"); o.ViewLocationFormats.Add("/src/Views/Shared/{0}.cshtml"); });

var app = builder.Build();
app.UseExceptionHandler("/Error");
// Status codes such as 404 are re-executed at /Error/NotFound/{code}, for example
// /Error/NotFound/404.
app.UseStatusCodePagesWithReExecute("/Error/NotFound/{0}");
app.UseStaticFiles();
// 前端库(npm install)从 node_modules 提供, 地址 /lib/...
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "node_modules")), RequestPath = "/lib" });
app.UseRouting();
// A bare "/" goes to Home/Index; the id segment is optional.
app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");
app.Run();
