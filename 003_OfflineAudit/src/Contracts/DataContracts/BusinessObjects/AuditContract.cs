/*
 * Full audit record: identity, category, number and title, lead auditor, scheduled, actual and
 * baseline dates and durations, status, agreement and findings dates, main scope item, and a
 * checkout identifier. Its collections hold scope items, auditors, auditees, notes, checklists,
 * attachments, earlier audits, three kinds of findings, and many reference lists of related
 * records. Orders fall as the declarations go down, so elements are written in roughly reverse
 * declaration order, with CheckoutIdentifier last.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using OfflineAudit.DataContracts.AuditService;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditContract
    {
        /// <summary>
        /// Order 100 is above every other member, so CheckoutIdentifier is the last element
        /// written, after ID (82).
        /// </summary>
        [DataMember(Order = 100)]
        public string CheckoutIdentifier { get; set; }
        
        #region Public properties

        /// <summary>
        /// ID is a non-nullable int, so an absent element reads as 0.
        /// </summary>
        [DataMember(Order = 82)]
        public int ID { get; set; }

        [DataMember(Order = 81)]
        public int? AuditCategoryID { get; set; }

        [DataMember(Order = 80)]
        public string AuditCategoryName { get; set; }

        [DataMember(Order = 79)]
        public string Number { get; set; }

        [DataMember(Order = 78)]
        public string Title { get; set; }

        [DataMember(Order = 77)]
        public int? LeadAuditorPersonID { get; set; }

        [DataMember(Order = 76)]
        public DateTime? ScheduledStartDate { get; set; }

        [DataMember(Order = 75)]
        public DateTime? ScheduledEndDate { get; set; }

        [DataMember(Order = 74)]
        public int? ScheduledDuration { get; set; }

        [DataMember(Order = 73)]
        public int? ScheduledDurationUnitID { get; set; }

        [DataMember(Order = 72)]
        public DateTime? ActualStartDate { get; set; }

        [DataMember(Order = 71)]
        public DateTime? ActualEndDate { get; set; }

        [DataMember(Order = 70)]
        public int? ActualDuration { get; set; }

        [DataMember(Order = 69)]
        public int? ActualDurationUnitID { get; set; }

        [DataMember(Order = 68)]
        public DateTime? ClosedDate { get; set; }

        [DataMember(Order = 67)] 
        public int? UserDefinedField1ID { get; set; }

        [DataMember(Order = 66)]
        public int? UserDefinedField2ID { get; set; }

        [DataMember(Order = 65)]
        public string Overview { get; set; }

        [DataMember(Order = 64)]
        public int? CreatedByPersonID { get; set; }

        [DataMember(Order = 63)]
        public DateTime? BaselineStartDate { get; set; }

        [DataMember(Order = 62)]
        public DateTime? BaselineEndDate { get; set; }

        /// <summary>
        /// BaselineDuration and BaselineDurationUnitID are non-nullable ints, unlike the scheduled
        /// and actual durations, so when absent they read as 0 rather than null.
        /// </summary>
        [DataMember(Order = 61)]
        public int BaselineDuration { get; set; }

        [DataMember(Order = 60)]
        public int BaselineDurationUnitID { get; set; }

        [DataMember(Order = 59)]
        public int? ClosedByPersonID { get; set; }

        /// <summary>
        /// No member uses Order 58; gaps such as this one, 36 and 23 change nothing, because only
        /// the relative order of the values matters.
        /// </summary>
        [DataMember(Order = 57)]
        public int? StatusID { get; set; }

        [DataMember(Order = 56)]
        public string SeriesInfo { get; set; }

        [DataMember(Order = 55)]
        public DateTime? AgreedOnDate { get; set; }

        [DataMember(Order = 54)]
        public DateTime? FindingsCompleteDate { get; set; }

        [DataMember(Order = 53)]
        public int? AgreedByPersonID { get; set; }

        [DataMember(Order = 52)]
        public DateTime? TargetDate { get; set; }

        /// <summary>
        /// ScheduleConfirmed is a plain bool and reads as false when its element is absent.
        /// </summary>
        [DataMember(Order = 51)]
        public bool ScheduleConfirmed { get; set; }

        /// <summary>
        /// MainScopeItemType and the nullable MainScopeItemID are sent together to describe the
        /// main scope item.
        /// </summary>
        [DataMember(Order = 50)]
        public ScopeItemTypeContract MainScopeItemType { get; set; }

        [DataMember(Order = 49)]
        public int? MainScopeItemID { get; set; }


        #endregion


        #region Collections

        /// <summary>
        /// The IEnumerable members in this region set no IsRequired, so any of them may arrive null
        /// when its element is missing.
        /// </summary>
        [DataMember(Order = 48)]
        public IEnumerable<AuditScopeItemContract> ScopeItems { get; set; }

        [DataMember(Order = 47)]
        public IEnumerable<AuditorContract> Auditors { get; set; }

        [DataMember(Order = 46)]
        public IEnumerable<AuditeeContract> Auditees { get; set; }

        [DataMember(Order = 45)]
        public IEnumerable<AuditNoteContract> Notes { get; set; }

        [DataMember(Order = 44)]
        public IEnumerable<AuditChecklistContract> CheckLists { get; set; }

        [DataMember(Order = 43)]
        public IEnumerable<AuditAttachmentContract> Attachments { get; set; }

        /// <summary>
        /// Nests AuditContract inside itself; each earlier audit can carry its own collections,
        /// including its own HistoricalAudits.
        /// </summary>
        [DataMember(Order = 42)]
        public IEnumerable<AuditContract> HistoricalAudits { get; set; }

        [DataMember(Order = 41)]
        public IEnumerable<AuditIncidentFindingContract> IncidentFindings { get; set; }

        [DataMember(Order = 40)]
        public IEnumerable<AuditObservationFindingContract> ObservationFindings { get; set; }

        [DataMember(Order = 39)]
        public IEnumerable<AuditOccurrenceIncidentFindingContract> OccurrenceIncidentFindings { get; set; }

        /// <summary>
        /// RaiseFindingAsOccurrenceIncident and TitleSource are single values even though they sit
        /// in the Collections region.
        /// </summary>
        [DataMember(Order = 38)]
        public bool RaiseFindingAsOccurrenceIncident { get; set; }

        [DataMember(Order = 37)]
        public string TitleSource { get; set; }

        /// <summary>
        /// From here down, the References members list related records; AreaOfStandardContract, for
        /// instance, supplies ID, Name and ParentID, matching the nullable AreaOfStandardID fields
        /// on questions and incident findings.
        /// </summary>
        [DataMember(Order = 35)]
        public IEnumerable<AreaOfStandardContract> AreaOfStandardReferences { get; set; }

        /// <summary>
        /// AuditStatusReference is a single object, not a sequence, unlike its neighbours.
        /// </summary>
        [DataMember(Order = 34)]
        public AuditStatusContract AuditStatusReference { get; set; }

        [DataMember(Order = 33)]
        public IEnumerable<CustomerContract> CustomerReferences { get; set; }

        [DataMember(Order = 32)]
        public IEnumerable<DepartmentContract> DepartmentReferences { get; set; }

        [DataMember(Order = 31)]
        public IEnumerable<DocumentContract> DocumentReferences { get; set; }

        [DataMember(Order = 30)]
        public IEnumerable<FaultCategoryContract> FaultCategoryReferences { get; set; }

        [DataMember(Order = 29)]
        public IEnumerable<NonConformanceSourceTypeContract> NonConformanceSourceTypeReferences { get; set; }

        [DataMember(Order = 28)]
        public IEnumerable<NonConformanceStatusContract> NonConformanceStatusReferences { get; set; }

        [DataMember(Order = 27)]
        public IEnumerable<ResolutionContract> ResolutionReferences { get; set; }

        [DataMember(Order = 26)]
        public IEnumerable<RootCauseContract> RootCauseReferences { get; set; }

        [DataMember(Order = 25)]
        public IEnumerable<SeverityContract> SeverityReferences { get; set; }
        
        [DataMember(Order = 24)]
        public IEnumerable<OtherSubjectContract> OtherSubjectReferences { get; set; }

        [DataMember(Order = 22)]
        public IEnumerable<PersonContract> PersonReferences { get; set; }

        [DataMember(Order = 21)]
        public IEnumerable<ProcessContract> ProcessReferences { get; set; }

        [DataMember(Order = 20)]
        public IEnumerable<ProductServiceContract> ProductServiceReferences { get; set; }

        [DataMember(Order = 19)]
        public IEnumerable<SupplierContract> SupplierReferences { get; set; }

        /// <summary>
        /// These sit alongside UserDefinedField1ID and UserDefinedField2ID above, which are
        /// nullable IDs.
        /// </summary>
        [DataMember(Order = 18)]
        public IEnumerable<AuditUserDefinedField1Contract> UserDefinedField1References { get; set; }

        [DataMember(Order = 17)]
        public IEnumerable<AuditUserDefinedField2Contract> UserDefinedField2References { get; set; }

        [DataMember(Order = 16)]
        public IEnumerable<RiskContract> RiskReferences { get; set; }

        [DataMember(Order = 15)]
        public IEnumerable<HazardRegisterContract> HazardRegisterReferences { get; set; }

        [DataMember(Order = 14)]
        public IEnumerable<AssetRegisterContract> AssetRegisterReferences { get; set; }

        /// <summary>
        /// With Order 13, the lowest in the class, SecondaryResponseReferences is the first element
        /// written.
        /// </summary>
        [DataMember(Order = 13)]
        public IEnumerable<SecondaryResponseContract> SecondaryResponseReferences { get; set; }

        #endregion
    }
}
