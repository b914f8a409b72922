/*
 * Carries a hazard register entry with the same members and Order values as AssetRegisterContract,
 * so both write ObjectType, Name, then ID.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class HazardRegisterContract
    {
        [DataMember(Order = 15)]
        public int ID { get; set; }

        [DataMember(Order = 10)]
        public string Name { get; set; }

        [DataMember(Order = 5)]
        public RiskRegisterObjectTypeContract ObjectType { get; set; }
    }
}
