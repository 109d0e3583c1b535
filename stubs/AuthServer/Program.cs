// Stand-in for the licence and pay server (not obtainable here): a small HTTP server on 127.0.0.1, port from the
// first argument. It serves the product catalogue (from products.json beside it, or the file named by the second
// argument) and the update package, and refuses every other request with success: false, so nothing is ever
// licensed or paid through it.
using System.Text.Json;
using BriveVel.Authorization;

var app = WebApplication.Create();
app.Urls.Add("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "5090"));
var catalogue = JsonSerializer.Deserialize<ProductModel>(File.ReadAllText(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "products.json")));

ProductModel Catalogue(Func<ProductSettingModel, bool> filter) => new ProductModel
{
    currentDate = DateTime.Now,
    productSettingList = catalogue.productSettingList.Where(filter).ToList(),
    productDiscountSettingList = catalogue.productDiscountSettingList.Where(d => catalogue.productSettingList.Where(filter).Any(p => p.ProductNo == d.ProductNo)).ToList(),
};

app.MapGet("/api/Auth/ProductInfo", () => new ApiResult<ProductModel>(true, "", Catalogue(p => true)));
app.MapGet("/api/Auth/OneProductInfo", (string productNo) =>
{
    var product = Catalogue(p => p.ProductNo == productNo);
    return product.productSettingList.Count > 0 ? new ApiResult<ProductModel>(true, "", product) : new ApiResult<ProductModel>(false, "产品不存在：" + productNo);
});
app.MapGet("/client/update.msp", () => Results.File(Path.Combine(AppContext.BaseDirectory, "update.msp"), "application/octet-stream"));
app.MapFallback((HttpRequest request) => new ApiResult<object>(false, "授权服务替身不授权也不收款：" + request.Path));
app.Run();
