/*
 * Just an ID and a name; Name (Order 5) is written before ID (Order 10).
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class RiskContract
    {
        [DataMember(Order = 10)]
        public int ID { get; set; }

        [DataMember(Order = 5)]
        public string Name { get; set; }
    }
}
