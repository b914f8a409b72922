/*
 * Turns an uploaded offline audit contract into the server's audit business object.
 * ProcessChecklists adds a fresh checklist for every uploaded one, copies its questions, and
 * records old-to-new entries in the instance maps mChecklistIDs, mQuestionIDs, mChecklistTitle and
 * mOldQuestionNumbers. It also appends rows to a caller-supplied question mapping list, so lookups
 * that translate uploaded IDs into server IDs only work after it has run. ProcessSimpleFields
 * copies audit-level values and turns absent or out-of-range IDs into -1. The findings methods
 * hand observation findings and not-yet-stored incident findings to their helpers.
 */
namespace OfflineAudit.Server.WebServices.Helpers
{
    using OblaVo.Bacchus.BusinessObjects.Audits;
    using OblaVo.Bacchus.BusinessObjects.Incidents;
    using OfflineAudit.DataContracts.AuditService;
    using OfflineAudit.DataContracts.BusinessObjects;
    using OfflineAudit.Server.WebServices.Mapping;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class AuditProcessor
    {
        /// <summary>
        /// Returns the same Audit instance it was given, now extended. It never updates an existing
        /// checklist: each uploaded checklist becomes a new one. If the contract's Questions is
        /// null, the checklist is created without questions. A null checklistQuestionMapping only
        /// skips the mapping rows; the instance maps are still filled.
        /// </summary>
        private Audit ProcessChecklists(AuditContract auditContract, Audit auditBusinessObject, List<AuditChecklistQuestionMapping> checklistQuestionMapping)
        {
            foreach (AuditChecklistContract checklistContract in auditContract.CheckLists)
            {
                // The new checklist is added to the audit's collection before its title is chosen,
                // so it is part of the collection that GetNewTitleForChecklist searches.
                AuditChecklist newChecklist = auditBusinessObject.AuditChecklistsCollection.AddNewAuditChecklist();

                // The uploaded ID is paired with the server ID first. The contract's ID is then
                // overwritten, so from here on this contract carries the new checklist ID.
                this.mChecklistIDs.Add(checklistContract.ID, newChecklist.ID);
                checklistContract.ID = newChecklist.ID;

                // this is to avoid uploading a question list with same title and creating duplicate lists. Will append a string to distinguish each list
                newChecklist.Title = GetNewTitleForChecklist(checklistContract, auditBusinessObject.AuditChecklistsCollection);

                if (checklistContract.Questions != null)
                {
                    foreach (AuditChecklistQuestionContract questionContract in checklistContract.Questions)
                    {
                        // Every uploaded question gets a new question object under the new
                        // checklist, even when a question with the same ID already exists
                        // elsewhere in the audit.
                        AuditChecklistQuestion newQuestion = (AuditChecklistQuestion)newChecklist.AuditChecklistQuestionsCollection.AddNewQuestion();

                        // Findings raised from this question find its new copy by these two
                        // entries (GetNewQuestionForNC); the number is recorded as it is stored below.
                        mChecklistTitle.Add(questionContract.ID, newChecklist.Title);
                        mOldQuestionNumbers.Add(questionContract.ID, questionContract.Number ?? string.Empty);

                        // add the original question Id to the mappings for before and after the upload
                        this.mQuestionIDs.Add(questionContract.ID, newQuestion.ID);

                        if (newQuestion != null)
                        {
                            newQuestion.QuestionText = questionContract.QuestionText ?? string.Empty;
                            newQuestion.Number = questionContract.Number ?? string.Empty;
                            newQuestion.Score = questionContract.Score ?? 0;

                            // area of standard reference
                            if (questionContract.AreaOfStandardID != null)
                            {
                                // The single primary area of standard is resolved from the
                                // contract's AreaOfStandardReferences into the server lookup ID.
                                // Without an ID the question keeps its default.
                                newQuestion.AreaOfStandardID = GetLookupItemIDFromReference(questionContract.AreaOfStandardID.Value, auditContract.AreaOfStandardReferences);
                            }

                            if (questionContract.AreaOfStandards != null)
                            {
                                foreach (AuditChecklistQuestionAreaOfStandardContract aos in questionContract.AreaOfStandards)
                                {
                                    // Each listed area is resolved through the same reference list
                                    // as the primary area.
                                    int id = GetLookupItemIDFromReference(aos.AreaOfStandardID, auditContract.AreaOfStandardReferences);

                                    // Checking the question's existing areas keeps the same
                                    // resolved ID from being added twice when the contract lists
                                    // it more than once.
                                    var questionArea = newQuestion.AreaOfStandardsCollection.Cast<QuestionAreaOfStandard>().SingleOrDefault(ar => ar.AreaOfStandardID == id);

                                    // if not there, add it
                                    if (questionArea == null)
                                    {
                                        // A resolved ID of zero or less is not added, so
                                        // references that did not resolve leave no area row.
                                        if (id > 0)
                                        {
                                            questionArea = newQuestion.AreaOfStandardsCollection.AddNewQuestionAreaOfStandard(id);
                                        }
                                    }
                                }
                            }

                            newQuestion.Guidance = questionContract.Guidance;
                            newQuestion.SortOrder = questionContract.SortOrder;
                            newQuestion.Level = questionContract.Level;
                            newQuestion.IsCategory = questionContract.IsCategory;
                            newQuestion.ActualScore = questionContract.ActualScore ?? 0;

                            // All predefined-response settings, including severity, source,
                            // secondary response and the AllowEdit flags, are copied only when the
                            // flag is set. Otherwise the new question keeps its defaults for every
                            // one of them.
                            if (questionContract.UsePredefinedResponse)
                            {
                                newQuestion.UsePredefinedResponse = questionContract.UsePredefinedResponse;
                                // An unknown enum value makes GetPredefinedResult throw, which
                                // stops processing of the whole upload from within this loop.
                                newQuestion.PredefinedResult = GetPredefinedResult(questionContract.PredefinedResult);
                                newQuestion.YesResponseText = questionContract.YesResponseText;
                                newQuestion.NoResponseText = questionContract.NoResponseText;
                                newQuestion.PartialResponseText = questionContract.PartialResponseText;
                                newQuestion.RaiseNcOnNoResponse = questionContract.RaiseNCOnNoResponse;
                                newQuestion.NoResponseNCRaiseAsOccInc = questionContract.NoResponseNCRaiseAsOccInc;
                                // A missing risk assessment ID is stored as -1. The
                                // partial-response one below follows the same rule.
                                newQuestion.NoResponseNCRiskAssessmentID = questionContract.NoResponseNCRiskAssessmentID ?? -1;
                                newQuestion.RaiseNcOnPartialResponse = questionContract.RaiseNCOnPartialResponse;
                                newQuestion.PartialResponseNCRaiseAsOccInc = questionContract.PartialResponseNCRaiseAsOccInc;
                                newQuestion.PartialResponseNCRiskAssessmentID = questionContract.PartialResponseNCRiskAssessmentID ?? -1;
                                // The AllowEdit flags come from the question already in the audit
                                // that has the uploaded question ID, not from the contract.
                                AssignOriginalAllowEditResponseTextSetting(newQuestion, auditBusinessObject, questionContract.ID);
                                // A null or -1 in the contract means no value: the lookup is
                                // skipped and the question keeps its default. The same rule holds
                                // for the three checks that follow.
                                if (questionContract.NoResponseNCSeverityID != null && questionContract.NoResponseNCSeverityID != -1)
                                {
                                    newQuestion.NoResponseNcSeverityID = GetLookupItemIDFromReference(questionContract.NoResponseNCSeverityID.Value, auditContract.SeverityReferences);
                                }

                                if (questionContract.NoResponseNCSourceID != null && questionContract.NoResponseNCSourceID != -1)
                                {
                                    newQuestion.NoResponseNcSourceID = GetLookupItemIDFromReference(questionContract.NoResponseNCSourceID.Value, auditContract.NonConformanceSourceTypeReferences);
                                }

                                if (questionContract.PartialResponseNCSeverityID != null && questionContract.PartialResponseNCSeverityID != -1)
                                {
                                    newQuestion.PartialResponseNcSeverityID = GetLookupItemIDFromReference(questionContract.PartialResponseNCSeverityID.Value, auditContract.SeverityReferences);
                                }

                                if (questionContract.PartialResponseNCSourceID != null && questionContract.PartialResponseNCSourceID != -1)
                                {
                                    newQuestion.PartialResponseNcSourceID = GetLookupItemIDFromReference(questionContract.PartialResponseNCSourceID.Value, auditContract.NonConformanceSourceTypeReferences);
                                }

                                // Unlike the checks above, only null is skipped here; a -1 is
                                // still passed to the lookup.
                                if (questionContract.SecondaryResponseID != null)
                                {
                                    newQuestion.SecondaryResponseID = GetLookupItemIDFromReference(questionContract.SecondaryResponseID.Value, auditContract.SecondaryResponseReferences);
                                }

                                newQuestion.NoResponseSecondaryResponseRequired = questionContract.NoResponseSecondaryResponseRequired;
                                newQuestion.PartialResponseSecondaryResponseRequired = questionContract.PartialResponseSecondaryResponseRequired;
                            }

                            // The response and the fields that follow are copied whether or not
                            // predefined responses are used.
                            newQuestion.Response = questionContract.ResponseText ?? string.Empty;
                            newQuestion.NotApplicable = questionContract.NotApplicable;
                            newQuestion.AdditionalDetails = questionContract.AdditionalDetails;

                            // add the auditor actions to the question
                            if (questionContract.AuditorActions != null)
                            {
                                foreach (AuditChecklistQuestionAuditorActionContract actionContract in questionContract.AuditorActions)
                                {
                                    // Each auditor action is added as a new row under the new
                                    // question, keeping its reference, text and checked state.
                                    var act = (newQuestion.AuditorActionsCollection.AddNewAuditorAction()) as AuditChecklistQuestionAuditorAction;
                                    act.Reference = actionContract.Reference;
                                    act.Action = actionContract.Action;
                                    act.IsChecked = actionContract.IsChecked;
                                }
                            }

                            newQuestion.ActionNotes = questionContract.ActionNotes;

                            // add a mapping for the question only when none exists yet for its original id
                            if (checklistQuestionMapping != null && !checklistQuestionMapping.Any(row => row.OriginalChecklistQuestionId == questionContract.ID))
                            {
                                var mapping = new AuditChecklistQuestionMapping();

                                mapping.NewChecklistTitle = newChecklist.Title;
                                mapping.NewChecklistQuestionLevel = newQuestion.Level;
                                mapping.NewChecklistQuestionSort = newQuestion.SortOrder;
                                mapping.NewChecklistQuestionId = newQuestion.ID;
                                // Besides the server IDs, the row records where the checklist and
                                // question sit in their collections, found with IndexOf.
                                mapping.NewChecklistIdIndex = auditBusinessObject.AuditChecklistsCollection.IndexOf(newChecklist);
                                mapping.NewChecklistQuestionIdIndex = newChecklist.AuditChecklistQuestionsCollection.IndexOf(newQuestion);
                                mapping.OriginalChecklistQuestionId = questionContract.ID;

                                checklistQuestionMapping.Add(mapping);
                            }
                        }
                    }
                }

                if (checklistContract.CompletedOnDateTime != null)
                {
                    // The completion date is stored as the text that ToString gives for the
                    // contract value.
                    newChecklist.CompletedDate = checklistContract.CompletedOnDateTime.ToString();
                }

                // A null or -1 leaves the completing person unset. Any other value is resolved by
                // searching the person, customer and supplier references in turn.
                if (checklistContract.CompletedByPersonID != null && checklistContract.CompletedByPersonID != -1)
                {
                    newChecklist.CompletedByPersonID = GetLookupItemIDFromReference(checklistContract.CompletedByPersonID.Value, auditContract.PersonReferences, auditContract.CustomerReferences, auditContract.SupplierReferences);
                }

                newChecklist.Description = checklistContract.Description ?? string.Empty;
            }

            // return the updated object
            return auditBusinessObject;
        }

        /// <summary>
        /// Copies the three AllowEdit flags from the existing question in the audit that the
        /// uploaded question was exported from (the uploaded ID is that question's ID). A question
        /// with no such original, as in a checklist added offline, keeps the defaults.
        /// </summary>
        private void AssignOriginalAllowEditResponseTextSetting(AuditChecklistQuestion newQuestion, Audit auditBusinessObject, int currentChecklistQuestionId)
        {
            // get the question level Allow Edit settings from the existing database
            AuditChecklistQuestion question = auditBusinessObject.AuditChecklistsCollection.Cast<AuditChecklist>().SelectMany(cl => cl.AuditChecklistQuestionsCollection.Cast<AuditChecklistQuestion>()).FirstOrDefault(cq => cq.ID == currentChecklistQuestionId);
            if (question == null)
                return;
            // Only these three flags are copied; the question found is otherwise left as it is.
            newQuestion.AllowEditYesResponseText = question.AllowEditYesResponseText;
            newQuestion.AllowEditPartialResponseText = question.AllowEditPartialResponseText;
            newQuestion.AllowEditNoResponseText = question.AllowEditNoResponseText;
        }

        /// <summary>
        /// Translates the contract's predefined response into the business enum. None becomes
        /// Unknown; any other value not listed throws InvalidDataException.
        /// </summary>
        private static OblaVo.Bacchus.BusinessObjects.Audits.QuestionPredefinedResult GetPredefinedResult(ChecklistQuestionPredefinedResponseContract predefinedResult)
        {
            switch (predefinedResult)
            {
                case ChecklistQuestionPredefinedResponseContract.Yes:
                    return OblaVo.Bacchus.BusinessObjects.Audits.QuestionPredefinedResult.Yes;

                case ChecklistQuestionPredefinedResponseContract.No:
                    return OblaVo.Bacchus.BusinessObjects.Audits.QuestionPredefinedResult.No;

                case ChecklistQuestionPredefinedResponseContract.Partial:
                    return OblaVo.Bacchus.BusinessObjects.Audits.QuestionPredefinedResult.Partial;

                case ChecklistQuestionPredefinedResponseContract.None:
                    return OblaVo.Bacchus.BusinessObjects.Audits.QuestionPredefinedResult.Unknown;

                default:
                    throw new System.IO.InvalidDataException("Unexpected value for predefined result");
            }
        }

        /// <summary>
        /// Builds the title from the uploaded title, the current user's full name and the current
        /// time. For example, if "Site A - Uploaded by (user) On (time)" is already present, it
        /// tries the same text with the time plus 1 second, then plus 2, and so on.
        /// </summary>
        private static string GetNewTitleForChecklist(AuditChecklistContract contract, AuditChecklistsCollection auditChecklistCollection)
        {
            string newTitle = string.Format("{0} - Uploaded by ({1}) On ({2})", contract.Title, IdentityHelper.UserFullName, DateTime.Now);
            int count = 0;

            // The loop ends once no checklist has the title or after five retries. After the fifth
            // retry, the time plus 5 seconds is returned without being checked again.
            while (auditChecklistCollection.Cast<AuditChecklist>().Any(ac => ac.Title == newTitle) && count < 5)
            {
                count++;
                newTitle = string.Format("{0} - Uploaded by ({1}) On ({2})", contract.Title, IdentityHelper.UserFullName, DateTime.Now.AddSeconds(count));
            }

            return newTitle;
        }

        /// <summary>
        /// Process the simple fields mapping
        /// </summary>
        /// <param name="auditContract">The contract</param>
        /// <param name="auditBusinessObject">The business object</param>
        /// <returns>The updated business object</returns>
        private static Audit ProcessSimpleFields(AuditContract auditContract, Audit auditBusinessObject)
        {
            AuditUserDefinedField1Contract userDefinedField1Contract;
            AuditUserDefinedField2Contract userDefinedField2Contract;

            // A missing actual duration becomes 0, and the scheduled duration below follows the
            // same rule.
            auditBusinessObject.ActualDuration = auditContract.ActualDuration ?? 0;
            auditBusinessObject.ActualDurationUnitID = auditContract.ActualDurationUnitID > 0 && auditContract.ActualDurationUnitID < 5 ? auditContract.ActualDurationUnitID ?? -1 : -1;
            auditBusinessObject.ScheduledDuration = auditContract.ScheduledDuration ?? 0;
            auditBusinessObject.ScheduledDurationUnitID = auditContract.ScheduledDurationUnitID > 0 && auditContract.ScheduledDurationUnitID < 5 ? auditContract.ScheduledDurationUnitID ?? -1 : -1;
            auditBusinessObject.Overview = auditContract.Overview;
            // A missing actual start or end date is stored as an empty string; otherwise the
            // date's text form is stored.
            auditBusinessObject.ActualStartDate = auditContract.ActualStartDate == null ? string.Empty : auditContract.ActualStartDate.Value.ToString();
            auditBusinessObject.ActualEndDate = auditContract.ActualEndDate == null ? string.Empty : auditContract.ActualEndDate.Value.ToString();

            // UserDefinedField1
            if (auditContract.UserDefinedField1ID != null && auditContract.UserDefinedField1ID != -1)
            {
                userDefinedField1Contract = auditContract.UserDefinedField1References.SingleOrDefault(ud => ud.ID == auditContract.UserDefinedField1ID);
                auditBusinessObject.UserDefinedField1ID = GetLookupItemID(userDefinedField1Contract, auditContract.UserDefinedField1References);
            }
            else
            {
                auditBusinessObject.UserDefinedField1ID = -1;
            }

            // UserDefinedField2
            if (auditContract.UserDefinedField2ID != null && auditContract.UserDefinedField2ID != -1)
            {
                userDefinedField2Contract = auditContract.UserDefinedField2References.SingleOrDefault(ud => ud.ID == auditContract.UserDefinedField2ID);
                auditBusinessObject.UserDefinedField2ID = GetLookupItemID(userDefinedField2Contract, auditContract.UserDefinedField2References);
            }
            else
            {
                auditBusinessObject.UserDefinedField2ID = -1;
            }

            // return the updated object
            return auditBusinessObject;
        }

        /// <summary>
        /// Hands the contract to ProcessObservationFindings and returns its result. Incident
        /// findings are not handled here.
        /// </summary>
        private Audit ProcessFindings(AuditContract auditContract, Audit auditBusinessObject, bool save)
        {
            auditBusinessObject = ProcessObservationFindings(auditContract, auditBusinessObject);
            return auditBusinessObject;
        }

        /// <summary>
        /// Only findings with an ID of zero or less become incidents. Findings with a positive ID
        /// are skipped, so they are not added again. The save flag is passed on to
        /// CreateIncidentFromFinding.
        /// </summary>
        public Audit ProcessIncidentFindings(AuditContract auditContract, Audit auditBusinessObject, bool save)
        {
            foreach (AuditIncidentFindingContract findingContract in auditContract.IncidentFindings)
            {
                if (findingContract.ID <= 0)
                {
                    Incident incident = CreateIncidentFromFinding(findingContract, auditBusinessObject, auditContract, save);

                    // The incident built from the finding is added to the audit's findings
                    // collection, and the same Audit instance is returned.
                    auditBusinessObject.AuditFindingsCollection.AddNewIncident(incident);
                }
            }

            return auditBusinessObject;
        }
    }
}
