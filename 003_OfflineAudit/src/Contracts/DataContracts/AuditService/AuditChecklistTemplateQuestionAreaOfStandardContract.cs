/*
 * Carries the area of standard linked to a checklist template question; members serialize in
 * ascending Order, so StandardDescription comes first and AreaOfStandardID last.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditChecklistTemplateQuestionAreaOfStandardContract
    {
        [DataMember(Order = 15)]
        public int AreaOfStandardID { get; set; }

        [DataMember(Order = 10)]
        public string StandardName { get; set; }

        [DataMember(Order = 5)]
        public string StandardDescription { get; set; }
    }
}
