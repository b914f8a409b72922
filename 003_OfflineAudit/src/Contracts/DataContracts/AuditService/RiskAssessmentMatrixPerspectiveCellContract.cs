/*
 * Links a perspective to a Y value, carrying the names and descriptions of both beside their IDs.
 * Unlike RiskAssessmentMatrixCellContract, it has no X value.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class RiskAssessmentMatrixPerspectiveCellContract
    {
        [DataMember(Order = 35)]
        public int ID { get; set; }

        [DataMember(Order = 30)]
        public int MatrixPerspectiveID { get; set; }

        [DataMember(Order = 25)]
        public string MatrixPerspectiveName { get; set; }

        [DataMember(Order = 20)]
        public string MatrixPerspectiveDescription { get; set; }

        [DataMember(Order = 15)]
        public int MatrixYValueID { get; set; }

        [DataMember(Order = 10)]
        public string MatrixYValueName { get; set; }

        [DataMember(Order = 5)]
        public string MatrixYValueDescription { get; set; }
    }
}
