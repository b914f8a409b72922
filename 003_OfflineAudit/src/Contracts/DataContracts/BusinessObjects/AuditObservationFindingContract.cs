/*
 * Observation finding with an ID, number, nullable raise date and raiser, details, and the
 * nullable ID of the question it was raised from; it is a much smaller shape than the incident
 * finding.
 */
using System;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditObservationFindingContract
    {
        [DataMember(Order = 30)]
        public int ID { get; set; }

        [DataMember(Order = 25)]
        public string Number { get; set; }

        [DataMember(Order = 15)]
        public DateTime? RaisedDate { get; set; }

        [DataMember(Order = 10)]
        public int? RaisedByPersonID { get; set; }

        [DataMember(Order = 5)]
        public string Details { get; set; }

        [DataMember(Order = 2)]
        public int? RaisedFromQuestionID { get; set; }
    }
}
