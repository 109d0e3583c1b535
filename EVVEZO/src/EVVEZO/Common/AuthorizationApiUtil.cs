/*
 * Wraps this application's calls to a remote authorization service: syncing a device's used
 * points, syncing paid packages, reading pay records and renewable packages, and placing, querying
 * and closing WeChat Pay orders. Every public method takes the same path. It reads an endpoint URL
 * from the app settings and builds a token as an MD5 digest of selected request fields. It then
 * sends the request through Commons.Utils.ApiUtil, either as a POST with a JSON body or as a GET
 * with query parameters, and unwraps the ApiResult envelope. Exceptions raised while a request is
 * built or sent are caught and logged through the shared NLog logger rather than rethrown. The
 * first group of methods returns null on failure, while the three payment methods return a tuple
 * carrying an error message. The private ToMd5 overloads at the end fix which characters go into
 * each token.
 */
using Dm.util;
using Microsoft.Extensions.Http;
using NLog;
using System.Text.Json;
using EVVEZO.Common.AppSettingConfig;
using BriveVel.Authorization;

namespace EVVEZO.Common
{
    /// <summary>
    /// 授权服务工具类
    /// </summary>
    public class AuthorizationApiUtil
    {
        /// <summary>
        /// HttpClient工厂
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// 日志变量
        /// </summary>
        private Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The parameterless constructor leaves _httpClientFactory null, and that null is what each
        /// method then hands to ApiUtil.Post or ApiUtil.Get.
        /// </summary>
        public AuthorizationApiUtil() { }
        /// <summary>
        /// Stores the factory that every request passes on to ApiUtil; apart from the logger this
        /// is the only field, so no per-call state is kept between calls.
        /// </summary>
        public AuthorizationApiUtil(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }


        #region 获取第一次带flag同步授权信息
        /// <summary>
        /// 获取第一次带flag同步授权信息
        /// </summary>
        /// <param name="authorizationNumber">授权编码</param>
        /// <param name="usedPoints">已扣除点数</param>
        /// <returns></returns>
        public async Task<SyncAuthorizationFirstModel> GetSyncAuthorizationFirstModel(string authorizationNumber, int usedPoints)
        {
            // Concatenating with string.Empty turns a missing app-settings key (null) into "", so
            // the IsNullOrEmpty check below catches both an absent and a blank entry.
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_SyncAuthorizationFirst];

            // Stays null unless the service reports success with a data payload; a missing URL, a
            // failed call, empty data and an exception all give the caller the same null.
            SyncAuthorizationFirstModel syncAuthorizationFirstModel = null;
            if (string.IsNullOrEmpty(url)) { logger.Error("【同步授权信息接口】请求地址未配置"); return syncAuthorizationFirstModel; }

            try
            {
                // The channel number may be null; the serialized body then carries null, while
                // ToMd5 substitutes Sc.VALUE_PREFIX for it.
                var channelNo = Common.GetChannelNo();

                DateTime dt = DateTime.Now;
                // Local time is formatted as a 17-digit string from the four-digit year through
                // milliseconds; ToMd5 picks fixed character positions out of it, so this format
                // and the one in ToMd5 must change together.
                var clientDateTime = dt.ToString("yyyyMMddHHmmssfff");
                // The token is built from exactly the fields that are also sent in the body:
                // authorization number, used points, clock string and channel number.
                var token = ToMd5(authorizationNumber, usedPoints, clientDateTime, channelNo);
                var syncDevAuthorizationModel = new SyncDevAuthorizationModel() { token = token, authorizationNumber = authorizationNumber, clientDateTime = clientDateTime, usedPoints = usedPoints, channelNo = channelNo };
                // The body is the serialized model including the token; nothing else is added
                // before posting.
                var requestJsonString = JsonSerializer.Serialize(syncDevAuthorizationModel);

                logger.Info("【同步授权信息接口】请求 url：" + url + ", requestJsonString:" + requestJsonString);
                var result = await Commons.Utils.ApiUtil.Post(_httpClientFactory, url, requestJsonString);
                logger.Info("【同步授权信息接口】返回 result:" + result);

                // A null result makes Deserialize throw ArgumentNullException and malformed JSON
                // throws JsonException, and both end in the catch below; a literal "null" body
                // gives a null resUser and falls into the else branch.
                var resUser = JsonSerializer.Deserialize<ApiResult<SyncAuthorizationFirstModel>>(result);
                // success true with null data is logged separately from a reported failure, but
                // both leave the return value null.
                if (resUser != null && resUser.success)
                {
                    syncAuthorizationFirstModel = resUser.data;
                    if (syncAuthorizationFirstModel == null)
                    {
                        logger.Error("【同步授权信息接口】获取data数据为空");
                    }
                }
                else
                {
                    // When the envelope itself is missing, a fixed fallback message is logged in
                    // place of the server's message.
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    logger.Error("【同步授权信息接口】接口异常 返回错误信息：" + message);
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged; the method still returns whatever was assigned
                // before it, which is null here.
                logger.Error(ex, "【同步授权信息接口】方法Exception");
            }
            return syncAuthorizationFirstModel;
        }
        #endregion

        #region 同步授权设备已用点数并获取授权信息
        /// <summary>
        /// 同步授权设备已用点数
        /// </summary>
        /// <param name="authorizationNumber">授权编码</param>
        /// <param name="usedPoints">已扣除点数</param>
        /// <returns></returns>
        public async Task<TP_DevInfoModel> SyncDevInfoUsedPoints(string authorizationNumber, int usedPoints)
        {
            // Same request shape and token as GetSyncAuthorizationFirstModel; only the endpoint
            // key and the data type read back (TP_DevInfoModel) differ.
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_SyncDevInfo];

            TP_DevInfoModel tp_DevInfoModel = null;
            if (string.IsNullOrEmpty(url)) { logger.Error("【同步授权设备已用点数接口】请求地址未配置"); return tp_DevInfoModel; }

            try
            {
                var channelNo = Common.GetChannelNo();

                DateTime dt = DateTime.Now;
                var clientDateTime = dt.ToString("yyyyMMddHHmmssfff");
                var token = ToMd5(authorizationNumber, usedPoints, clientDateTime, channelNo);
                var syncDevAuthorizationModel = new SyncDevAuthorizationModel() { token = token, authorizationNumber = authorizationNumber, clientDateTime = clientDateTime, usedPoints = usedPoints, channelNo = channelNo };
                var requestJsonString = JsonSerializer.Serialize(syncDevAuthorizationModel);

                logger.Info("【同步授权设备已用点数接口】请求 url：" + url + ", requestJsonString:" + requestJsonString);
                var result = await Commons.Utils.ApiUtil.Post(_httpClientFactory, url, requestJsonString);
                logger.Info("【同步授权设备已用点数接口】返回 result:" + result);

                var resUser = JsonSerializer.Deserialize<ApiResult<TP_DevInfoModel>>(result);
                if (resUser != null && resUser.success)
                {
                    tp_DevInfoModel = resUser.data;
                    if (tp_DevInfoModel == null)
                    {
                        logger.Error("【同步授权设备已用点数接口】获取data数据为空");
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    logger.Error("【同步授权设备已用点数接口】接口异常 返回错误信息：" + message);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "【同步授权设备已用点数接口】方法Exception");
            }
            return tp_DevInfoModel;
        }
        #endregion

        #region 同步授权设备已用点数并获取授权信息  SyncAuthorizationModel
        /// <summary>
        /// 同步授权设备已用点数 
        /// </summary>
        /// <param name="authorizationNumber">授权编码</param>
        /// <param name="usedPoints">已扣除点数</param>
        /// <returns></returns>
        public async Task<SyncAuthorizationModel> GetSyncAuthorizationModel(string authorizationNumber, int usedPoints)
        {
            // A third variant of the points-sync call with its own endpoint key and
            // SyncAuthorizationModel as result; request building and error handling match the two
            // methods above.
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_SyncAuthorization];

            SyncAuthorizationModel SyncAuthorizationModel = null;
            if (string.IsNullOrEmpty(url)) { logger.Error("【同步授权设备已用点数】请求地址未配置"); return SyncAuthorizationModel; }

            try
            {
                var channelNo = Common.GetChannelNo();

                DateTime dt = DateTime.Now;
                var clientDateTime = dt.ToString("yyyyMMddHHmmssfff");
                var token = ToMd5(authorizationNumber, usedPoints, clientDateTime, channelNo);
                var syncDevAuthorizationModel = new SyncDevAuthorizationModel() { token = token, authorizationNumber = authorizationNumber, clientDateTime = clientDateTime, usedPoints = usedPoints, channelNo = channelNo };
                var requestJsonString = JsonSerializer.Serialize(syncDevAuthorizationModel);

                logger.Info("【同步授权设备已用点数】请求 url：" + url + ", requestJsonString:" + requestJsonString);
                var result = await Commons.Utils.ApiUtil.Post(_httpClientFactory, url, requestJsonString);
                logger.Info("【同步授权设备已用点数】返回 result:" + result);

                var resUser = JsonSerializer.Deserialize<ApiResult<SyncAuthorizationModel>>(result);
                if (resUser != null && resUser.success)
                {
                    SyncAuthorizationModel = resUser.data;
                    if (SyncAuthorizationModel == null)
                    {
                        logger.Error("【同步授权设备已用点数】获取data数据为空");
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    logger.Error("【同步授权设备已用点数】接口异常 返回错误信息：" + message);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "【同步授权设备已用点数】方法Exception");
            }
            return SyncAuthorizationModel;
        }
        #endregion

        #region 设备与套餐服务是否成功授权接口
        /// <summary>
        /// 设备与套餐服务成功授权接口
        /// </summary>
        /// <param name="authorizationNumber">授权编码</param>
        /// <param name="productNoList">套餐编码</param>
        /// <returns></returns>
        public async Task<SyncDevAndDevAuthReturnModel> SyncDevAndDevAuthAfterPaied(string authorizationNumber, List<string> productNoList)
        {
            // The points-free package sync: its token has no timestamp, only the authorization
            // number and a value derived from the product list.
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_SyncDevAndDevAuth];

            SyncDevAndDevAuthReturnModel syncDevAndDevAuthReturnModel = null;
            if (string.IsNullOrEmpty(url)) { logger.Error("【套餐与设备同步服务接口】请求地址未配置"); return syncDevAndDevAuthReturnModel; }

            try
            {
                // A null productNoList or an empty one throws inside ToMd5, before anything is
                // sent, and is handled by the catch below.
                var token = ToMd5(authorizationNumber, productNoList);

                // Product numbers go into the body comma-joined in their given order, while the
                // token uses a sorted pick, so reordering the list changes the body but not the
                // token.
                var syncDevAndDevAuthModel = new SyncDevAndDevAuthModel() { token = token, authorizationNumber = authorizationNumber, productNos = string.Join(",", productNoList) };
                var requestJsonString = JsonSerializer.Serialize(syncDevAndDevAuthModel);

                logger.Info("【套餐与设备同步服务接口】请求 url：" + url + ", requestJsonString:" + requestJsonString);
                var result = await Commons.Utils.ApiUtil.Post(_httpClientFactory, url, requestJsonString);
                logger.Info("【套餐与设备同步服务接口】返回 result:" + result);

                var resUser = JsonSerializer.Deserialize<ApiResult<SyncDevAndDevAuthReturnModel>>(result);
                if (resUser != null && resUser.success)
                {
                    syncDevAndDevAuthReturnModel = resUser.data;
                    if (syncDevAndDevAuthReturnModel == null)
                    {
                        logger.Error("【套餐与设备同步服务接口】获取data数据为空");
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    logger.Error("【套餐与设备同步服务接口】接口异常 返回错误信息：" + message);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "【套餐与设备同步服务接口】方法Exception");
            }
            return syncDevAndDevAuthReturnModel;
        }
        #endregion

        #region 获取上次续费支付信息
        /// <summary>
        /// 获取上次续费支付信息
        /// </summary>
        /// <param name="authorizationNumber"></param>
        /// <returns></returns>
        public async Task<List<PayRecordModel>> GetPayRecordList(string authorizationNumber)
        {
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_PayRecord];

            List<PayRecordModel> payRecordModels = null;
            // Unlike the POST methods, this GET variant has no timestamp in its token.
            if (string.IsNullOrEmpty(url)) { logger.Error("【支付内容查询接口】请求地址未配置"); return payRecordModels; }

            try
            {
                // The last non-empty path segment of the configured URL is the key mixed into the
                // token; a URL ending in "/Auth/PayRecord/" yields "PayRecord".
                var md5 = System.Linq.Enumerable.Last(url.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
                var token = ToTokenMd5(authorizationNumber, md5);
                // Both values are appended as they are after a literal "?", so the token travels
                // in the query string instead of a JSON body.
                url = url + "?AuthorizationNumber=" + authorizationNumber + "&token=" + token;

                logger.Info("【支付内容查询接口】请求 url：" + url);
                var result = await Commons.Utils.ApiUtil.Get(_httpClientFactory, url);
                logger.Info("【支付内容查询接口】返回 result:" + result);

                // data is a list here; an empty list counts as success and is returned, and only a
                // null list is logged.
                var resUser = JsonSerializer.Deserialize<ApiResult<List<PayRecordModel>>>(result);
                if (resUser != null && resUser.success)
                {
                    payRecordModels = resUser.data;
                    if (payRecordModels == null)
                    {
                        logger.Error("【支付内容查询接口】获取data数据为空");
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    logger.Error("【支付内容查询接口】接口异常 返回错误信息：" + message);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "【支付内容查询接口】方法Exception");
            }
            return payRecordModels;
        }
        #endregion

        #region 下单及续费接口
        /// <summary>
        /// 下单及续费接口
        /// </summary>
        /// <param name="postPayModel"></param>
        /// <returns></returns>
        public async Task<(PostPayReturnModel? postPayModel, string errorMsg)> PostWXPay(PostPayModel postPayModel)
        {
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_WXPay];

            // Unlike the methods above, this one reports why it failed. errorMsg stays empty on
            // success and holds a message when the URL is missing, data is empty, the service
            // reports failure or an exception occurs.
            PostPayReturnModel? returnModel = null;
            var errorMsg = string.Empty;
            if (string.IsNullOrEmpty(url)) { errorMsg = "下单及续费接口地址未配置"; logger.Error(errorMsg); return (returnModel, errorMsg); }

            try
            {
                // The timestamp here is Unix seconds in UTC, not the local 17-digit clock string
                // used by the points-sync calls.
                var dt = DateTimeOffset.UtcNow;
                var unix = dt.ToUnixTimeSeconds();
                var timestamp = unix.ToString();
                // ToMd5 reads only ActualPayPrice, Id, DeviceId and ChannelNo, so computing the
                // token before token and timestamp are written back does not change the digest.
                var token = ToMd5(postPayModel, timestamp);
                // The caller's PostPayModel is changed in place: after the call it still carries
                // the token and timestamp that were sent, and the serialization below includes
                // both.
                postPayModel.token = token;
                postPayModel.timestamp = timestamp;
                var requestJsonString = JsonSerializer.Serialize(postPayModel);

                logger.Info("【下单及续费接口】请求 url：" + url + ", requestJsonString:" + requestJsonString);
                var result = await Commons.Utils.ApiUtil.Post(_httpClientFactory, url, requestJsonString);
                logger.Info("【下单及续费接口】返回 result:" + result);

                var resUser = JsonSerializer.Deserialize<ApiResult<PostPayReturnModel>>(result);
                if (resUser != null && resUser.success)
                {
                    // On success errorMsg stays string.Empty, which is how callers can tell a
                    // usable result apart from a failure.
                    returnModel = resUser.data;
                    if (returnModel == null)
                    {
                        errorMsg = "获取data数据为空";
                        logger.Error(errorMsg);
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    errorMsg = "接口异常 返回错误信息：" + message;
                    logger.Error(errorMsg);
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message reaches the caller; the full exception with its stack goes to
                // the log.
                errorMsg = "报错异常：" + ex.Message;
                logger.Error(ex, "【下单及续费接口】方法Exception");
            }
            return (returnModel, errorMsg);
        }
        #endregion

        #region 查询微信支付订单状态
        /// <summary>
        /// 查询微信支付订单状态
        /// </summary>
        /// <param name="queryModel"></param> 
        /// <returns></returns>
        public async Task<(QueryWXOrderOrCloseReturnModel? queryModel, string errorMsg)> QueryWXOrderOrClose(QueryWXOrderOrCloseModel queryModel)
        {
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_WXQueryOrder];

            QueryWXOrderOrCloseReturnModel? returnModel = null;
            var errorMsg = string.Empty;
            if (string.IsNullOrEmpty(url)) { errorMsg = "查询微信支付订单状态接口地址未配置"; logger.Error(errorMsg); return (returnModel, errorMsg); }

            try
            {
                // Only null is rejected; an empty OrderNo passes on to the token. The Id is cut to
                // its last four characters in ToMd5, so an Id shorter than four characters throws
                // and ends in the catch.
                if (queryModel.OrderNo == null)
                {
                    errorMsg = "内部订单号为空！";
                    logger.Error("内部订单号为空！");
                    return (null, errorMsg);
                }

                var dt = DateTimeOffset.UtcNow;
                var unix = dt.ToUnixTimeSeconds();
                var timestamp = unix.ToString();
                // The token mixes the order number, the last four characters of Id and the
                // Unix-seconds timestamp.
                var token = ToMd5(queryModel.OrderNo, queryModel.Id, timestamp);
                // As in PostWXPay, the passed-in model is modified before serialization, so its
                // token and timestamp remain set after the call.
                queryModel.token = token;
                queryModel.timestamp = timestamp;
                var requestJsonString = JsonSerializer.Serialize(queryModel);
                logger.Info("【查询微信支付订单状态】请求 url：" + url + ", requestJsonString:" + requestJsonString);
                var result = await Commons.Utils.ApiUtil.Post(_httpClientFactory, url, requestJsonString);
                logger.Info("【查询微信支付订单状态】返回 result:" + result);

                var resUser = JsonSerializer.Deserialize<ApiResult<QueryWXOrderOrCloseReturnModel>>(result);
                if (resUser != null && resUser.success)
                {
                    returnModel = resUser.data;
                    if (returnModel == null)
                    {
                        errorMsg = "获取data数据为空";
                        logger.Error(errorMsg);
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    errorMsg = "接口异常 返回错误信息：" + message;
                    logger.Error(errorMsg);
                }
            }
            catch (Exception ex)
            {
                errorMsg = "报错异常：" + ex.Message;
                logger.Error(ex, "【查询微信支付订单状态】方法Exception");
            }
            return (returnModel, errorMsg);
        }
        #endregion

        #region 取消订单
        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="queryModel"></param> 
        /// <returns></returns>
        public async Task<(CloseWXOrderReturnModel? queryModel, string errorMsg)> CloseWXOrder(QueryWXOrderOrCloseModel queryModel)
        {
            // Same request model, OrderNo check and token as QueryWXOrderOrClose; only the
            // endpoint key and the CloseWXOrderReturnModel result differ.
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_WXCloseOrder];

            CloseWXOrderReturnModel? returnModel = null;
            var errorMsg = string.Empty;
            if (string.IsNullOrEmpty(url)) { errorMsg = "取消订单接口地址未配置"; logger.Error(errorMsg); return (returnModel, errorMsg); }

            try
            {
                if (queryModel.OrderNo == null)
                {
                    errorMsg = "内部订单号为空！";
                    logger.Error(errorMsg);
                    // Returns before any request is made; the returned model is null and the
                    // message is the one just logged.
                    return (null, errorMsg);
                }

                var dt = DateTimeOffset.UtcNow;
                var unix = dt.ToUnixTimeSeconds();
                var timestamp = unix.ToString();
                var token = ToMd5(queryModel.OrderNo, queryModel.Id, timestamp);
                queryModel.token = token;
                queryModel.timestamp = timestamp;
                var requestJsonString = JsonSerializer.Serialize(queryModel);
                logger.Info("【取消订单】请求 url：" + url + ", requestJsonString:" + requestJsonString);
                var result = await Commons.Utils.ApiUtil.Post(_httpClientFactory, url, requestJsonString);
                logger.Info("【取消订单】返回 result:" + result);

                var resUser = JsonSerializer.Deserialize<ApiResult<CloseWXOrderReturnModel>>(result);
                if (resUser != null && resUser.success)
                {
                    returnModel = resUser.data;
                    if (returnModel == null)
                    {
                        errorMsg = "获取data数据为空";
                        logger.Error(errorMsg);
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    errorMsg = "接口异常 返回错误信息：" + message;
                    logger.Error(errorMsg);
                }
            }
            catch (Exception ex)
            {
                errorMsg = "报错异常：" + ex.Message;
                logger.Error(ex, "【取消订单】方法Exception");
            }
            return (returnModel, errorMsg);
        }
        #endregion


        #region 获取可续费软件列表信息
        /// <summary>
        /// 获取可续费的套餐数据
        /// </summary>
        /// <param name="authorizationNumber"></param>
        /// <returns></returns>
        public async Task<ProductModel> GetProductInfo(string authorizationNumber)
        {
            // Builds its request the same way as GetPayRecordList and reads a single ProductModel
            // as data.
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_ProductInfo];

            ProductModel product = null;
            if (string.IsNullOrEmpty(url)) { logger.Error("【获取可续费套餐数据】请求地址未配置"); return product; }

            try
            {
                // The key is again the last non-empty path segment of the configured URL.
                var md5 = System.Linq.Enumerable.Last(url.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
                var token = ToTokenMd5(authorizationNumber, md5);
                url = url + "?AuthorizationNumber=" + authorizationNumber + "&token=" + token;

                logger.Info("【获取可续费套餐数据】请求 url：" + url);
                var result = await Commons.Utils.ApiUtil.Get(_httpClientFactory, url);
                logger.Info("【获取可续费套餐数据】返回 result:" + result);

                var resUser = JsonSerializer.Deserialize<ApiResult<ProductModel>>(result);
                if (resUser != null && resUser.success)
                {
                    product = resUser.data;
                    if (product == null)
                    {
                        logger.Error("【获取可续费套餐数据】获取data数据为空");
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    logger.Error("【获取可续费套餐数据】接口异常 返回错误信息：" + message);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "【获取可续费套餐数据】方法Exception");
            }
            return product;
        }
        #endregion

        #region 获取最新OCS应用成套更新包数据信息
        /// <summary>
        /// 获取最新OCS应用成套更新包数据信息
        /// </summary>
        /// <param name="productNo"></param>
        /// <returns></returns>
        public async Task<ProductModel> GetOneProductInfo(string productNo)
        {
            // Looks up one product by its number instead of by authorization number.
            var url = string.Empty + System.Configuration.ConfigurationManager.AppSettings[AppSettingField.Auth_BaseAddrees_Auth_OneProductInfo];

            ProductModel product = null;
            if (string.IsNullOrEmpty(url)) { logger.Error("【获取最新OCS应用成套更新包数据】请求地址未配置"); return product; }

            try
            {
                var md5 = System.Linq.Enumerable.Last(url.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
                // The two-string ToMd5 overload computes the same digest as ToTokenMd5, with
                // productNo standing where the authorization number would be.
                var token = ToMd5(productNo, md5);
                // The query parameter is ProductNo rather than AuthorizationNumber, and it is
                // appended as is.
                url = url + "?ProductNo=" + productNo + "&token=" + token;

                logger.Info("【获取最新OCS应用成套更新包数据】请求 url：" + url);
                var result = await Commons.Utils.ApiUtil.Get(_httpClientFactory, url);
                logger.Info("【获取最新OCS应用成套更新包数据】返回 result:" + result);

                var resUser = JsonSerializer.Deserialize<ApiResult<ProductModel>>(result);
                if (resUser != null && resUser.success)
                {
                    product = resUser.data;
                    if (product == null)
                    {
                        logger.Error("【获取最新OCS应用成套更新包数据】获取data数据为空");
                    }
                }
                else
                {
                    var message = resUser != null ? resUser.message : "授权系统接口异常";
                    logger.Error("【获取最新OCS应用成套更新包数据】接口异常 返回错误信息：" + message);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "【获取最新OCS应用成套更新包数据】方法Exception");
            }
            return product;
        }
        #endregion

        #region Md5加密
        /// <summary>
        /// Md5加密 AuthorizationNo + usedPoints + dateTime片段 + ChannelNo
        /// </summary>
        /// <returns></returns>
        private static string ToMd5(string authorizationNo, int usedPoints, string dateTime, string? channelNo)
        {
            // Used points above 10000 are shortened to their first two and last two digits, so
            // 123456 gives "1256". Values up to and including 10000, zero and negatives are used
            // whole, so 10000 stays "10000".
            var point = string.Empty;
            if (usedPoints > 10000)
            {
                var usedPoints_s = usedPoints.ToString();
                point = usedPoints_s.Substring(0, 2) + usedPoints_s.Substring(usedPoints_s.Length - 2, 2);
            }
            else
            {
                point = usedPoints.ToString();
            }
            // From the clock string it takes the characters at indexes 2–7 (two-digit year, month
            // and day), index 9 (second hour digit), index 12 (first seconds digit) and index 15
            // (middle millisecond digit). A string shorter than 16 characters throws
            // ArgumentOutOfRangeException.
            return Commons.Security.Md5.md5(authorizationNo + point + dateTime.Substring(2, 6)
                        + dateTime.Substring(9, 1) + dateTime.Substring(12, 1)
                        + dateTime.Substring(15, 1) + (channelNo ?? Sc.VALUE_PREFIX), 16);
        }
        /// <summary>
        /// Takes one string from the product list that does not depend on the list's order, then
        /// digests authorization number + that string.
        /// </summary>
        private static string ToMd5(string authorizationNo, List<string> productNos)
        {
            var pro_no = string.Empty;
            if (productNos.Count >= 2)
            {
                // Sorts descending and takes index Count / 2. For three entries ["A1","C3","B2"],
                // sorted ["C3","B2","A1"], index 1 is "B2"; with two entries index 1 is the
                // smaller one. That entry's characters are then ordered descending and passed to
                // toString.
                pro_no = System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderByDescending(productNos, s => s))[productNos.Count / 2], s => s).toString();
            }
            else
            {
                // A single entry has its characters ordered the same way; an empty list throws on
                // productNos[0].
                pro_no = System.Linq.Enumerable.OrderByDescending(productNos[0], s => s).toString();
            }
            return Commons.Security.Md5.md5(authorizationNo + pro_no, 16);
        }
        /// <summary>
        /// The URL-segment key comes first and the second value is appended after it, unlike the
        /// other overloads where the authorization, order or device number leads.
        /// </summary>
        private static string ToMd5(string authorizationNo, string md5)
        {
            return Commons.Security.Md5.md5(md5 + authorizationNo, 16);
        }
        /// <summary>
        /// Same computation as the two-string ToMd5 overload: key first, then the authorization
        /// number.
        /// </summary>
        private static string ToTokenMd5(string authorizationNo, string md5)
        {
            return Commons.Security.Md5.md5(md5 + authorizationNo, 16);
        }
        private static string ToMd5(PostPayModel payModel, string times)
        {
            var prefix = string.Empty;
            // The price text has every Sc.VALUE_POINT_SYMBOL replaced by Sc.VALUE_PREFIX and its
            // trailing '0' characters trimmed before the length test.
            var nums = payModel.ActualPayPrice.ToString().Replace(Sc.VALUE_POINT_SYMBOL, Sc.VALUE_PREFIX).TrimEnd('0');
            // More than four characters keep the first two and last two, so "123456" becomes
            // "1256". Four or fewer are padded right with '0' to four, so "12" becomes "1200".
            if (nums.Length > 4)
            {
                prefix = nums.Substring(0, 2) + nums.Substring(nums.Length - 2, 2);
            }
            else
            {
                prefix = nums.PadRight(4, '0');
            }
            var next = string.Empty;
            var len = payModel.Id.Length;
            // Takes the last four characters of the Id; an Id shorter than four characters throws
            // ArgumentOutOfRangeException, which PostWXPay catches.
            next = payModel.Id.Substring(len - 4, 4);
            // The digest input order is DeviceId, price part, Id tail, timestamp, ChannelNo.
            return Commons.Security.Md5.md5(payModel.DeviceId + prefix + next + times + payModel.ChannelNo, 16);
        }
        private static string ToMd5(string authorizationNo, string id, string timestamp)
        {
            var len = id.Length;
            // Callers pass the order number as authorizationNo and the model's Id as id, so the
            // digest covers order number + last four characters of Id + timestamp; an id shorter
            // than four characters throws here.
            string last = id.Substring(len - 4, 4);
            return Commons.Security.Md5.md5(authorizationNo + last + timestamp, 16);
        }
        #endregion
    }
}
