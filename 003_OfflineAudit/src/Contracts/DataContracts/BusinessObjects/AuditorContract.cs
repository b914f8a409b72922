/*
 * Auditor entry with the same shape and Orders as AuditeeContract: a person ID and a note, with
 * Note written first.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditorContract
    {
        [DataMember(Order = 4)]
        public int PersonID { get; set; }

        [DataMember(Order = 2)]
        public string Note { get; set; }
    }
}
