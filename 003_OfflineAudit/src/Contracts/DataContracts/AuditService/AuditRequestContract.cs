/*
 * Asks for one audit by ID together with an IncludeHistoricalAudits flag; the flag, at Order 5, is
 * written before AuditID.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditRequestContract
    {
        [DataMember(Order = 10)]
        public int AuditID { get; set; }

        [DataMember(Order = 5)]
        public bool IncludeHistoricalAudits { get; set; }
    }
}
