using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    /// <summary>
    /// ScopeItemID is the ID of the scope object of type ScopeItemType.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditScopeItemContract
    {
        [DataMember(Order = 20)]
        public int ScopeItemID { get; set; }

        [DataMember(Order = 15)]
        public ScopeItemTypeContract ScopeItemType { get; set; }

        [DataMember(Order = 10)]
        public bool IsPlanned { get; set; }

        [DataMember(Order = 5)]
        public bool IsActual { get; set; }
    }
}
