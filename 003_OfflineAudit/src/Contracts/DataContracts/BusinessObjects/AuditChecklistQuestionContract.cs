/*
 * One question inside an audit checklist: its number, text, response text, score, area of
 * standard, guidance, position and level. It also holds the predefined yes/no/partial response
 * settings and the chosen predefined result, the actual score, a not-applicable flag,
 * area-of-standard links, extra details, NC raising options, secondary response settings, auditor
 * actions and action notes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using OfflineAudit.DataContracts.AuditService;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditChecklistQuestionContract
    {
        /// <summary>
        /// ID has Order 42, and the Orders mostly fall through the declarations after it, so early
        /// members such as ID and Number are written near the end, just before the members at 43
        /// and up.
        /// </summary>
        [DataMember(Order = 42)]
        public int ID { get; set; }

        [DataMember(Order = 40)]
        public string Number { get; set; }

        [DataMember(Order = 35)]
        public string QuestionText { get; set; }

        [DataMember(Order = 30)]
        public string ResponseText { get; set; }

        [DataMember(Order = 25)]
        public int? Score { get; set; }

        [DataMember(Order = 20)]
        public int? AreaOfStandardID { get; set; }

        [DataMember(Order = 15)]
        public string Guidance { get; set; }

        [DataMember(Order = 10)]
        public int SortOrder { get; set; }

        [DataMember(Order = 5)]
        public int Level { get; set; }


        #region Predefined Answers stuff

        /// <summary>
        /// Order 20 ties with AreaOfStandardID; the serializer orders tied members by name, so
        /// AreaOfStandardID is written before UsePredefinedResponse, and renaming either one could
        /// swap them.
        /// </summary>
        [DataMember(Order = 20)]
        public bool UsePredefinedResponse { get; set; }

        [DataMember(Order = 19)]
        public bool AllowEditYesReponseText { get; set; }

        [DataMember(Order = 18)]
        public string YesResponseText { get; set; }

        [DataMember(Order = 17)]
        public bool AllowEditNoResponseText { get; set; }

        [DataMember(Order = 16)]
        public string NoResponseText { get; set; }

        /// <summary>
        /// Order 15 ties with Guidance, which is written first because of name order.
        /// </summary>
        [DataMember(Order = 15)]
        public int? NoResponseNCSourceID { get; set; }

        [DataMember(Order = 14)]
        public int? NoResponseNCSeverityID { get; set; }

        [DataMember(Order = 13)]
        public bool RaiseNCOnNoResponse { get; set; }

        [DataMember(Order = 12)]
        public bool AllowEditPartialResponseText { get; set; }

        [DataMember(Order = 11)]
        public string PartialResponseText { get; set; }

        /// <summary>
        /// Order 10 ties with SortOrder; PartialResponseNCSourceID sorts first by name.
        /// </summary>
        [DataMember(Order = 10)]
        public int? PartialResponseNCSourceID { get; set; }

        [DataMember(Order = 9)]
        public int? PartialResponseNCSeverityID { get; set; }
        
        [DataMember(Order = 8)]
        public bool RaiseNCOnPartialResponse { get; set; }

        [DataMember(Order = 7)]
        public ChecklistQuestionPredefinedResponseContract PredefinedResult { get; set; }

        #endregion


        /// <summary>
        /// Order 5 ties with Level; IsCategory comes first by name, and only NotApplicable (3) and
        /// ActualScore (4) precede the pair.
        /// </summary>
        [DataMember(Order = 5)]
        public bool IsCategory { get; set; }

        /// <summary>
        /// ActualScore is nullable, as is Score, so either one may be absent independently of the
        /// other.
        /// </summary>
        [DataMember(Order = 4)]
        public int? ActualScore { get; set; }

        [DataMember(Order = 3)]
        public bool NotApplicable { get; set; }

        /// <summary>
        /// Added members take Orders above ID, one each, so none of them ties.
        /// </summary>
        [DataMember(Order = 43)]
        public IEnumerable<AuditChecklistQuestionAreaOfStandardContract> AreaOfStandards { get; set; }

        [DataMember(Order = 44)]
        public string AdditionalDetails { get; set; }

        [DataMember(Order = 45)]
        public bool NoResponseNCRaiseAsOccInc { get; set; }

        /// <summary>
        /// This nullable ID sits beside NoResponseNCRaiseAsOccInc; the partial-response pair below
        /// follows the same pattern.
        /// </summary>
        [DataMember(Order = 46)]
        public int? NoResponseNCRiskAssessmentID { get; set; }

        [DataMember(Order = 47)]
        public bool PartialResponseNCRaiseAsOccInc { get; set; }

        [DataMember(Order = 48)]
        public int? PartialResponseNCRiskAssessmentID { get; set; }

        [DataMember(Order = 49)]
        public int? SecondaryResponseID { get; set; }

        [DataMember(Order = 50)]
        public bool NoResponseSecondaryResponseRequired { get; set; }

        [DataMember(Order = 51)]
        public bool PartialResponseSecondaryResponseRequired { get; set; }

        /// <summary>
        /// Like the other sequences here, this stays null when its element is absent.
        /// </summary>
        [DataMember(Order = 52)]
        public IEnumerable<AuditChecklistQuestionAuditorActionContract> AuditorActions { get; set; }

        [DataMember(Order = 53)]
        public string ActionNotes { get; set; }
    }
}
