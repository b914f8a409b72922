/*
 * Incident finding: its ID and number, area of standard, and closure person and time. It also
 * names the department, supplier and contact it is raised against; the person, customer and
 * contact it is raised by; source type, owner, status, dates, details, severity and keywords; and
 * links to process, document, fault category, resolution, root cause, product or service, template
 * and question.
 */
using System;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditIncidentFindingContract
    {
        /// <summary>
        /// ID is the only value-type member that is not nullable, so every other reference may be
        /// absent and read as null, while a missing ID reads as 0.
        /// </summary>
        [DataMember(Order = 40)]
        public int ID { get; set; }

        [DataMember(Order = 35)]
        public string Number { get; set; }

        [DataMember(Order = 30)]
        public int? AreaOfStandardID { get; set; }

        /// <summary>
        /// Orders skip some values here and above; only their relative order counts.
        /// </summary>
        [DataMember(Order = 29)]
        public int? ClosedByPersonID { get; set; }

        [DataMember(Order = 25)]
        public DateTime? ClosedDateTime { get; set; }

        [DataMember(Order = 24)]
        public int? RaisedAgainstDepartmentID { get; set; }

        [DataMember(Order = 20)]
        public int? RaisedAgainstSupplierID { get; set; }

        [DataMember(Order = 19)]
        public int? RaisedAgainstSupplierContactID { get; set; }

        [DataMember(Order = 18)]
        public int? RaisedByPersonID { get; set; }

        [DataMember(Order = 17)]
        public int? RaisedByCustomerID { get; set; }

        [DataMember(Order = 16)]
        public int? RaisedByCustomerContactID { get; set; }

        [DataMember(Order = 15)]
        public int? SourceTypeID { get; set; }

        [DataMember(Order = 14)]
        public int? OwnerPersonID { get; set; }

        [DataMember(Order = 13)]
        public int? StatusID { get; set; }

        [DataMember(Order = 12)]
        public DateTime? RaisedDate { get; set; }

        [DataMember(Order = 11)]
        public DateTime? TargetDate { get; set; }

        [DataMember(Order = 10)]
        public string Details { get; set; }

        [DataMember(Order = 9)]
        public int? SeverityID { get; set; }

        [DataMember(Order = 8)]
        public string Keywords { get; set; }

        [DataMember(Order = 7)]
        public int? ProcessID { get; set; }

        [DataMember(Order = 6)]
        public int? DocumentID { get; set; }

        [DataMember(Order = 5)]
        public int? FaultCategoryID { get; set; }

        [DataMember(Order = 4)]
        public int? ResolutionID { get; set; }

        [DataMember(Order = 3)]
        public int? RootCauseID { get; set; }

        [DataMember(Order = 2)]
        public int? ProductServiceID { get; set; }

        [DataMember(Order = 1)]
        public int? RaisedFromTemplateID { get; set; }

        /// <summary>
        /// Order 0 makes RaisedFromQuestionID the first element, and ID (40) is written last.
        /// </summary>
        [DataMember(Order = 0)]
        public int? RaisedFromQuestionID { get; set; }
    }
}
