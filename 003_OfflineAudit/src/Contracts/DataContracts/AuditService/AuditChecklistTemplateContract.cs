/*
 * Checklist template with a name, a description and an ordered List of question templates.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditChecklistTemplateContract
    {
        [DataMember(Order = 3)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Description { get; set; }

        /// <summary>
        /// Order 1 makes Questions the first element, ahead of Description (2) and Name (3).
        /// </summary>
        [DataMember(Order = 1)]
        public List<AuditChecklistTemplateQuestionContract> Questions { get; set; }
    }
}
