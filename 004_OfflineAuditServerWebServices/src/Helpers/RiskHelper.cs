/*
 * Fetches risks, hazard registers and asset registers from the risk API and converts each one to
 * its wire contract. Each method checks ApiOnline on its own request before calling GetAll, so an
 * offline API gives an empty list and no fetch.
 */
using System.Collections.Generic;
using System.Linq;
using Bacchus.BusinessObjects.Risk;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.Server.WebServices.DataContractTranslator;

namespace OfflineAudit.Server.WebServices.Helpers
{
    /// <summary>
    /// All risks and registers from the risk API, as lists built at once (empty when the API is
    /// offline).
    /// </summary>
    public static class RiskHelper
    {
        public static IEnumerable<RiskContract> GetRisks()
        {
            var request = new RiskRequest();
            // ToList fetches and converts at once, so enumerating the result later makes no
            // further API call.
            return request.ConnectionProvider.ApiOnline ? request.GetAll().Select(r => r.GetRiskContract()).ToList() : new List<RiskContract>();
        }

        public static IEnumerable<HazardRegisterContract> GetHazardRegisters()
        {
            var request = new HazardRegisterRequest();
            return request.ConnectionProvider.ApiOnline ? request.GetAll().Select(r => r.GetHazardRegisterContract()).ToList() : new List<HazardRegisterContract>();
        }

        public static IEnumerable<AssetRegisterContract> GetAssetRegisters()
        {
            var request = new AssetRegisterRequest();
            return request.ConnectionProvider.ApiOnline ? request.GetAll().Select(r => r.GetAssetRegisterContract()).ToList() : new List<AssetRegisterContract>();
        }
    }
}
