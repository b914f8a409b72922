/*
 * Auditee entry pairing a person ID with a free-text note; PersonID (Order 4) follows Note (2) on
 * the wire.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditeeContract
    {
        [DataMember(Order = 4)]
        public int PersonID { get; set; }

        [DataMember(Order = 2)]
        public string Note { get; set; }
    }
}
