/*
 * Area of standard attached to an audit checklist question; it has the same members and Order
 * values as the template question version.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    /// <summary>
    /// AreaOfStandardID is -1 for "no area".
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditChecklistQuestionAreaOfStandardContract
    {
        /// <summary>
        /// Test for -1, not for null, to detect no area, because the member is a non-nullable int.
        /// </summary>
        [DataMember(Order = 15)]
        public int AreaOfStandardID { get; set; }

        [DataMember(Order = 10)]
        public string StandardName { get; set; }

        [DataMember(Order = 5)]
        public string StandardDescription { get; set; }
    }
}
