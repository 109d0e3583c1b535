/*
 * Declares storage for payment orders: reading and adding them, marking them paid or closed,
 * counting and listing pending ones, and the last contact text. PayRecordData has members with the
 * same signatures.
 */
using BriveVel.Authorization;
using BriveVel.Entities;

namespace EVVEZO_Interface.Authorization
{
    /// <summary>
    /// 充值订单服务
    /// </summary>
    public interface IPayRecordService
    {
        Task<List<PayRecord>> GetAllListAsync();
        Task<List<string>> GetAllIdList();
        Task<int> AddModelListAsync(List<PayRecord> modelList);
        Task<int> AddAsync(PayRecord model);
        Task WXPaySucceed(string id, DateTime? payTime, string payNo);
        Task WXPayClosed(string id, DateTime? payCloseTime);
        Task<int> GetNotCompleteCountAsync();
        /// <summary>
        /// AuthMenu opens one payment dialog for each returned order, in list order.
        /// </summary>
        Task<List<QueryWXOrderOrCloseModel>> GetNotCompleteListAsync();
        Task<string> GetProductNoById(string id);
        Task<PayRecord> GetOneById(string id);
        Task<int> PendingCountByProductNo(string productNo);
        Task<string> GetLastContactInfo();
    }
}
