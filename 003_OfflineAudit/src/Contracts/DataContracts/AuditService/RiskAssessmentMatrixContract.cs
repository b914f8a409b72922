/*
 * Carries a risk assessment matrix: header fields, axis titles, four direction flags and six child
 * collections for axis values, perspectives, cells, perspective cells and results.
 * DataContractSerializer writes members in ascending Order, so Results (5) leads and ID (90) ends
 * the element. Elements that arrive out of that order are not mapped to their members, so the
 * Order values must match on both sides.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    /// <summary>
    /// Null child collections were not loaded.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class RiskAssessmentMatrixContract
    {
        [DataMember(Order = 90)]
        public int ID { get; set; }

        [DataMember(Order = 85)]
        public string Name { get; set; }

        [DataMember(Order = 80)]
        public string Description { get; set; }

        [DataMember(Order = 75)]
        public int Revision { get; set; }

        /// <summary>
        /// Status is sent by enum member name, so renaming a RiskAssessmentMatrixStatusContract
        /// member changes the value on the wire.
        /// </summary>
        [DataMember(Order = 70)]
        public RiskAssessmentMatrixStatusContract Status { get; set; }

        [DataMember(Order = 65)]
        public string XAxisTitle { get; set; }

        [DataMember(Order = 60)]
        public string YAxisTitle { get; set; }

        /// <summary>
        /// Each of the four direction flags defaults to false when its element is absent.
        /// </summary>
        [DataMember(Order = 55)]
        public bool XRangeHighToLow { get; set; }

        [DataMember(Order = 50)]
        public bool XBandingOrderHighToLow { get; set; }

        [DataMember(Order = 45)]
        public bool YRangeHighToLow { get; set; }

        [DataMember(Order = 40)]
        public bool YBandingOrderHighToLow { get; set; }

        [DataMember(Order = 35)]
        public bool UseMinPerspective { get; set; }

        [DataMember(Order = 30)]
        public IEnumerable<RiskAssessmentMatrixXValueContract> XValues { get; set; }

        [DataMember(Order = 25)]
        public IEnumerable<RiskAssessmentMatrixYValueContract> YValues { get; set; }

        [DataMember(Order = 20)]
        public IEnumerable<RiskAssessmentMatrixPerspectiveContract> Perspectives { get; set; }

        [DataMember(Order = 15)]
        public IEnumerable<RiskAssessmentMatrixCellContract> Cells { get; set; }

        [DataMember(Order = 10)]
        public IEnumerable<RiskAssessmentMatrixPerspectiveCellContract> PerspectiveCells { get; set; }

        [DataMember(Order = 5)]
        public IEnumerable<RiskAssessmentMatrixResultContract> Results { get; set; }
    }
}
