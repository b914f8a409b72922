/*
 * Summary row of an audit: number, title, overview, lead auditor, category, and scheduled and
 * actual dates and durations. Only ID is a non-nullable value, so a missing date or number arrives
 * as null rather than 0 or DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditSummaryContract
    {
        [DataMember(Order = 70)]
        public int ID { get; set; }

        [DataMember(Order = 65)]
        public int? LeadAuditorPersonID { get; set; }

        [DataMember(Order = 60)]
        public string Number { get; set; }

        /// <summary>
        /// ActualDuration has a matching unit ID member, but ScheduledDuration has none.
        /// </summary>
        [DataMember(Order = 55)]
        public int? ActualDuration { get; set; }

        [DataMember(Order = 50)]
        public int? ActualDurationUnitID { get; set; }

        [DataMember(Order = 45)]
        public int? ScheduledDuration { get; set; }

        [DataMember(Order = 40)]
        public DateTime? ActualStartDate { get; set; }

        [DataMember(Order = 35)]
        public DateTime? ActualEndDate { get; set; }

        [DataMember(Order = 30)]
        public DateTime? ScheduledStartDate { get; set; }

        [DataMember(Order = 25)]
        public DateTime? ScheduledEndDate { get; set; }

        [DataMember(Order = 20)]
        public string Title { get; set; }

        [DataMember(Order = 15)]
        public string Overview { get; set; }

        [DataMember(Order = 10)]
        public int? AuditCategoryID { get; set; }

        [DataMember(Order = 5)]
        public string AuditCategoryName { get; set; }
    }
}
