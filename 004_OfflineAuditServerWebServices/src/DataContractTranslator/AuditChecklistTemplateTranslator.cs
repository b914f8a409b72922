/*
 * Turns an audit checklist template business object into the service contract by copying its name
 * and description, loading its questions and mapping each one in collection order. Category
 * questions carry only the shared text, numbering, level, sort order and guidance fields. Other
 * questions also get their area-of-standard entries, score and available score, and, when
 * predefined responses are enabled, the response texts and nonconformity settings.
 */
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OfflineAudit.DataContracts.AuditService;

namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    internal class AuditChecklistTemplateTranslator
    {
        public static AuditChecklistTemplateContract FromBusinessObject(AuditChecklistTemplate businessObject)
        {
            var contract = new AuditChecklistTemplateContract
            {
                Name = businessObject.FriendlyName,
                Description = businessObject.Description
            };

            var questionList = new List<AuditChecklistTemplateQuestionContract>();
            // The question collection is loaded on the business object here, before the loop below
            // enumerates it.
            businessObject.LoadChecklistTemplateQuestionsCollection();
            // Cast throws InvalidCastException if any element is not an
            // AuditChecklistTemplateQuestion. Contract order follows the collection's order, and
            // SortOrder is only copied, not applied.
            foreach (AuditChecklistTemplateQuestion question in businessObject.AuditChecklistTemplateQuestionsCollection.Cast<AuditChecklistTemplateQuestion>())
            {
                var questionContractSingle = new AuditChecklistTemplateQuestionContract
                {
                    QuestionText = question.QuestionText,
                    Number = question.Number,
                    Level = question.Level,
                    SortOrder = question.SortOrder,
                    Guidance = question.Guidance,
                    IsCategory = question.IsCategory
                };

                // Category rows skip this whole block, so their AreaOfStandardID, AreaOfStandards,
                // Score, AvailableScore and response fields keep the contract's default values.
                if (!question.IsCategory)
                {
                    questionContractSingle.AreaOfStandardID = question.AreaOfStandardID;
                    var areaOfStandardList = new List<AuditChecklistTemplateQuestionAreaOfStandardContract>();

                    // Each entry's AreaOfStandardID comes from the link row's own ID, not from
                    // question.AreaOfStandardID. An empty collection yields an empty list rather
                    // than null.
                    foreach (AuditChecklistTemplateQuestionAreaOfStandard auditChecklistTemplateQuestionAreaOfStandard in question.AreaOfStandardsCollection.Cast<AuditChecklistTemplateQuestionAreaOfStandard>())
                    {
                        var areaOfStandardContract = new AuditChecklistTemplateQuestionAreaOfStandardContract
                        {
                            AreaOfStandardID = auditChecklistTemplateQuestionAreaOfStandard.ID,
                            StandardName = auditChecklistTemplateQuestionAreaOfStandard.StandardName,
                            StandardDescription = auditChecklistTemplateQuestionAreaOfStandard.StandardDescription
                        };

                        areaOfStandardList.Add(areaOfStandardContract);
                    }

                    questionContractSingle.AreaOfStandards = areaOfStandardList;

                    questionContractSingle.Score = question.Score;
                    // A zero score means no score is available. For example, Score 0 gives
                    // AvailableScore null, and Score 5 gives AvailableScore 5.
                    questionContractSingle.AvailableScore = question.Score == 0 ? (int?) null : questionContractSingle.Score;

                    // UsePredefinedResponse is only assigned inside this branch, so it is set to
                    // true or left at its default. When the flag is off, none of the yes, no or
                    // partial settings are copied.
                    if (question.UsePredefinedResponse)
                    {
                        questionContractSingle.UsePredefinedResponse = question.UsePredefinedResponse;
                        questionContractSingle.YesResponseText = question.YesResponseText;
                        questionContractSingle.AllowEditYesReponseText = question.AllowEditYesResponseText;
                        questionContractSingle.AllowEditNoResponseText = question.AllowEditNoResponseText;
                        questionContractSingle.NoResponseText = question.NoResponseText;
                        questionContractSingle.NoResponseNCSeverityID = question.NoResponseNcSeverityID;
                        questionContractSingle.NoResponseNCSourceID = question.NoResponseNcSourceID;
                        questionContractSingle.RaiseNCOnNoResponse = question.RaiseNcOnNoResponse;
                        questionContractSingle.PartialResponseText = question.PartialResponseText;
                        questionContractSingle.AllowEditPartialResponseText = question.AllowEditPartialResponseText;
                        questionContractSingle.RaiseNCOnPartialResponse = question.RaiseNcOnPartialResponse;
                        questionContractSingle.PartialResponseNCSeverityID = question.PartialResponseNcSeverityID;
                        questionContractSingle.PartialResponseNCSourceID = question.PartialResponseNcSourceID;
                    }
                }

                questionList.Add(questionContractSingle);
            }
            // The question list is always assigned, even when the template has no questions.
            contract.Questions = questionList;

            return contract;
        }
    }
}
