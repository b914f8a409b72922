/*
 * One cell of a risk matrix, placed by an X value and a Y value and pointing to a result. The
 * names and descriptions of both axis values and the result name are carried beside their IDs.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class RiskAssessmentMatrixCellContract
    {
        [DataMember(Order = 55)]
        public int ID { get; set; }

        /// <summary>
        /// Together with MatrixYValueID at Order 35, this ID fixes the cell's position.
        /// </summary>
        [DataMember(Order = 50)]
        public int MatrixXValueID { get; set; }

        [DataMember(Order = 45)]
        public string MatrixXValueName { get; set; }

        [DataMember(Order = 40)]
        public string MatrixXValueDescription { get; set; }

        [DataMember(Order = 35)]
        public int MatrixYValueID { get; set; }

        [DataMember(Order = 30)]
        public string MatrixYValueName { get; set; }

        [DataMember(Order = 25)]
        public string MatrixYValueDescription { get; set; }

        [DataMember(Order = 20)]
        public int MatrixResultID { get; set; }

        [DataMember(Order = 15)]
        public string MatrixResultName { get; set; }

        /// <summary>
        /// CellValue is a number and DisplayValue is text; this contract derives neither from the
        /// other.
        /// </summary>
        [DataMember(Order = 10)]
        public int CellValue { get; set; }

        [DataMember(Order = 5)]
        public string DisplayValue { get; set; }
    }
}
