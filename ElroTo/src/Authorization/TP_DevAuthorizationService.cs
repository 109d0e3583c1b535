/*
 * Serves device-authorization queries for the ITP_DevAuthorizationService contract by delegating
 * each one, with its arguments untouched, to a TP_DevAuthorizationData instance injected through
 * the constructor. No method awaits, filters or transforms results, so list contents, ordering and
 * null handling are those of the data layer.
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
    public class TP_DevAuthorizationService : ITP_DevAuthorizationService
    {
        private readonly TP_DevAuthorizationData _tP_DevAuthorizationData;

        public TP_DevAuthorizationService(TP_DevAuthorizationData tP_DevAuthorizationData)
        {
            _tP_DevAuthorizationData = tP_DevAuthorizationData;
        }

        public Task<List<TP_DevAuthorization>> GetAllDataAsync()
        {
            return _tP_DevAuthorizationData.GetAllDataAsync();
        }

        public Task<List<TP_DevAuthorization>> GetDataByProductTypeAsync(int productType)
        {
            return _tP_DevAuthorizationData.GetDataByProductTypeAsync(productType);
        }

        /// <summary>
        /// The nullable DateTime result is returned without substituting a default.
        /// </summary>
        public Task<DateTime?> GetMaxDurationEndTimeAsync()
        {
            return _tP_DevAuthorizationData.GetMaxDurationEndTimeAsync();
        }

        public Task<bool> IsOpenFunctionAsync(string productNo)
        {
            return _tP_DevAuthorizationData.IsOpenFunctionAsync(productNo);
        }

        /// <summary>
        /// The same list instance is handed on; this layer neither copies it nor checks it for null
        /// or emptiness.
        /// </summary>
        public Task<List<TP_DevAuthorization>> GetDataByProductNoListAsync(List<string> productNoList)
        {
            return _tP_DevAuthorizationData.GetDataByProductNoListAsync(productNoList);
        }

        public Task<List<TP_DevAuthorizationModel>> GetModelListNotInProductNoListAsync(List<string> productNoList)
        {
            return _tP_DevAuthorizationData.GetModelListNotInProductNoListAsync(productNoList);
        }
    }
}
