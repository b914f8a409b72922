/*
 * Named attachment group holding a sequence of attachment items and the ID of a checklist
 * question; ChecklistQuestionID is a non-nullable int, so an absent element reads as 0.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditAttachmentContract
    {
        [DataMember(Order = 15)]
        public int ID { get; set; }

        [DataMember(Order = 10)]
        public string Name { get; set; }

        [DataMember(Order = 5)]
        public IEnumerable<AuditAttachmentItemContract> Items { get; set; }

        [DataMember(Order = 1)]
        public int ChecklistQuestionID { get; set; }
    }
}
