/*
 * Audit checklist with a title, a description, a nullable completion person and time, and its
 * question sequence.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditChecklistContract
    {
        [DataMember(Order = 20)]
        public int ID { get; set; }

        [DataMember(Order = 15)]
        public string Title { get; set; }

        [DataMember(Order = 10)]
        public string Description { get; set; }

        /// <summary>
        /// Both completion fields are nullable, so a checklist can be sent with no completion
        /// recorded.
        /// </summary>
        [DataMember(Order = 5)]
        public int? CompletedByPersonID { get; set; }

        [DataMember(Order = 3)]
        public DateTime? CompletedOnDateTime { get; set; }

        /// <summary>
        /// Questions (Order 1) is written first and ID (20) is written last.
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<AuditChecklistQuestionContract> Questions { get; set; }
    }
}
