/*
 * Template for one checklist question: its text, number, sort position and level, area-of-standard
 * links, scoring, guidance and a category flag. It also holds settings for predefined yes, no and
 * partial responses, including whether a no or partial answer raises an NC and with which nullable
 * source and severity IDs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditChecklistTemplateQuestionContract
    {
        /// <summary>
        /// Order 0 makes QuestionText the first element written.
        /// </summary>
        [DataMember(Order = 0)]
        public string QuestionText { get; set; }

        [DataMember(Order = 2)]
        public string Number { get; set; }

        [DataMember(Order = 10)]
        public int SortOrder { get; set; }

        [DataMember(Order = 20)]
        public int Level { get; set; }

        [DataMember(Order = 30)]
        public int AreaOfStandardID { get; set; }

        [DataMember(Order = 31)]
        public int Score { get; set; }

        /// <summary>
        /// Unlike Score, AvailableScore is nullable, so a template may leave it unset.
        /// </summary>
        [DataMember(Order = 32)]
        public int? AvailableScore { get; set; }

        [DataMember(Order = 33)]
        public List<AuditChecklistTemplateQuestionAreaOfStandardContract> AreaOfStandards { get; set; }

        [DataMember(Order = 40)]
        public string Guidance { get; set; }


        #region Predefined results

        /// <summary>
        /// The yes/no settings use Orders 41 to 48, and the partial-response settings use 51 to 55.
        /// </summary>
        [DataMember(Order = 41)]
        public bool UsePredefinedResponse { get; set; }

        [DataMember(Order = 42)]
        public bool AllowEditYesReponseText { get; set; }

        [DataMember(Order = 43)]
        public string YesResponseText { get; set; }

        [DataMember(Order = 44)]
        public bool AllowEditNoResponseText { get; set; }

        [DataMember(Order = 45)]
        public string NoResponseText { get; set; }

        [DataMember(Order = 46)]
        public int? NoResponseNCSourceID { get; set; }

        [DataMember(Order = 47)]
        public int? NoResponseNCSeverityID { get; set; }

        [DataMember(Order = 48)]
        public bool RaiseNCOnNoResponse { get; set; }


        [DataMember(Order = 51)]
        public bool AllowEditPartialResponseText { get; set; }

        [DataMember(Order = 52)]
        public string PartialResponseText { get; set; }

        [DataMember(Order = 53)]
        public int? PartialResponseNCSourceID { get; set; }

        [DataMember(Order = 54)]
        public int? PartialResponseNCSeverityID { get; set; }

        [DataMember(Order = 55)]
        public bool RaiseNCOnPartialResponse { get; set; }

        #endregion

        /// <summary>
        /// Order 50 places IsCategory between RaiseNCOnNoResponse (48) and
        /// AllowEditPartialResponseText (51) on the wire, even though it is declared last.
        /// </summary>
        [DataMember(Order = 50)]
        public bool IsCategory { get; set; }
    }
}
