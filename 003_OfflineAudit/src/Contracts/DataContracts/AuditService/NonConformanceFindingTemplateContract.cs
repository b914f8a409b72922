/*
 * Describes a non-conformance finding template: its owner, status, default and audit flags, target
 * offset and source values. Its eight members serialize from Order 5 upward, so
 * AssociatedSourceValues comes first and ID last.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class NonConformanceFindingTemplateContract
    {
        [DataMember(Order = 40)]
        public int ID { get; set; }

        [DataMember(Order = 35)]
        public string Title { get; set; }

        [DataMember(Order = 30)]
        public int OwnerPersonID { get; set; }

        [DataMember(Order = 25)]
        public int StatusID { get; set; }

        [DataMember(Order = 20)]
        public bool IsDefaultTemplate { get; set; }

        /// <summary>
        /// Null when the template gives no offset; otherwise a count of days.
        /// </summary>
        [DataMember(Order = 15)]
        public int? TargetDateOffsetDays { get; set; }

        [DataMember(Order = 10)]
        public bool IsAuditFindingTemplate { get; set; }

        /// <summary>
        /// May arrive null or empty, since a missing element leaves the property at its default.
        /// </summary>
        [DataMember(Order = 5)]
        public IEnumerable<int> AssociatedSourceValues { get; set; }
    }
}
