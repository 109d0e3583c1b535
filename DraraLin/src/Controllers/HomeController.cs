/*
 * MVC pages for the site. Index asks the device service for two flags and hands them to the view
 * through ViewBag. Error shows an id for the current request.
 */
using System.Diagnostics;
using EVVEZO_Interface.Device;
using Microsoft.AspNetCore.Mvc;
using DraraLin.Models;

namespace DraraLin.Controllers;

public class HomeController : Controller
{
    private readonly IDeviceService _deviceService;

    public HomeController(IDeviceService deviceService)
    {
        _deviceService = deviceService;
    }

    public async Task<IActionResult> Index()
    {
        // The tuple is unpacked by position, so the order of the service's return values matters.
        var (IsAllNotOpenNC, IsOpenESOP) = await _deviceService.IsAllNotOpenNCAndIsOpenESOP();
        ViewBag.IsAllNotOpenNC = IsAllNotOpenNC;
        ViewBag.IsOpenESOP = IsOpenESOP;
        return View();
    }
    public IActionResult Default()
    {
        return View();
    }

    public IActionResult Privacy()
    {
        return View();
    }

    /// <summary>
    /// Caching is turned off so that each error page shows its own request id.
    /// </summary>
    [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
    public IActionResult Error()
    {
        // Uses the current Activity id, falling back to HttpContext.TraceIdentifier when no
        // activity is running.
        return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
    }
}
