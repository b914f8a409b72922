/*
 * Turns the findings and scope items of an offline audit contract into changes on the server's
 * Audit business object. Occurrence incident findings become OccurrenceIncident objects. Their
 * risk assessment, classifications and text come from the checklist question they were raised on,
 * or, for ad hoc findings, from the finding's own risk matrix cell or the default template.
 * Unsaved observation findings are added to the audit's findings. Scope items are merged per type
 * by matching or resolving lookup IDs and copying planned/actual flags. The question mapping reads
 * instance maps keyed by old question ID (mOldQuestionNumbers, mChecklistTitle, mQuestionIDs), so
 * these must be filled before findings are processed.
 */
using System;
using System.Linq;
using OfflineAudit.Server.Contracts.Interfaces;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Occurrences;
using OblaVo.Bacchus.BusinessObjects.Occurrences.Templates;
using OblaVo.CommonStructures;

using Bacchus.BusinessObjects.OccurrencesCommon;

using OfflineAudit.DataContracts.BusinessObjects;

namespace OfflineAudit.Server.WebServices.Helpers
{
    public partial class AuditProcessor
    {
        #region ProcessContractFindings

        /// <summary>
        /// Builds one incident from a finding. Only when save is true is it persisted and its
        /// number added to mNewOccurrenceIncidents; otherwise nothing is stored or recorded.
        /// </summary>
        private void CreateOccurrenceIncidentFromFinding(AuditOccurrenceIncidentFindingContract occurrenceIncidentFinding, Audit audit, bool save)
        {
            // Starts empty so no template values are filled in automatically; a template is
            // applied only in the ad hoc branch below, and only when a default exists.
            OccurrenceIncident newOccurrenceIncident = OccurrenceIncident.NewOccurrenceIncidentWithoutOccAndTemplate();//no auto gen. of an OI from template

            // Everything that should reach the stored source link must be set on sourceArgs before
            // it is serialized further down.
            IncidentSourceArgs sourceArgs = new IncidentSourceArgs(PublishedModule.AuditModule, audit.ID);

            IRiskAssessmentCommon newRiskAssessment = null;

            // A positive question ID marks a finding raised from a checklist question; null or
            // zero and below take the ad hoc branch.
            if (occurrenceIncidentFinding.RaisedFromQuestionID.HasValue && occurrenceIncidentFinding.RaisedFromQuestionID.Value > 0)
            {
                // The offline question ID is not a server ID, so the question is found again
                // through its checklist title and question number; null means no match.
                var question = GetNewQuestionForNC(occurrenceIncidentFinding.RaisedFromQuestionID.Value, audit);

                if (question != null)
                {
                    // These question-derived values are defaults only: a non-empty Details or
                    // IncidentTypeName on the finding replaces them further down.
                    sourceArgs.IncidentDetails = GetIncidentDetails(question);
                    sourceArgs.IncidentTypeName = audit.AuditCategoryDescription;

                    // Stores the server-side question ID, not the offline one passed in the
                    // finding.
                    sourceArgs.SourceInfo.Add(RaisedFromQuestionIDKey, question.ID.ToString());

                    newOccurrenceIncident.Classifications.AddClassificationsByForeignID(audit.GetClassificationItems(question));

                    // A Failed result with RaiseNcOnNoResponse uses the no-response assessment; a
                    // Partial result with RaiseNcOnPartialResponse uses the partial one. Any other
                    // combination leaves the assessment null.
                    if (question.PredefinedResult == QuestionPredefinedResult.Failed && question.RaiseNcOnNoResponse)
                    {
                        newRiskAssessment = QuestionRiskAssessment.GetRiskAssessment(question.NoResponseNCRiskAssessmentID);
                    }
                    else if (question.PredefinedResult == QuestionPredefinedResult.Partial && question.RaiseNcOnPartialResponse)
                    {
                        newRiskAssessment = QuestionRiskAssessment.GetRiskAssessment(question.PartialResponseNCRiskAssessmentID);
                    }
                }

                // Runs even when the question could not be mapped, in which case the assessment
                // argument is null and only the finding is passed along.
                newOccurrenceIncident.SetRiskAssessment(newRiskAssessment, 
                                                        occurrenceIncidentFinding, 
                                                        PublishedModule.AuditModule);
            }
            else
            {
                //There is no original assessment necessarily because the ad hoc finding might not be attached to a check list unfortunately!
                var occurrencesModule = OccurrenceIncidentWizardPublishedModuleList.GetPublishedModuleList()
                                                                                  .FirstOrDefault(m => m.ID == (int)PublishedModule.AuditModule);

                // Matrices must be loaded before EnabledRiskMatrices is read on the next line.
                occurrencesModule.LoadMatricesCollection();

                // The finding's own matrix cell is used only if the audit module has enabled
                // matrices and both the matrix ID and cell ID were sent; otherwise the default
                // template supplies the initial values.
                if (occurrencesModule.EnabledRiskMatrices.Any() && 
                    occurrenceIncidentFinding.RiskAssessmentMatrixID.HasValue && 
                    occurrenceIncidentFinding.SelectedCellID.HasValue)
                {
                    //if this is needed we now this has the risk matrices already set...
                    newOccurrenceIncident.SetRiskAssessment(null, occurrenceIncidentFinding, PublishedModule.AuditModule);
                }
                else
                {
                    // Picks the first template flagged IsDefault; -1 stands for none, and then no
                    // template is applied.
                    var defaultOccurrenceIncidentTemplate = OccurrenceIncidentTemplatesList.GetOccurrenceIncidentTemplatesList().FirstOrDefault(template => template.IsDefault);

                    var templateID = defaultOccurrenceIncidentTemplate != null ? defaultOccurrenceIncidentTemplate.ID : -1;
                    if (templateID != -1)
                    {
                        var selectedTemplate = OccurrenceIncidentTemplate.GetOccurrenceIncidentTemplate(templateID);
                        newOccurrenceIncident.ApplyTemplate(selectedTemplate, -1);
                    }
                }

                // Ad hoc findings carry their classifications directly, whereas question-raised
                // findings take them from the audit's classification items for that question.
                newOccurrenceIncident.Classifications.AddClassificationsByForeignID(occurrenceIncidentFinding.Classifications);
            }

            // The finding's own text wins over the question text when non-empty, so a
            // question-raised finding with blank details keeps the question's details.
            if (!string.IsNullOrEmpty(occurrenceIncidentFinding.Details))
                sourceArgs.IncidentDetails = occurrenceIncidentFinding.Details;

            if (!string.IsNullOrEmpty(occurrenceIncidentFinding.IncidentTypeName))
                sourceArgs.IncidentTypeName = occurrenceIncidentFinding.IncidentTypeName;

            // The title is whatever details survived the steps above; if neither the question nor
            // the finding gave any, it stays as sourceArgs left it.
            newOccurrenceIncident.Title = sourceArgs.IncidentDetails;
            newOccurrenceIncident.SetSourceLink(XmlSerializationHelper.SerializeObject(sourceArgs));

            // This fallback runs after serialization, so it affects the occurrence type set next
            // but not the stored source link.
            if (string.IsNullOrEmpty(sourceArgs.IncidentTypeName))
                sourceArgs.IncidentTypeName = audit.AuditCategoryDescription;

            newOccurrenceIncident.SetOccurrenceType(sourceArgs.IncidentTypeName);

            // Without a value from the finding, the incident keeps whatever owner it already has.
            if (occurrenceIncidentFinding.OwnerPersonID.HasValue)
                newOccurrenceIncident.OwnerPersonID = occurrenceIncidentFinding.OwnerPersonID.Value;
            
            // DateTime.MinValue is treated the same as no date. The date is stored as text through
            // ToString, so its format follows the current culture.
            if(occurrenceIncidentFinding.EventDate.HasValue && occurrenceIncidentFinding.EventDate != DateTime.MinValue)
                newOccurrenceIncident.EventDate = occurrenceIncidentFinding.EventDate.ToString();

            if (occurrenceIncidentFinding.TargetDate.HasValue && occurrenceIncidentFinding.TargetDate != DateTime.MinValue)
                newOccurrenceIncident.TargetDate = occurrenceIncidentFinding.TargetDate.ToString();

            if (save)
            {
                // The number is read from the object returned by Save, not from the unsaved
                // instance.
                var savedOccurrenceIncident = newOccurrenceIncident.Save();
                mNewOccurrenceIncidents.Add(savedOccurrenceIncident.Number);
            }
        }

        /// <summary>
        /// Example: old ID 57 maps to question number N and checklist title T; the audit's
        /// checklist titled T is found, then its question numbered N. SingleOrDefault throws if two
        /// checklists share a title or two questions in it share a number, and null is returned
        /// when either is absent.
        /// </summary>
        private AuditChecklistQuestion GetNewQuestionForNC(int oldQuestionID, Audit audit)
        {
            var oldQuestionNumber = mOldQuestionNumbers[oldQuestionID];
            var checklistTitle = mChecklistTitle[oldQuestionID];

            var checklist = audit.AuditChecklistsCollection.Cast<AuditChecklist>().SingleOrDefault(cl => cl.Title == checklistTitle);
            
            var question = checklist?.AuditChecklistQuestionsCollection.Cast<AuditChecklistQuestion>().SingleOrDefault(q => q.Number == oldQuestionNumber);

            return question;
        }
        /// <summary>
        /// Same lookup as above but yields only the new ID, or null when no question matches.
        /// </summary>
        private int? GetNewQuestionIDForNC(int oldQuestionID, Audit audit)
        {
            var question = GetNewQuestionForNC(oldQuestionID, audit);

            return question?.ID;
        }
        /// <summary>
        /// Unlike the NC lookups, this reads mQuestionIDs directly and does not search the audit's
        /// checklists.
        /// </summary>
        private int GetNewQuestionID(int oldQuestionID)
        {
            return mQuestionIDs[oldQuestionID];
        }

        /// <summary>
        /// Adds observation findings to the audit and returns the same audit instance it was given,
        /// modified in place.
        /// </summary>
        private Audit ProcessObservationFindings(AuditContract auditContract, Audit auditBusinessObject)
        {
            foreach (var observationFinding in auditContract.ObservationFindings)
            {
                // Findings with a positive ID are skipped, as the inline note says.
                if (observationFinding.ID <= 0) // New To Add, others have been saved with the AuditFinding
                {
                    // Details given here are replaced by the normalised text a few lines below.
                    var observation = auditBusinessObject.AuditFindingsCollection.AddNewAuditObservation(observationFinding.Details);

                    // Null and -1 both mean no raiser. Otherwise the offline reference is resolved
                    // to a server lookup ID using the person, customer and supplier reference
                    // lists.
                    if (observationFinding.RaisedByPersonID != null && observationFinding.RaisedByPersonID != -1)
                        observation.RaisedByPersonID = GetLookupItemIDFromReference((int) observationFinding.RaisedByPersonID,
                                                                         auditContract.PersonReferences,
                                                                         customerReferences: auditContract.CustomerReferences,
                                                                         supplierReferences: auditContract.SupplierReferences);

                    // Stored as text, so the date format follows the current culture.
                    if (observationFinding.RaisedDate != null)
                        observation.DateRaised = observationFinding.RaisedDate.ToString();

                    // CRLF is first folded to LF so it is not doubled, then every LF becomes
                    // Environment.NewLine; "a\r\nb" gives "a\nb" and then "a\r\nb" on Windows.
                    // Null details become an empty string.
                    observation.Details = observationFinding.Details != null
                                              ? observationFinding.Details.Replace("\r\n", "\n").Replace("\n", Environment.NewLine)
                                              : String.Empty;

                    // Maps the offline question ID to the server one through mQuestionIDs.
                    if (observationFinding != null && observationFinding.RaisedFromQuestionID != null)
                        observation.RaisedFromQuestionID = GetNewQuestionID((int) observationFinding.RaisedFromQuestionID);
                }
            }
            return auditBusinessObject;
        }

        /// <summary>
        /// Runs each scope-item handler in turn over the same audit. Each handler shown here reads
        /// and adds items of its own type only, and the audit instance passed in is returned after
        /// modification.
        /// </summary>
        private static Audit ProcessScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            ProcessAreaOfStandardScopeItems(auditContract, auditBusinessObject);
            ProcessDepartmentScopeItems(auditContract, auditBusinessObject);
            ProcessDocumentScopeItems(auditContract, auditBusinessObject);
            ProcessOtherSubjectScopeItems(auditContract, auditBusinessObject);
            ProcessProcessScopeItems(auditContract, auditBusinessObject);
            ProcessProductServiceScopeItems(auditContract, auditBusinessObject);
            ProcessSupplierScopeItems(auditContract, auditBusinessObject);
            ProcessRiskScopeItems(auditContract, auditBusinessObject);
            ProcessHazardRegisterScopeItems(auditContract, auditBusinessObject);
            ProcessAssetRegisterScopeItems(auditContract, auditBusinessObject);
            return auditBusinessObject;
        }

        /// <summary>
        /// All scope-item handlers follow this pattern. An item already on the audit with the same
        /// lookup ID is updated. Otherwise the contract ID is resolved through the matching
        /// reference list and a new item is added. Unresolved items are skipped.
        /// </summary>
        private static void ProcessAreaOfStandardScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            // Process Standards
            var existingItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.AreaOfStandard);
            // Contract items of this type only; the existing business objects above are filtered
            // the same way.
            var newItems = GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.AreaOfStandard);
            foreach (var scopeItem in newItems)
            {
                // SingleOrDefault throws if the audit holds two items of this type with the same
                // lookup ID.
                var actualItem = existingItems.SingleOrDefault(i => i.LookupItemId == scopeItem.ScopeItemID);
                if (actualItem == null)
                {
                    // Only a positive resolved ID adds a scope item; anything else leaves
                    // actualItem null and the contract item is dropped.
                    var existStandardId = GetLookupItemIDFromReference(scopeItem.ScopeItemID, auditContract.AreaOfStandardReferences);
                    if (existStandardId > 0)
                        actualItem = auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(existStandardId,
                                                                                                        ScopeItemType.AreaOfStandard);
                }


                if (actualItem != null)
                {
                    // Flags are copied onto both matched and newly added items, so the contract's
                    // values always overwrite the server's.
                    actualItem.IsActual = scopeItem.IsActual;
                    actualItem.IsPlanned = scopeItem.IsPlanned;
                }
            }
        }

        /// <summary>
        /// Same match-or-add merge for departments, resolved through DepartmentReferences.
        /// </summary>
        private static void ProcessDepartmentScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            // Process Departments
            var existingItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.Department);
            var newItems = GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.Department);
            foreach (var scopeItem in newItems)
            {
                var actualItem = existingItems.SingleOrDefault(i => i.LookupItemId == scopeItem.ScopeItemID);
                if (actualItem == null)
                {
                    var existDepartmentId = GetLookupItemIDFromReference(scopeItem.ScopeItemID, auditContract.DepartmentReferences);
                    if (existDepartmentId > 0)
                        actualItem = auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(existDepartmentId,
                                                                                                        ScopeItemType.Department);
                }

                if (actualItem != null)
                {
                    actualItem.IsPlanned = scopeItem.IsPlanned;
                    actualItem.IsActual = scopeItem.IsActual;
                }
            }
        }

        /// <summary>
        /// Same merge for documents, resolved through DocumentReferences.
        /// </summary>
        private static void ProcessDocumentScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            // Process Documents
            var existingItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.Document);
            var newItems = GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.Document);
            foreach (var scopeItem in newItems)
            {
                var actualItem = existingItems.SingleOrDefault(i => i.LookupItemId == scopeItem.ScopeItemID);
                if (actualItem == null)
                {
                    var existDocumentId = GetLookupItemIDFromReference(scopeItem.ScopeItemID, auditContract.DocumentReferences);
                    if (existDocumentId > 0)
                        actualItem = auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(existDocumentId,
                                                                                                        ScopeItemType.Document);
                }

                if (actualItem != null)
                {
                    actualItem.IsPlanned = scopeItem.IsPlanned;
                    actualItem.IsActual = scopeItem.IsActual;
                }
            }
        }

        /// <summary>
        /// Same merge for suppliers, resolved through SupplierReferences.
        /// </summary>
        private static void ProcessSupplierScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            // Process Suppliers
            var existingItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.Supplier);
            var newItems = GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.Supplier);
            foreach (var scopeItem in newItems)
            {
                var actualItem = existingItems.SingleOrDefault(i => i.LookupItemId == scopeItem.ScopeItemID);
                if (actualItem == null)
                {
                    var existSupplierId = GetLookupItemIDFromReference(scopeItem.ScopeItemID, auditContract.SupplierReferences);
                    if (existSupplierId > 0)
                        actualItem = auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(existSupplierId,
                                                                                                        ScopeItemType.Supplier);
                }

                if (actualItem != null)
                {
                    actualItem.IsPlanned = scopeItem.IsPlanned;
                    actualItem.IsActual = scopeItem.IsActual;
                }
            }
        }

        /// <summary>
        /// Same merge for products and services, resolved through ProductServiceReferences.
        /// </summary>
        private static void ProcessProductServiceScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            // Process ProductService
            var existingItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.ProductService);
            var newItems = GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.ProductService);
            foreach (var scopeItem in newItems)
            {
                var actualItem = existingItems.SingleOrDefault(i => i.LookupItemId == scopeItem.ScopeItemID);
                if (actualItem == null)
                {
                    var existProductServiceId = GetLookupItemIDFromReference(scopeItem.ScopeItemID, auditContract.ProductServiceReferences);
                    if (existProductServiceId > 0)
                        actualItem = auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(existProductServiceId,
                                                                                                        ScopeItemType.ProductService);
                }

                if (actualItem != null)
                {
                    actualItem.IsPlanned = scopeItem.IsPlanned;
                    actualItem.IsActual = scopeItem.IsActual;
                }
            }
        }

        /// <summary>
        /// Same merge for processes, resolved through ProcessReferences.
        /// </summary>
        private static void ProcessProcessScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            // Process Process
            var existingItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.Process);
            var newItems = GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.Process);
            foreach (var scopeItem in newItems)
            {
                var actualItem = existingItems.SingleOrDefault(i => i.LookupItemId == scopeItem.ScopeItemID);
                if (actualItem == null)
                {
                    var existProcessId = GetLookupItemIDFromReference(scopeItem.ScopeItemID, auditContract.ProcessReferences);
                    if (existProcessId > 0)
                        actualItem = auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(existProcessId,
                                                                                                        ScopeItemType.Process);
                }

                if (actualItem != null)
                {
                    actualItem.IsActual = scopeItem.IsActual;
                    actualItem.IsPlanned = scopeItem.IsPlanned;
                }
            }
        }

        /// <summary>
        /// Same merge for other subjects, resolved through OtherSubjectReferences.
        /// </summary>
        private static void ProcessOtherSubjectScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            // Process OtherSubject
            var existingItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.OtherSubject);
            var newItems = GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.OtherSubject);
            foreach (var scopeItem in newItems)
            {
                var actualItem = existingItems.SingleOrDefault(i => i.LookupItemId == scopeItem.ScopeItemID);
                if (actualItem == null)
                {
                    var existOtherSubjectId = GetLookupItemIDFromReference(scopeItem.ScopeItemID, auditContract.OtherSubjectReferences);
                    if (existOtherSubjectId > 0)
                        actualItem = auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(existOtherSubjectId,
                                                                                                        ScopeItemType.OtherSubject);
                }

                if (actualItem != null)
                {
                    actualItem.IsPlanned = scopeItem.IsPlanned;
                    actualItem.IsActual = scopeItem.IsActual;
                }
            }
        }
        #endregion
    }
}
