/*
 * Reads and writes PayRecord rows through the injected SqlSugarClient. Each method builds one
 * query and returns its task, so callers await the database work. Payment status changes touch
 * only their own columns, and pending-order queries filter on PendingPayment. The last-contact
 * lookup sorts in memory.
 */
using SqlSugar;
using BriveVel.Authorization;
using BriveVel.Commons;
using BriveVel.Entities;

namespace MiteRa.Authorization;

/// <summary>
/// 充值订单
/// </summary>
public class PayRecordData
{
    /// <summary>
    /// Supplied by the caller and shared by all methods; this class never creates or disposes it.
    /// </summary>
    private readonly SqlSugarClient db;

    public PayRecordData(SqlSugarClient _db)
    {
        db = _db;
    }

    public Task<List<PayRecord>> GetAllListAsync()
    {
        return db.Queryable<PayRecord>().ToListAsync();
    }

    public Task<List<string>> GetAllIdList()
    {
        return db.Queryable<PayRecord>().Select(a => a.Id).ToListAsync();
    }

    public Task<int> AddModelListAsync(List<PayRecord> modelList)
    {
        return db.Insertable(modelList).ExecuteCommandAsync();
    }

    public Task<int> AddAsync(PayRecord model)
    {
        return db.Insertable(model).ExecuteCommandAsync();
    }

    /// <summary>
    /// 支付成功
    /// </summary>
    public Task WXPaySucceed(string id, DateTime? payTime, string payNo)
    {
        // Sets only status, pay time and pay number; an id with no row changes nothing.
        return db.Updateable<PayRecord>()
            .SetColumns(a => new PayRecord { PayStatus = (int)PayStatusEnum.Paid, PayTime = payTime, PayNo = payNo })
            .Where(a => a.Id == id)
            .ExecuteCommandAsync();
    }

    /// <summary>
    /// 订单关闭
    /// </summary>
    public Task WXPayClosed(string id, DateTime? payCloseTime)
    {
        return db.Updateable<PayRecord>()
            .SetColumns(a => new PayRecord { PayStatus = (int)PayStatusEnum.Cancled, PayCloseTime = payCloseTime })
            .Where(a => a.Id == id)
            .ExecuteCommandAsync();
    }

    public Task<int> GetNotCompleteCountAsync()
    {
        return db.Queryable<PayRecord>().CountAsync(a => a.PayStatus == (int)PayStatusEnum.PendingPayment);
    }

    public Task<List<QueryWXOrderOrCloseModel>> GetNotCompleteListAsync()
    {
        // Returns only the Id and OrderNo of pending orders, with no ordering applied.
        return db.Queryable<PayRecord>().Where(a => a.PayStatus == (int)PayStatusEnum.PendingPayment)
            .Select(a => new QueryWXOrderOrCloseModel { Id = a.Id, OrderNo = a.OrderNo }).ToListAsync();
    }

    public Task<string> GetProductNoById(string id)
    {
        return db.Queryable<PayRecord>().Where(a => a.Id == id).Select(a => a.ProductNo).FirstAsync();
    }

    public Task<PayRecord> GetOneById(string id)
    {
        return db.Queryable<PayRecord>().Where(a => a.Id == id).FirstAsync();
    }

    public Task<int> PendingCountByProductNo(string productNo)
    {
        // Counts only pending orders for the given product, so one paid and two pending rows for
        // it give 2.
        return db.Queryable<PayRecord>().CountAsync(a => a.PayStatus == (int)PayStatusEnum.PendingPayment && a.ProductNo == productNo);
    }

    /// <summary>
    /// 最近一次下单留下的联系方式
    /// </summary>
    public async Task<string> GetLastContactInfo()
    {
        // Empty contacts are filtered in the query but sorting happens in memory, so every row
        // with a contact is loaded. Of two rows, the later CreateTime wins, and no rows gives
        // null.
        var list = await db.Queryable<PayRecord>().Where(a => !string.IsNullOrEmpty(a.ContactInfo)).ToListAsync();
        return list.OrderByDescending(a => a.CreateTime).FirstOrDefault()?.ContactInfo;
    }
}
