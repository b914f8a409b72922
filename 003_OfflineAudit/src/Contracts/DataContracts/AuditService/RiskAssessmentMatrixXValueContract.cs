/*
 * One value on the X axis with an int SortOrder; it mirrors RiskAssessmentMatrixYValueContract
 * member for member.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class RiskAssessmentMatrixXValueContract
    {
        [DataMember(Order = 20)]
        public int ID { get; set; }

        [DataMember(Order = 15)]
        public string Name { get; set; }

        [DataMember(Order = 10)]
        public string Description { get; set; }

        [DataMember(Order = 5)]
        public int SortOrder { get; set; }
    }
}
