/*
 * Implements IPayRecordService as a thin layer over PayRecordData: every method passes its
 * arguments through unchanged and hands back the data object's task or result, adding no
 * validation, caching or awaiting of its own. Callers therefore see exactly the data layer's
 * outcomes, including its failures.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiteRa.Authorization;
using EVVEZO_Interface.Authorization;
using BriveVel.Authorization;
using BriveVel.Entities;

namespace ElroTo.Authorization
{
    public class PayRecordService : IPayRecordService
    {
        /// <summary>
        /// Sole collaborator, set once in the constructor and shared by all methods; it must not be
        /// null.
        /// </summary>
        private readonly PayRecordData _payRecordData;

        public PayRecordService(PayRecordData payRecordData)
        {
            _payRecordData = payRecordData;
        }

        public Task<List<PayRecord>> GetAllListAsync()
        {
            return _payRecordData.GetAllListAsync();
        }

        public Task<List<string>> GetAllIdList()
        {
            return _payRecordData.GetAllIdList();
        }

        public Task<int> AddModelListAsync(List<PayRecord> modelList)
        {
            return _payRecordData.AddModelListAsync(modelList);
        }

        public Task<int> AddAsync(PayRecord model)
        {
            return _payRecordData.AddAsync(model);
        }

        /// <summary>
        /// Because the method is not async, an exception thrown synchronously by the data call
        /// escapes right here instead of being stored in the returned task; the nullable payTime is
        /// passed on as is.
        /// </summary>
        public Task WXPaySucceed(string id, DateTime? payTime, string payNo)
        {
            return _payRecordData.WXPaySucceed(id, payTime, payNo);
        }

        public Task WXPayClosed(string id, DateTime? payCloseTime)
        {
            return _payRecordData.WXPayClosed(id, payCloseTime);
        }

        public Task<int> GetNotCompleteCountAsync()
        {
            return _payRecordData.GetNotCompleteCountAsync();
        }

        public Task<List<QueryWXOrderOrCloseModel>> GetNotCompleteListAsync()
        {
            return _payRecordData.GetNotCompleteListAsync();
        }

        public Task<string> GetProductNoById(string id)
        {
            return _payRecordData.GetProductNoById(id);
        }

        public Task<PayRecord> GetOneById(string id)
        {
            return _payRecordData.GetOneById(id);
        }

        public Task<int> PendingCountByProductNo(string productNo)
        {
            return _payRecordData.PendingCountByProductNo(productNo);
        }

        public Task<string> GetLastContactInfo()
        {
            return _payRecordData.GetLastContactInfo();
        }
    }
}
