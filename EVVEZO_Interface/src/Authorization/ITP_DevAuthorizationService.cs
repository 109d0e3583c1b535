/*
 * Declares reads over the device authorization records: all rows, rows by product type or product
 * numbers, the latest duration end time and whether a product is open.
 */
using BriveVel.Authorization;
using BriveVel.Entities;

namespace EVVEZO_Interface.Authorization
{
    /// <summary>
    /// 授权记录服务
    /// </summary>
    public interface ITP_DevAuthorizationService
    {
        Task<List<TP_DevAuthorization>> GetAllDataAsync();
        /// <summary>
        /// productType is the int value of ProductTypeEnum, as AuthMenu passes it.
        /// </summary>
        Task<List<TP_DevAuthorization>> GetDataByProductTypeAsync(int productType);
        Task<DateTime?> GetMaxDurationEndTimeAsync();
        Task<bool> IsOpenFunctionAsync(string productNo);
        Task<List<TP_DevAuthorization>> GetDataByProductNoListAsync(List<string> productNoList);
        Task<List<TP_DevAuthorizationModel>> GetModelListNotInProductNoListAsync(List<string> productNoList);
    }
}
