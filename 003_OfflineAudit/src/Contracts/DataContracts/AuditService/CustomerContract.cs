using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    /// <summary>
    /// Lookup entry. A null ParentID marks a root entry.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class CustomerContract
    {
        [DataMember(Order = 15)]
        public int ID { get; set; }

        [DataMember(Order = 10)]
        public string Name { get; set; }

        [DataMember(Order = 5)]
        public int? ParentID { get; set; }
    }
}
