/*
 * Turns the incident findings in an audit contract into incident business objects linked to the
 * audit. ProcessOccurrenceIncidentFindings walks the occurrence findings and passes each one that
 * has no positive ID to a creation helper, then reloads the audit's findings.
 * CreateIncidentFromFinding builds an incident. It applies a template first, then copies each
 * field that is set, translating contract IDs through the contract's reference lists with
 * GetLookupItemIDFromReference. When saving, it records the new incident number in mNewIncidents.
 * GetIncidentDetails and GetQuestionResponse build incident detail text from a checklist question
 * and its answer.
 */
using System;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Incidents;
using OfflineAudit.DataContracts.BusinessObjects;

namespace OfflineAudit.Server.WebServices.Helpers
{
    public partial class AuditProcessor
    {
        /// <summary>
        /// Returns the same audit object it was given. The save flag is passed unchanged to each
        /// creation.
        /// </summary>
        public Audit ProcessOccurrenceIncidentFindings(AuditContract auditContract, Audit auditBusinessObject, bool save)
        {
            // A missing findings list means there is nothing to do, and the audit comes back
            // without a reload.
            if (auditContract.OccurrenceIncidentFindings == null)
            {
                return auditBusinessObject;
            }
            else
            {
                foreach (AuditOccurrenceIncidentFindingContract oneOfTheFindings in auditContract.OccurrenceIncidentFindings)
                {
                    // Only findings with an ID of zero or below are created. Findings with a
                    // positive ID are left untouched by this loop.
                    if (oneOfTheFindings.ID <= 0)
                    {
                        CreateOccurrenceIncidentFromFinding(oneOfTheFindings, auditBusinessObject, save);
                    }
                }

                // The findings collection is reloaded once, after all creations, not once per
                // finding.
                auditBusinessObject.ReloadFindingsCollection();


                return auditBusinessObject;
            }
        }

        /// <summary>
        /// Fields are copied only when present, because null and -1 both mean not set. Each ID that
        /// is set is mapped through the matching reference list of the contract before it is
        /// assigned.
        /// </summary>
        private Incident CreateIncidentFromFinding(AuditIncidentFindingContract incidentFinding, Audit audit, AuditContract contract, bool save)
        {
            // The template is applied before any field is copied, so every value taken from the
            // finding below overwrites what the template filled in.
            Incident newIncident = Incident.NewIncident();

            //Template Stuff
            if (incidentFinding.RaisedFromTemplateID != null && incidentFinding.RaisedFromTemplateID != -1)
            {
                // An explicit template ID wins over SourceTypeID. The loaded template is applied
                // only when it is not new.
                var incidentTemplate = IncidentTemplate.GetIncidentTemplate((int)incidentFinding.RaisedFromTemplateID);

                if (!incidentTemplate.IsNew)
                {
                    newIncident.ApplyTemplate(incidentTemplate, false);
                }
            }
            else if (incidentFinding.SourceTypeID != null && incidentFinding.SourceTypeID != -1)
            {
                // Without a template ID, the raw SourceTypeID is matched against template IDs
                // across the whole template list. SingleOrDefault yields null when nothing matches
                // and throws if more than one template shares that ID.
                var incidentTemplate = IncidentTemplateList.GetIncidentTemplateList().OfType<IncidentTemplate>()
                    .SingleOrDefault(x => x.ID == (int)incidentFinding.SourceTypeID);

                if (incidentTemplate != null && !incidentTemplate.IsNew)
                {
                    newIncident.ApplyTemplate(incidentTemplate, false);
                }
            }

            //end of template stuff

            if (incidentFinding.Details != null)
            {
                // Line endings are normalised in two steps: "a\r\nb" first becomes "a\nb" and then
                // "a" + Environment.NewLine + "b". Replacing "\n" alone would turn "\r\n" into
                // "\r" followed by a full newline.
                newIncident.Details = incidentFinding.Details.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            }

            if (incidentFinding.DocumentID != null && incidentFinding.DocumentID != -1)
            {
                newIncident.AssociatedDocumentID = GetLookupItemIDFromReference((int)incidentFinding.DocumentID, contract.DocumentReferences);
            }

            if (incidentFinding.FaultCategoryID != null && incidentFinding.FaultCategoryID != -1)
            {
                newIncident.FaultCategoryID = GetLookupItemIDFromReference((int)incidentFinding.FaultCategoryID, contract.FaultCategoryReferences);
            }

            if (incidentFinding.Keywords != null)
            {
                newIncident.Keywords = incidentFinding.Keywords;
            }

            if (incidentFinding.OwnerPersonID != null && incidentFinding.OwnerPersonID != -1)
            {
                // Owner, supplier contact and raising person are looked up across the person,
                // customer and supplier reference lists together.
                newIncident.OwnerPersonID = GetLookupItemIDFromReference((int)incidentFinding.OwnerPersonID, contract.PersonReferences, contract.CustomerReferences, contract.SupplierReferences);
            }

            if (incidentFinding.ProcessID != null && incidentFinding.ProcessID != -1)
            {
                newIncident.RaisedAgainstProcessID = GetLookupItemIDFromReference((int)incidentFinding.ProcessID, contract.ProcessReferences);
            }

            if (incidentFinding.ProductServiceID != null && incidentFinding.ProductServiceID != -1)
            {
                newIncident.RaisedAgainstProductServiceID = GetLookupItemIDFromReference((int)incidentFinding.ProductServiceID, contract.ProductServiceReferences);
            }

            if (incidentFinding.RaisedDate != null)
            {
                // RaisedDate and TargetDate are stored as the text that ToString produces from the
                // finding's value.
                newIncident.RaisedDate = incidentFinding.RaisedDate.ToString();
            }

            if (incidentFinding.ResolutionID != null && incidentFinding.ResolutionID != -1)
            {
                newIncident.ResolutionID = GetLookupItemIDFromReference((int)incidentFinding.ResolutionID, contract.ResolutionReferences);
            }

            if (incidentFinding.RootCauseID != null && incidentFinding.RootCauseID != -1)
            {
                newIncident.RootCauseID = GetLookupItemIDFromReference((int)incidentFinding.RootCauseID, contract.RootCauseReferences);
            }

            if (incidentFinding.SeverityID != null && incidentFinding.SeverityID != -1)
            {
                newIncident.SeverityID = GetLookupItemIDFromReference((int)incidentFinding.SeverityID, contract.SeverityReferences);
            }

            if (incidentFinding.SourceTypeID != null && incidentFinding.SourceTypeID != -1)
            {
                // SourceTypeID is used twice: above as a template ID when no template ID is given,
                // and here mapped through the non-conformance source type references.
                newIncident.IncidentSourceTypeID = GetLookupItemIDFromReference((int)incidentFinding.SourceTypeID, contract.NonConformanceSourceTypeReferences);
            }

            if (incidentFinding.StatusID != null && incidentFinding.StatusID != -1)
            {
                newIncident.StatusID = GetLookupItemIDFromReference((int)incidentFinding.StatusID, contract.NonConformanceStatusReferences);
            }

            if (incidentFinding.TargetDate != null)
            {
                newIncident.TargetDate = incidentFinding.TargetDate.ToString();
            }

            if (incidentFinding.RaisedAgainstDepartmentID != null && incidentFinding.RaisedAgainstDepartmentID != -1)
            {
                newIncident.RaisedAgainstDepartmentID = GetLookupItemIDFromReference((int)incidentFinding.RaisedAgainstDepartmentID, contract.DepartmentReferences);
            }

            if (incidentFinding.RaisedAgainstSupplierID != null && incidentFinding.RaisedAgainstSupplierID != -1)
            {
                newIncident.RaisedAgainstSupplierID = GetLookupItemIDFromReference((int)incidentFinding.RaisedAgainstSupplierID, contract.SupplierReferences);

                // A supplier contact is read only when a supplier is set, so a contact without a
                // supplier is ignored.
                if (incidentFinding.RaisedAgainstSupplierContactID != null && incidentFinding.RaisedAgainstSupplierContactID != -1)
                {
                    newIncident.RaisedAgainstPersonID = GetLookupItemIDFromReference((int)incidentFinding.RaisedAgainstSupplierContactID, contract.PersonReferences, contract.CustomerReferences, contract.SupplierReferences);
                }
            }

            if (incidentFinding.RaisedByPersonID != null && incidentFinding.RaisedByPersonID != -1)
            {
                newIncident.RaisingPersonID = GetLookupItemIDFromReference((int)incidentFinding.RaisedByPersonID, contract.PersonReferences, contract.CustomerReferences, contract.SupplierReferences);
            }



            // This block runs after the raising person is set and overrides it: a customer-raised
            // finding resets RaisingPersonID to -1 even when RaisedByPersonID was given.
            if (incidentFinding.RaisedByCustomerID != null && incidentFinding.RaisedByCustomerID != -1)
            {
                newIncident.RaisingPersonID = -1;

                // Without a contact, only RaisingCustomerID is set. With a contact, RaisedBy holds
                // both looked-up IDs joined by a semicolon, so customer 12 and contact 34 give
                // "12;34".
                if (incidentFinding.RaisedByCustomerContactID == null || incidentFinding.RaisedByCustomerContactID == -1)
                {

                    newIncident.RaisingCustomerID = GetLookupItemIDFromReference((int)incidentFinding.RaisedByCustomerID, contract.CustomerReferences);
                }
                else
                {
                    newIncident.RaisedBy = string.Format("{0};{1}", GetLookupItemIDFromReference((int)incidentFinding.RaisedByCustomerID, contract.CustomerReferences), GetLookupItemIDFromReference((int)incidentFinding.RaisedByCustomerContactID, contract.PersonReferences, contract.CustomerReferences, contract.SupplierReferences));
                }
            }

            // setStandard starts true when the finding names an area of standard. It is cleared
            // when the question supplies its own standards, so the question's standards take
            // precedence over the finding's.
            var setStandard = (incidentFinding.AreaOfStandardID != null && incidentFinding.AreaOfStandardID != -1);
            if (incidentFinding.RaisedFromQuestionID != null)
            {
                // When no question is returned, the finding's own area of standard decides.
                AuditChecklistQuestion incidentQuestion = GetNewQuestionForNC((int)incidentFinding.RaisedFromQuestionID, audit);

                if (incidentQuestion != null)
                {
                    newIncident.RaisedFromQuestionID = incidentQuestion.ID;

                    var areaOfStandards = incidentQuestion.AreaOfStandardsCollection.Cast<QuestionAreaOfStandard>().ToList();

                    var standardCount = areaOfStandards.Count();

                    // If the question has exactly one standard, it becomes the single
                    // raised-against area, mapped through the area of standard references. If it
                    // has several, they go into the related standards collection by their IDs as
                    // they stand. If it has none, setStandard keeps its value.
                    if (standardCount == 1)
                    {
                        setStandard = false;
                        newIncident.RaisedAgainstAreaOfStandardID = GetLookupItemIDFromReference(areaOfStandards.First().ID, contract.AreaOfStandardReferences);
                    }
                    else if (standardCount > 1)
                    {
                        foreach (var incidentRelatedStandard in areaOfStandards)
                        {
                            newIncident.IncidentRelatedStandardsCollection.AddNewIncidentAreaOfStandard(incidentRelatedStandard.ID);
                        }

                        setStandard = false;
                    }
                }
            }

            if (setStandard)
            {
                newIncident.RaisedAgainstAreaOfStandardID = GetLookupItemIDFromReference((int)incidentFinding.AreaOfStandardID, contract.AreaOfStandardReferences);
            }

            // The incident takes the audit's ID as the audit object holds it at this point.
            newIncident.AuditID = audit.ID;

            // Broken rules are gathered before saving, and the return value is not used here.
            newIncident.GetAllBrokenRules();

            if (save)
            {
                // Save returns the saved object, so the reference is replaced. The checks then
                // treat a negative ID, an object that is still new or an invalid one as a failed
                // save and throw.
                newIncident = (Incident)newIncident.Save();

                if (newIncident.ID < 0 || newIncident.IsNew || !newIncident.IsValid)
                {
                    throw new ApplicationException("Could not create incident!");
                }

                // Only saved incidents have their number recorded. With save false, the incident
                // is built and returned but neither saved nor listed.
                mNewIncidents.Add(newIncident.Number);
            }

            return newIncident;
        }

        /// <summary>
        /// Gives the text that stands for a question's answer.
        /// </summary>
        private static string GetQuestionResponse(AuditChecklistQuestion question)
        {
            string response = string.Empty;

            // With predefined responses, the editable flag for the chosen result decides between
            // the typed Response and the fixed text for that result. NotSpecified, and any other
            // result value, gives an empty string.
            if (question.UsePredefinedResponse)
            {
                switch (question.PredefinedResult)
                {
                    case QuestionPredefinedResult.Yes:
                        response = question.AllowEditYesResponseText ? question.Response : question.YesResponseText;
                        break;
                    case QuestionPredefinedResult.No:
                        response = question.AllowEditNoResponseText ? question.Response : question.NoResponseText;
                        break;
                    case QuestionPredefinedResult.Partial:
                        response = question.AllowEditPartialResponseText ? question.Response : question.PartialResponseText;
                        break;
                    case QuestionPredefinedResult.NotSpecified:
                        response = string.Empty;
                        break;
                }
            }
            else
            {
                // Free responses are returned as they stand, including null.
                response = question.Response;
            }

            return response;
        }

        /// <summary>
        /// Builds four lines separated by Environment.NewLine: the question text, the response,
        /// "Checklist:" followed by the checklist title, and "Question No. " followed by the
        /// question number.
        /// </summary>
        private string GetIncidentDetails(AuditChecklistQuestion question)
        {
            var response = GetQuestionResponse(question);

            // The checklist is reached through the question's parent collection and that
            // collection's parent.
            var checklist = question.ParentCollection.Parent as AuditChecklist;

            var details = string.Format("{0}{1}{2}{3}Checklist:{4}{5}Question No. {6}", question.QuestionText, Environment.NewLine, response, Environment.NewLine, checklist.Title, Environment.NewLine, question.Number);

            return details;
        }
    }
}
