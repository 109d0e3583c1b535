/*
 * Reads authorization rows of TP_DevAuthorization through the one SqlSugarClient given to the
 * constructor, which every method uses. The queries return all rows, the rows of one product type,
 * rows whose ProductNo is or is not in a list, whether a product is enabled, and the latest end
 * time of the duration-sale rows. Only the end-time method loads the rows first and takes its
 * maximum with LINQ over the returned list.
 */
using SqlSugar;
using BriveVel.Authorization;
using BriveVel.Commons;
using BriveVel.Entities;

namespace MiteRa.Authorization;

/// <summary>
/// 授权记录表
/// </summary>
public class TP_DevAuthorizationData
{
    private readonly SqlSugarClient db;

    public TP_DevAuthorizationData(SqlSugarClient _db)
    {
        db = _db;
    }

    public Task<List<TP_DevAuthorization>> GetAllDataAsync()
    {
        return db.Queryable<TP_DevAuthorization>().ToListAsync();
    }

    public Task<List<TP_DevAuthorization>> GetDataByProductTypeAsync(int productType)
    {
        return db.Queryable<TP_DevAuthorization>().Where(a => a.ProductType == productType).ToListAsync();
    }

    /// <summary>
    /// 时长授权的最大截止时间，没有时长授权时为null
    /// </summary>
    public async Task<DateTime?> GetMaxDurationEndTimeAsync()
    {
        var list = await db.Queryable<TP_DevAuthorization>().Where(a => a.ProductType == (int)ProductTypeEnum.DurationSale).ToListAsync();
        // The null for no rows depends on the end time being nullable: Enumerable.Max over
        // nullable values gives null for an empty list and skips null entries, while over plain
        // DateTime it throws on an empty list.
        return list.Max(a => a.AuthorizationValidityEndTime);
    }

    /// <summary>
    /// 功能是否已开通
    /// </summary>
    public Task<bool> IsOpenFunctionAsync(string productNo)
    {
        // Only a row with this ProductNo and IsEnabled equal to 1 counts; a row with the product
        // but any other IsEnabled value reads as not opened.
        return db.Queryable<TP_DevAuthorization>().Where(a => a.ProductNo == productNo && a.IsEnabled == 1).AnyAsync();
    }

    public Task<List<TP_DevAuthorization>> GetDataByProductNoListAsync(List<string> productNoList)
    {
        // An empty productNoList matches no rows here, while the negated test in the next method
        // then matches every row.
        return db.Queryable<TP_DevAuthorization>().Where(a => productNoList.Contains(a.ProductNo)).ToListAsync();
    }

    public Task<List<TP_DevAuthorizationModel>> GetModelListNotInProductNoListAsync(List<string> productNoList)
    {
        // Ten columns are copied into the model, and any other column of the row is left out.
        return db.Queryable<TP_DevAuthorization>().Where(a => !productNoList.Contains(a.ProductNo))
            .Select(a => new TP_DevAuthorizationModel
            {
                DeviceId = a.DeviceId,
                ProductNo = a.ProductNo,
                ProductType = a.ProductType,
                ProductName = a.ProductName,
                PurchasePoints = a.PurchasePoints,
                AdjustPoints = a.AdjustPoints,
                AuthPoints = a.AuthPoints,
                AuthorizationValidityBeginTime = a.AuthorizationValidityBeginTime,
                AuthorizationValidityEndTime = a.AuthorizationValidityEndTime,
                IsEnabled = a.IsEnabled
            }).ToListAsync();
    }
}
