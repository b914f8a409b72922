/*
 * An auditor action on a checklist question: a reference, the action text, and an IsChecked flag
 * that is false when its element is absent.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditChecklistQuestionAuditorActionContract
    {
        [DataMember(Order = 15)]
        public string Reference { get; set; }

        [DataMember(Order = 10)]
        public string Action { get; set; }

        [DataMember(Order = 5)]
        public bool IsChecked { get; set; }
    }
}
