/*
 * Holds the optional filters of a summary request: a person and a date range.
 */
using System;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    /// <summary>
    /// Each filter may be left unset.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditSummaryRequestContract
    {
        /// <summary>
        /// Null leaves the person filter off; an element missing on the wire also deserializes to
        /// null.
        /// </summary>
        [DataMember(Order = 15)]
        public int? PersonID { get; set; }

        /// <summary>
        /// StartDate and EndDate are independent, so either may be null while the other is set.
        /// </summary>
        [DataMember(Order = 10)]
        public DateTime? StartDate { get; set; }

        [DataMember(Order = 5)]
        public DateTime? EndDate { get; set; }
    }
}
