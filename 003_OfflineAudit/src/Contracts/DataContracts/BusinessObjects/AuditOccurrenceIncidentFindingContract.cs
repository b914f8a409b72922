/*
 * Carries an occurrence incident finding raised in an audit. The descriptive fields describe the
 * finding, and the client supplies the matrix, the selected cell and the classifications.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    /// <summary>
    /// ID is the finding's ID; an ID of 0 or less is a new finding. The matrix, cell and
    /// classifications are sent by the client only.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditOccurrenceIncidentFindingContract
    {
        /// <summary>
        /// The sign decides the case: 0 or -3 marks a new finding, while 42 names an existing one.
        /// </summary>
        [DataMember(Order = 80)]
        public int ID { get; set; }

        [DataMember(Order = 75)]
        public string Number { get; set; }

        [DataMember(Order = 70)]
        public string Details { get; set; }

        [DataMember(Order = 65)]
        public int? StatusID { get; set; }

        [DataMember(Order = 60)]
        public string RiskValue { get; set; }

        [DataMember(Order = 55)]
        public string RiskColour { get; set; }

        [DataMember(Order = 50)]
        public string SourceLink { get; set; }

        /// <summary>
        /// Null leaves the finding unlinked to a question.
        /// </summary>
        [DataMember(Order = 45)]
        public int? RaisedFromQuestionID { get; set; }

        [DataMember(Order = 40)]
        public string IncidentTypeName { get; set; }

        /// <summary>
        /// IncidentTypeID is a plain int, so when its element is missing it is 0, whereas StatusID
        /// or OwnerPersonID would be null.
        /// </summary>
        [DataMember(Order = 35)]
        public int IncidentTypeID { get; set; }

        [DataMember(Order = 30)]
        public int? OwnerPersonID { get; set; }

        [DataMember(Order = 25)]
        public DateTime? EventDate { get; set; }

        [DataMember(Order = 20)]
        public DateTime? TargetDate { get; set; }

        /// <summary>
        /// RiskAssessmentMatrixID and SelectedCellID are each nullable on their own; this contract
        /// does not tie them together.
        /// </summary>
        [DataMember(Order = 15)]
        public int? RiskAssessmentMatrixID { get; set; }

        [DataMember(Order = 10)]
        public int? SelectedCellID { get; set; }

        [DataMember(Order = 5)]
        public IEnumerable<int> Classifications { get; set; }
    }
}
