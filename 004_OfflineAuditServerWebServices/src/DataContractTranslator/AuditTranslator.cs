/*
 * Turns an Audit business object and the items it points at into an AuditContract, filling header
 * fields, scope items, auditors, auditees, notes, checklists, findings and database-stored
 * attachments one step after another. Each referenced lookup item goes through a Get...ID helper,
 * which maps -1 to null. On first sight the helper loads the item, translates it and appends it to
 * one of the translator's reference lists, usually also walking up its ParentID chain. Those lists
 * belong to the translator instance and are handed to every contract it builds, historical audits
 * included, so one instance gathers one shared set of references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bacchus.BusinessObjects.Risk;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.Incidents;
using OblaVo.Bacchus.BusinessObjects.Occurrences;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.Server.WebServices.Helpers;
using OfflineAudit.Server.WebServices.Exceptions;

namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    /// <summary>
    /// Holds state per instance: the reference lists below only grow, so a new instance starts
    /// empty, while reusing one instance carries references from earlier audits into the lists
    /// given to later contracts.
    /// </summary>
    public class AuditTranslator
    {
        /// <summary>
        /// Each list does two jobs: it is the cache a Get...ID helper searches before loading an
        /// item, and it is the payload assigned to every contract. An entry is appended only after
        /// a search for that ID has missed.
        /// </summary>
        private readonly List<AreaOfStandardContract> AreaOfStandardReferences = new List<AreaOfStandardContract>();
        private readonly List<AuditUserDefinedField1Contract> AuditUserDefinedField1References = new List<AuditUserDefinedField1Contract>();
        private readonly List<AuditUserDefinedField2Contract> AuditUserDefinedField2References = new List<AuditUserDefinedField2Contract>();
        private readonly List<CustomerContract> CustomerReferences = new List<CustomerContract>();
        private readonly List<DepartmentContract> DepartmentReferences = new List<DepartmentContract>();
        private readonly List<DocumentContract> DocumentReferences = new List<DocumentContract>();
        private readonly List<FaultCategoryContract> FaultCategoryReferences = new List<FaultCategoryContract>();
        private readonly List<NonConformanceSourceTypeContract> NonConformanceSourceTypeReferences = new List<NonConformanceSourceTypeContract>();
        private readonly List<NonConformanceStatusContract> NonConformanceStatusReferences = new List<NonConformanceStatusContract>();
        private readonly List<OtherSubjectContract> OtherSubjectReferences = new List<OtherSubjectContract>();
        /// <summary>
        /// Filled by GetPersonID, which first registers each person's department, customer and
        /// supplier, so those three lists can gain entries from people alone as well as from direct
        /// lookups.
        /// </summary>
        private readonly List<PersonContract> PersonReferences = new List<PersonContract>();
        private readonly List<ProcessContract> ProcessReferences = new List<ProcessContract>();
        private readonly List<ProductServiceContract> ProductServiceReferences = new List<ProductServiceContract>();
        private readonly List<ResolutionContract> ResolutionReferences = new List<ResolutionContract>();
        private readonly List<RootCauseContract> RootCauseReferences = new List<RootCauseContract>();
        private readonly List<SeverityContract> SeverityReferences = new List<SeverityContract>();
        private readonly List<SupplierContract> SupplierReferences = new List<SupplierContract>();
        /// <summary>
        /// Risk, hazard register and asset register entries come from a remote API request and are
        /// added only when the request reports the API online and the fetch and translation
        /// succeed; otherwise the item is simply absent from these lists.
        /// </summary>
        private readonly List<RiskContract> RiskReferences = new List<RiskContract>();
        private readonly List<HazardRegisterContract> HazardRegisterReferences = new List<HazardRegisterContract>();
        private readonly List<AssetRegisterContract> AssetRegisterReferences = new List<AssetRegisterContract>();
        private readonly List<SecondaryResponseContract> SecondaryResponseReferences = new List<SecondaryResponseContract>();

        /// <summary>
        /// Entry point. The audit's own data is translated first, then contracts for earlier
        /// related audits are attached unless excluded. With the exclusion set, HistoricalAudits
        /// becomes an empty list rather than being left unset.
        /// </summary>
        public AuditContract FromBusinessObject(Audit audit, bool excludeHistoricalAudits)
        {
            // CommonFromBusinessObject also picks the current user's checkout key and runs every
            // Populate step except the historical one.
            AuditContract auditContract = CommonFromBusinessObject(audit);
            if (!excludeHistoricalAudits)
            {
                // Runs after the main audit is translated, so the historical audits' lookups
                // append to the same reference lists that were already handed to the main
                // contract.
                auditContract = PopulateHistoricalAudits(audit, auditContract);
            }
            else
            {
                // An empty list is assigned explicitly, so with the exclusion set HistoricalAudits
                // is not left at whatever default the contract carries.
                auditContract.HistoricalAudits = new List<AuditContract>();
            }
            return auditContract;
        }

        /// <summary>
        /// Shared by the main audit and each historical audit. It never fills HistoricalAudits,
        /// which is what keeps historical translation one level deep instead of recursing through
        /// each older audit's own history.
        /// </summary>
        private AuditContract CommonFromBusinessObject(Audit audit)
        {
            // The translator's own list objects are assigned here, before any Populate step runs;
            // entries the later steps and later historical translations add go into these same
            // list objects rather than into copies.
            AuditContract auditContract = new AuditContract
                                              {
                                                  AreaOfStandardReferences = AreaOfStandardReferences, 
                                                  UserDefinedField1References = AuditUserDefinedField1References, 
                                                  UserDefinedField2References = AuditUserDefinedField2References, 
                                                  CustomerReferences = CustomerReferences, 
                                                  DepartmentReferences = DepartmentReferences, 
                                                  DocumentReferences = DocumentReferences, 
                                                  FaultCategoryReferences = FaultCategoryReferences, 
                                                  NonConformanceSourceTypeReferences = NonConformanceSourceTypeReferences, 
                                                  NonConformanceStatusReferences = NonConformanceStatusReferences, 
                                                  OtherSubjectReferences = OtherSubjectReferences, 
                                                  PersonReferences = PersonReferences, 
                                                  ProcessReferences = ProcessReferences, 
                                                  ProductServiceReferences = ProductServiceReferences, 
                                                  ResolutionReferences = ResolutionReferences, 
                                                  RootCauseReferences = RootCauseReferences, 
                                                  SeverityReferences = SeverityReferences, 
                                                  SupplierReferences = SupplierReferences,
                                                  RiskReferences = RiskReferences,
                                                  HazardRegisterReferences = HazardRegisterReferences,
                                                  AssetRegisterReferences = AssetRegisterReferences,
                                                  SecondaryResponseReferences = SecondaryResponseReferences
                                              };

            // Find the most currently checked out by us
            var auditorsCheckoutsForAudit = (from p in audit.AuditCheckoutsCollection.Cast<AuditCheckout>() where p.PersonID == IdentityUtils.GetCurrentUserID() select p).ToList();
            // Only checkouts whose PersonID equals the current user's ID are considered. With
            // none, CheckoutIdentifier is not set here. With this user's checkouts at 09:00 and
            // 14:00, the descending sort puts 14:00 first and its CheckoutKey is used.
            if (auditorsCheckoutsForAudit.Any())
            {
                var orderedCheckouts = from p in auditorsCheckoutsForAudit orderby p.CheckoutDateTime descending select p;
                // First is used on a sequence already known to be non-empty from the Any check
                // above, so it cannot throw here.
                var mostRecentCheckout = orderedCheckouts.First();

                auditContract.CheckoutIdentifier = mostRecentCheckout.CheckoutKey;
            }

            // Each Populate step sets its own fields on the contract and returns that same
            // contract; all of them register referenced items through the Get...ID helpers as a
            // side effect, filling the reference lists assigned above.
            auditContract = PopulateAuditSummaryDetails(audit, auditContract);
            auditContract = PopulateScopeItems(audit, auditContract);
            auditContract = PopulateAuditors(audit, auditContract);
            auditContract = PopulateAuditees(audit, auditContract);
            auditContract = PopulateNotes(audit, auditContract);
            auditContract = PopulateChecklists(audit, auditContract);
            auditContract = PopulateFindings(audit, auditContract);
            // Attachments come last; they use no lookup helper, so they add nothing to the
            // reference lists.
            auditContract = PopulateAttachments(audit, auditContract);

            return auditContract;
        }

        /// <summary>
        /// Historical audits take the common path unchanged, so each gets its own checkout key,
        /// summary, scope, checklists, findings and attachments, and its references join the shared
        /// lists.
        /// </summary>
        private AuditContract HistoricalFromBusinessObject(Audit audit)
        {
            return CommonFromBusinessObject(audit);
        }

        /// <summary>
        /// Sorts the audit's findings by AuditFindingType into three typed lists. A type other than
        /// the three handled aborts the whole translation with an ApplicationException, so no
        /// partial contract is returned.
        /// </summary>
        private AuditContract PopulateFindings(Audit audit, AuditContract auditContract)
        {
            List<AuditIncidentFindingContract> incidentFindingContractList = new List<AuditIncidentFindingContract>();
            List<AuditObservationFindingContract> observationFindingContracts = new List<AuditObservationFindingContract>();
            List<AuditOccurrenceIncidentFindingContract> occurrenceIncidentFindingContracts = new List<AuditOccurrenceIncidentFindingContract>();

            var allFindings = audit.AuditFindingsCollection.Cast<IFinding>();
            
            // The audit's Overview text is copied in this step, alongside the findings rather than
            // with the other header fields.
            auditContract.Overview = audit.Overview;
            
            foreach (IFinding finding in allFindings)
            {
                switch (finding.AuditFindingType)
                {
                    case AuditFindingType.Incident:
                        // Each case casts to the class that matches the reported type; a finding
                        // whose reported type and actual class disagree would raise
                        // InvalidCastException here.
                        var auditIncidentFinding = (AuditIncidentFinding)finding;
                        incidentFindingContractList.Add(GetAuditIncidentFindingContract(auditIncidentFinding));
                        break;
                    case AuditFindingType.Observation:
                        var observation = (AuditObservation)finding;
                        observationFindingContracts.Add(GetAuditObservationFindingContract(observation));
                        break;
                    case AuditFindingType.OccurrenceIncident:
                        var occurrenceIncidentFinding = (AuditOccurrenceIncidentFinding)finding;
                        occurrenceIncidentFindingContracts.Add(GetAuditOccurrenceIncidentFindingContract(occurrenceIncidentFinding));
                        break;
                    default:
                        // Thrown from inside the loop, so findings already collected are discarded
                        // along with the rest of the contract.
                        throw new ApplicationException("FindingType not recognised");
                }
            }

            // All three lists are assigned even when empty, so this step never leaves these
            // properties unset.
            auditContract.IncidentFindings = incidentFindingContractList;
            auditContract.ObservationFindings = observationFindingContracts;
            auditContract.OccurrenceIncidentFindings = occurrenceIncidentFindingContracts;
            // Read from the audit through GetRaiseAsOccIncident and copied unchanged.
            auditContract.RaiseFindingAsOccurrenceIncident = audit.GetRaiseAsOccIncident();

            return auditContract;
        }

        /// <summary>
        /// Reloads the full Incident using the finding's ID and copies its fields. Every field that
        /// names a lookup item goes through a Get...ID helper, so -1 becomes null and a real ID
        /// pulls that item into the matching reference list.
        /// </summary>
        private AuditIncidentFindingContract GetAuditIncidentFindingContract(AuditIncidentFinding finding)
        {
            var auditIncidentContract = new AuditIncidentFindingContract();
            var incident = Incident.GetIncident(finding.ID);

            auditIncidentContract.ID = incident.ID;
            auditIncidentContract.AreaOfStandardID = GetAreaOfStandardID(incident.RaisedAgainstAreaOfStandardID);
            auditIncidentContract.Details = incident.Details;
            auditIncidentContract.DocumentID = GetDocumentID(incident.AssociatedDocumentID);
            auditIncidentContract.FaultCategoryID = GetFaultCategoryID(incident.FaultCategoryID);
            auditIncidentContract.Keywords = incident.Keywords;
            auditIncidentContract.Number = incident.Number;
            auditIncidentContract.OwnerPersonID = GetPersonID(incident.OwnerPersonID);
            auditIncidentContract.ProcessID = GetProcessID(incident.RaisedAgainstProcessID);
            auditIncidentContract.ProductServiceID = GetProductServiceID(incident.RaisedAgainstProductServiceID);
            // Dates pass through NullDateHelper rather than being copied directly, matching how
            // the other translators in this class handle dates.
            auditIncidentContract.RaisedDate = NullDateHelper.DateTimeToNullableDateTime(incident.RaisedDateTime);
            // Hidden from anyone actually using these translators
            auditIncidentContract.RaisedFromTemplateID = null;
            auditIncidentContract.ResolutionID = GetResolutionID(incident.ResolutionID);
            auditIncidentContract.RootCauseID = GetRootCauseID(incident.RootCauseID);
            auditIncidentContract.SeverityID = GetSeverityID(incident.SeverityID);
            auditIncidentContract.SourceTypeID = GetIncidentSourceTypeID(incident.IncidentSourceTypeID);
            auditIncidentContract.StatusID = GetIncidentStatusID(incident.StatusID);
            auditIncidentContract.TargetDate = NullDateHelper.DateTimeToNullableDateTime(incident.TargetDateTime);
            auditIncidentContract.RaisedAgainstSupplierID = GetSupplierID(incident.RaisedAgainstSupplierID);
            auditIncidentContract.RaisedAgainstDepartmentID = GetDepartmentID(incident.RaisedAgainstDepartmentID);
            // Supplier contact, customer contact, raiser and closer are all people, so each goes
            // through GetPersonID and can pull that person's department, customer and supplier
            // into the lists too.
            auditIncidentContract.RaisedAgainstSupplierContactID = GetPersonID(incident.RaisedAgainstPersonID);
            auditIncidentContract.RaisedByCustomerID = GetCustomerID(incident.RaisingCustomerID);
            auditIncidentContract.RaisedByCustomerContactID = GetPersonID(incident.RaisingContactID);
            auditIncidentContract.RaisedByPersonID = GetPersonID(incident.RaisingPersonID);
            auditIncidentContract.ClosedByPersonID = GetPersonID(incident.ClosedByPersonID);
            auditIncidentContract.ClosedDateTime = NullDateHelper.DateTimeToNullableDateTime(incident.ClosedDateTime);
            // Copied as-is; the observation translator below maps -1 to null, while this one
            // passes the value through unchanged.
            auditIncidentContract.RaisedFromQuestionID = incident.RaisedFromQuestionID;
            return auditIncidentContract;
        }

        /// <summary>
        /// Built from the finding itself, with no reload of another object. A RaisedFromQuestionID
        /// of -1 becomes null, while 17 stays 17.
        /// </summary>
        private AuditObservationFindingContract GetAuditObservationFindingContract(AuditObservation finding)
        {
            var auditObservationFindingContract = new AuditObservationFindingContract
                                                      {
                                                          ID = finding.ID,
                                                          Number = finding.Number,
                                                          RaisedByPersonID = GetPersonID(finding.RaisedByPersonID),
                                                          RaisedDate = NullDateHelper.DateTimeToNullableDateTime(finding.DateRaisedDateTime),
                                                          Details = finding.Details,
                                                          RaisedFromQuestionID = finding.RaisedFromQuestionID != -1 ? (int?)finding.RaisedFromQuestionID : null
                                                      };
            return auditObservationFindingContract;
        }

        /// <summary>
        /// Combines the finding's own ID, number, details and risk values with status, source link,
        /// report type, owner and dates from the OccurrenceIncident loaded through
        /// OccurrenceIncidentID.
        /// </summary>
        private AuditOccurrenceIncidentFindingContract GetAuditOccurrenceIncidentFindingContract(AuditOccurrenceIncidentFinding finding)
        {
            var auditOccurrenceIncidentFindingContract = new AuditOccurrenceIncidentFindingContract();
            // Loaded by OccurrenceIncidentID, not by the finding's ID as the plain incident
            // translator does.
            var incident = OccurrenceIncident.GetOccurrenceIncident(finding.OccurrenceIncidentID);
            auditOccurrenceIncidentFindingContract.ID = finding.ID;
            auditOccurrenceIncidentFindingContract.Number = finding.Number;
            auditOccurrenceIncidentFindingContract.Details = finding.Details;
            // Only the status goes through a lookup helper; OwnerPersonID below is copied
            // directly, so no PersonContract is added for the owner by this method.
            auditOccurrenceIncidentFindingContract.StatusID = GetIncidentStatusID(incident.StatusID);
            auditOccurrenceIncidentFindingContract.RiskValue = finding.RiskValue;
            auditOccurrenceIncidentFindingContract.RiskColour = finding.RiskColour;
            auditOccurrenceIncidentFindingContract.SourceLink = incident.SourceLink;
            auditOccurrenceIncidentFindingContract.RaisedFromQuestionID = finding.RaisedFromQuestionID;
            auditOccurrenceIncidentFindingContract.IncidentTypeName = incident.ReportTypeName;
            auditOccurrenceIncidentFindingContract.IncidentTypeID = incident.ReportTypeID;
            auditOccurrenceIncidentFindingContract.OwnerPersonID = incident.OwnerPersonID;
            auditOccurrenceIncidentFindingContract.EventDate = incident.EventDateTime;
            // DateTime.MinValue is treated as no target date and becomes null; any other value is
            // kept. EventDate above is copied without this check.
            auditOccurrenceIncidentFindingContract.TargetDate = incident.TargetDateTime == DateTime.MinValue ? (DateTime?)null : incident.TargetDateTime;

            return auditOccurrenceIncidentFindingContract;
        }
        /// <summary>
        /// Collects earlier audits by two queries, same title and, when a main scope item exists,
        /// same main scope, then translates each distinct audit once. An audit returned by both
        /// queries keeps the position of its first appearance.
        /// </summary>
        private AuditContract PopulateHistoricalAudits(Audit audit, AuditContract auditContract)
        {
            List<Audit> afterAuditHistoryLookup = new List<Audit>();
            List<AuditContract> historicalAuditObjects = new List<AuditContract>();

            // The current audit's ID is passed along with its title to the title-based query.
            var lastAudits = LastAuditList.GetLastAuditListByTitle(audit.ID, audit.Title);
            afterAuditHistoryLookup.AddRange(lastAudits.Cast<Audit>());

            var mainScopeItem = audit.AuditScopeItemsCollection.GetMainScopeItem();
            // Without a main scope item only the title query contributes.
            if (mainScopeItem != null)
            {
                // Scope matches are appended after title matches, so title matches come first in
                // the result.
                afterAuditHistoryLookup.AddRange(LastAuditList.GetLastAuditListByPrimaryScope(audit.ID, mainScopeItem.Type, mainScopeItem.ID).Cast<Audit>());
            }

            foreach (Audit historicalAudit in afterAuditHistoryLookup)
            {
                // This checks in the constructed list to see if our audit has already been added.
                if (historicalAuditObjects.Count(p => p.ID == historicalAudit.ID) == 0)
                {
                    // Duplicates are judged by audit ID against contracts already built. For
                    // example, audits 12 and 15 by title plus 15 and 20 by scope give contracts
                    // 12, 15 and 20.
                    historicalAuditObjects.Add(HistoricalFromBusinessObject(historicalAudit));
                }
            }

            auditContract.HistoricalAudits = historicalAuditObjects;
            return auditContract;
        }

        /// <summary>
        /// Only attachments whose StorageType is Database are included; any other storage type is
        /// left out of Attachments entirely.
        /// </summary>
        private static AuditContract PopulateAttachments(Audit audit, AuditContract auditContract)
        {
            var auditAttachmentContracts =
                (from auditAttachment in audit.AuditAttachmentsCollection.Cast<AuditAttachment>()
                    where auditAttachment.StorageType == FileStorageType.Database
                    select GetAuditAttachmentContract(auditAttachment)).ToList();

            auditContract.Attachments = auditAttachmentContracts;

            return auditContract;
        }

        /// <summary>
        /// Copies ID and name, then translates every item of the attachment in the order
        /// AttachmentItems yields them.
        /// </summary>
        private static OfflineAudit.DataContracts.BusinessObjects.AuditAttachmentContract GetAuditAttachmentContract(AuditAttachment attachment)
        {
            var auditAttachmentContract = new AuditAttachmentContract
                                              {
                                                  ID = attachment.ID,
                                                  Name = attachment.Name
                                              };
            var auditAttachmentItemContracts =
                (from auditAttachmentItem in attachment.AttachmentItems.Cast<AuditAttachmentItem>()
                    select GetAuditAttachmentItemContract(auditAttachmentItem)).ToList();
            // An attachment with no items gets an empty Items list rather than none.
            auditAttachmentContract.Items = auditAttachmentItemContracts;

            return auditAttachmentContract;
        }

        private static OfflineAudit.DataContracts.BusinessObjects.AuditAttachmentItemContract GetAuditAttachmentItemContract(AuditAttachmentItem auditAttachmentItem)
        {
            var auditAttachmentItemContract = new AuditAttachmentItemContract
                                                  {
                                                      ID = auditAttachmentItem.ID,
                                                      ModifiedDate = NullDateHelper.DateTimeToNullableDateTime(auditAttachmentItem.ModifiedDateTime),
                                                      IsIndex = auditAttachmentItem.IsIndex
                                                  };
            // URL items get the absolute path as Url; file items get display name and size
            // instead, so each item contract has one of the two sets of fields filled.
            if (auditAttachmentItem.IsURL)
            {
                auditAttachmentItemContract.Url = auditAttachmentItem.AbsolutePath;
                auditAttachmentItemContract.Type = AttachmentTypeContract.Url;
            }
            else
            {
                auditAttachmentItemContract.Type = AttachmentTypeContract.File;
                auditAttachmentItemContract.DisplayFileName = auditAttachmentItem.DisplayFileName;
                auditAttachmentItemContract.FileSize = auditAttachmentItem.FileSize;
            }
            return auditAttachmentItemContract;
        }

        /// <summary>
        /// One contract per checklist in collection order. The typed range variable casts each
        /// element to AuditChecklist, so an element of another type would throw
        /// InvalidCastException.
        /// </summary>
        private AuditContract PopulateChecklists(Audit audit, AuditContract auditContract)
        {
            var auditChecklistContracts =
                (from AuditChecklist checklist in audit.AuditChecklistsCollection
                    select GetAuditChecklistContract(checklist)).ToList();

            auditContract.CheckLists = auditChecklistContracts;

            return auditContract;
        }

        /// <summary>
        /// Completion date and completing person may be absent; GetPersonID turns a -1 person ID
        /// into null and registers a real one.
        /// </summary>
        private AuditChecklistContract GetAuditChecklistContract(AuditChecklist checklist)
        {
            AuditChecklistContract auditChecklistContract = new AuditChecklistContract
                                                                {
                                                                    ID = checklist.ID, 
                                                                    Title = checklist.Title, 
                                                                    Description = checklist.Description, 
                                                                    CompletedOnDateTime = NullDateHelper.DateTimeToNullableDateTime(checklist.CompletedDateTime), 
                                                                    CompletedByPersonID = GetPersonID(checklist.CompletedByPersonID)
                                                                };

            // Questions are attached after the checklist fields, and every question's referenced
            // items are registered along the way.
            auditChecklistContract = GetChecklistQuestions(checklist, auditChecklistContract);

            return auditChecklistContract;
        }

        /// <summary>
        /// Questions keep the collection order; SortOrder and Level are copied through unchanged.
        /// </summary>
        private AuditChecklistContract GetChecklistQuestions(AuditChecklist checklist, AuditChecklistContract contract)
        {
            var questions =
                (from AuditChecklistQuestion question in checklist.AuditChecklistQuestionsCollection
                    select GetQuestion(question)).ToList();

            contract.Questions = questions;

            return contract;
        }

        /// <summary>
        /// Category questions act as headings: they keep only the fields set in this initializer,
        /// and everything inside the IsCategory check below is skipped for them.
        /// </summary>
        private AuditChecklistQuestionContract GetQuestion(AuditChecklistQuestion question)
        {
            var auditChecklistQuestionContract = new AuditChecklistQuestionContract
                                                     {
                                                         ID = question.ID, 
                                                         Guidance = question.Guidance, 
                                                         Number = question.Number, 
                                                         QuestionText = question.QuestionText, 
                                                         SortOrder = question.SortOrder, 
                                                         Level = question.Level, 
                                                         IsCategory = question.IsCategory
                                                     };

            if (!question.IsCategory)
            {
                // Starts from the question's own area: -1 gives null, a real ID is registered with
                // its parent chain.
                auditChecklistQuestionContract.AreaOfStandardID = GetAreaOfStandardID(question.AreaOfStandardID);
                if (question.AreaOfStandardsCollection != null)
                {
                    var areasOfStandards = question.AreaOfStandardsCollection.OfType<AuditChecklistQuestionAreaOfStandard>();
                    // When the question has no area of its own but exactly one linked area, that
                    // area's ID is used. For example, AreaOfStandardID -1 with one link of ID 42
                    // gives 42, and the loop below registers 42 through GetAreaOfStandardID. With
                    // two links the field stays null.
                    if (areasOfStandards.Count() == 1 && question.AreaOfStandardID < 0)
                        auditChecklistQuestionContract.AreaOfStandardID = areasOfStandards.First().ID;
                    // The collection check above leaves AreaOfStandards unset when the business
                    // object has no collection; an empty collection gives an empty list.
                    var areaOfStandardContracts = new List<AuditChecklistQuestionAreaOfStandardContract>();
                    foreach (var questionAreaOfStandard in areasOfStandards)
                    {
                        AuditChecklistQuestionAreaOfStandardContract auditChecklistQuestionAreaOfStandardContract =
                            new AuditChecklistQuestionAreaOfStandardContract();
                        // A null from the helper, which happens for -1, is stored as -1.
                        auditChecklistQuestionAreaOfStandardContract.AreaOfStandardID = GetAreaOfStandardID(questionAreaOfStandard.ID) ?? -1;
                        auditChecklistQuestionAreaOfStandardContract.StandardName = questionAreaOfStandard.StandardName;
                        auditChecklistQuestionAreaOfStandardContract.StandardDescription = questionAreaOfStandard.StandardDescription;
                        areaOfStandardContracts.Add(auditChecklistQuestionAreaOfStandardContract);
                    }
                    auditChecklistQuestionContract.AreaOfStandards = areaOfStandardContracts;
                }
                // Response text, scores, not-applicable flag and additional details are copied for
                // every non-category question, with or without predefined responses.
                auditChecklistQuestionContract.ResponseText = question.Response;
                // A stored 0 is sent as null, so zero counts as no score, while 5 stays 5;
                // ActualScore below follows the same rule.
                auditChecklistQuestionContract.Score = question.Score == 0 ? (int?)null : question.Score;
                auditChecklistQuestionContract.ActualScore = question.ActualScore == 0 ? (int?)null : question.ActualScore;
                auditChecklistQuestionContract.NotApplicable = question.NotApplicable;
                auditChecklistQuestionContract.AdditionalDetails = question.AdditionalDetails;
                // Predefined-response settings are copied only when the question uses them;
                // otherwise these contract fields keep their defaults and no severity, source type
                // or secondary response is registered for the question.
                if (question.UsePredefinedResponse)
                {
                    auditChecklistQuestionContract.UsePredefinedResponse = question.UsePredefinedResponse;
                    auditChecklistQuestionContract.YesResponseText = question.YesResponseText;
                    auditChecklistQuestionContract.AllowEditYesReponseText = question.AllowEditYesResponseText;
                    auditChecklistQuestionContract.AllowEditNoResponseText = question.AllowEditNoResponseText;
                    auditChecklistQuestionContract.NoResponseText = question.NoResponseText;
                    // Severities and source types for the nonconformances raised on No or Partial
                    // answers go through lookup helpers and so join the reference lists; the risk
                    // assessment IDs are copied raw.
                    auditChecklistQuestionContract.NoResponseNCSeverityID = GetSeverityID(question.NoResponseNcSeverityID);
                    auditChecklistQuestionContract.NoResponseNCSourceID = GetIncidentSourceTypeID(question.NoResponseNcSourceID);
                    auditChecklistQuestionContract.RaiseNCOnNoResponse = question.RaiseNcOnNoResponse;
                    auditChecklistQuestionContract.NoResponseNCRaiseAsOccInc = question.NoResponseNCRaiseAsOccInc;
                    auditChecklistQuestionContract.NoResponseNCRiskAssessmentID = question.NoResponseNCRiskAssessmentID;
                    auditChecklistQuestionContract.PartialResponseText = question.PartialResponseText;
                    auditChecklistQuestionContract.AllowEditPartialResponseText = question.AllowEditPartialResponseText;
                    auditChecklistQuestionContract.RaiseNCOnPartialResponse = question.RaiseNcOnPartialResponse;
                    auditChecklistQuestionContract.PartialResponseNCRaiseAsOccInc = question.PartialResponseNCRaiseAsOccInc;
                    auditChecklistQuestionContract.PartialResponseNCRiskAssessmentID = question.PartialResponseNCRiskAssessmentID;
                    auditChecklistQuestionContract.PartialResponseNCSeverityID = GetSeverityID(question.PartialResponseNcSeverityID);
                    auditChecklistQuestionContract.PartialResponseNCSourceID = GetIncidentSourceTypeID(question.PartialResponseNcSourceID);
                    // Mapped by GetPredefinedResult, which throws for any enum value it does not
                    // name.
                    auditChecklistQuestionContract.PredefinedResult = GetPredefinedResult(question.PredefinedResult);
                    auditChecklistQuestionContract.SecondaryResponseID = GetSecondaryResponseID(question.SecondaryResponseID);
                    auditChecklistQuestionContract.NoResponseSecondaryResponseRequired = question.NoResponseSecondaryResponseRequired;
                    auditChecklistQuestionContract.PartialResponseSecondaryResponseRequired = question.PartialResponseSecondaryResponseRequired;
                }
                // AuditorActions stays unset when the business object has no collection; an empty
                // collection gives an empty list.
                if (question.AuditorActionsCollection != null)
                {
                    var auditChecklistQuestionAuditorActionContracts = new List<AuditChecklistQuestionAuditorActionContract>();
                    // The foreach casts each element to AuditChecklistQuestionAuditorAction, so an
                    // element of another type would throw InvalidCastException.
                    foreach (AuditChecklistQuestionAuditorAction auditAuditorAction in question.AuditorActionsCollection)
                    {
                        var newAction = new AuditChecklistQuestionAuditorActionContract();
                        newAction.Reference = auditAuditorAction.Reference;
                        newAction.Action = auditAuditorAction.Action;
                        newAction.IsChecked = auditAuditorAction.IsChecked;

                        auditChecklistQuestionAuditorActionContracts.Add(newAction);
                    }
                    auditChecklistQuestionContract.AuditorActions = auditChecklistQuestionAuditorActionContracts;
                }
                // Action notes are copied whether or not auditor actions exist.
                auditChecklistQuestionContract.ActionNotes = question.ActionNotes;
            }
            return auditChecklistQuestionContract;
        }

        /// <summary>
        /// Maps Pass, Fail, PartialPass and NotSpecified to Yes, No, Partial and None. Any other
        /// value throws InvalidDataException, which reaches the caller and stops the whole audit
        /// translation.
        /// </summary>
        private static ChecklistQuestionPredefinedResponseContract GetPredefinedResult(QuestionPredefinedResult result)
        {
            switch (result)
            {
                case QuestionPredefinedResult.Pass:
                    return ChecklistQuestionPredefinedResponseContract.Yes;
                case QuestionPredefinedResult.Fail:
                    return ChecklistQuestionPredefinedResponseContract.No;
                case QuestionPredefinedResult.PartialPass:
                    return ChecklistQuestionPredefinedResponseContract.Partial;
                case QuestionPredefinedResult.NotSpecified:
                    return ChecklistQuestionPredefinedResponseContract.None;
                default:
                    throw new InvalidDataException("Unexpected value for QuestionPredefinedResult");
            }
        }

        /// <summary>
        /// One note contract per note. A creator of -1 becomes null from GetPersonID and then -1
        /// again through the ?? operator; a real creator is also registered in PersonReferences.
        /// </summary>
        private AuditContract PopulateNotes(Audit audit, AuditContract auditContract)
        {
            var auditNoteContracts =
                (from AuditNote note in audit.AuditNotesCollection
                    select
                        new AuditNoteContract
                            {
                                ID = note.ID, 
                                CreatedByPersonID = GetPersonID(note.CreatedByPersonID) ?? -1, 
                                CreatedDateTime = NullDateHelper.DateTimeToNullableDateTime(note.DateTimeCreated), 
                                Subject = note.NoteSubject, 
                                Note = note.NoteText
                            }).ToList();

            // An audit without notes gets an empty list.
            auditContract.Notes = auditNoteContracts;

            return auditContract;
        }

        /// <summary>
        /// The auditee's own ID is used as the person ID, so each auditee is registered as a person
        /// along with that person's department, customer and supplier; -1 maps to null and back to
        /// -1.
        /// </summary>
        private AuditContract PopulateAuditees(Audit audit, AuditContract auditContract)
        {
            var auditeeContracts =
                (from Auditee auditee in audit.AuditeesCollection
                    let auditeeContract =
                        new AuditeeContract
                            {
                                PersonID = GetPersonID(auditee.ID) ?? -1, 
                                Note = auditee.Note
                            }
                    select auditeeContract).ToList();

            auditContract.Auditees = auditeeContracts;

            return auditContract;
        }

        /// <summary>
        /// Same pattern as PopulateAuditees, applied to the auditors collection.
        /// </summary>
        private AuditContract PopulateAuditors(Audit audit, AuditContract auditContract)
        {
            var auditorContracts =
                (from Auditor auditor in audit.AuditorsCollection
                    let auditorContract =
                        new AuditorContract
                            {
                                PersonID = GetPersonID(auditor.ID) ?? -1, 
                                Note = auditor.Note
                            }
                    select auditorContract).ToList();

            auditContract.Auditors = auditorContracts;

            return auditContract;
        }

        /// <summary>
        /// Copies the audit's header fields and registers the lead auditor, the agreeing person and
        /// both user-defined fields, each with whatever that lookup pulls in.
        /// </summary>
        private AuditContract PopulateAuditSummaryDetails(Audit audit, AuditContract auditContract)
        {
            auditContract.ID = audit.ID;
            auditContract.Number = audit.Number;
            auditContract.ActualStartDate = NullDateHelper.DateTimeToNullableDateTime(audit.ActualStartDateTime);
            auditContract.ActualEndDate = NullDateHelper.DateTimeToNullableDateTime(audit.ActualEndDateTime);
            auditContract.ScheduledStartDate = NullDateHelper.DateTimeToNullableDateTime(audit.ScheduledStartDateTime);
            auditContract.ScheduledEndDate = NullDateHelper.DateTimeToNullableDateTime(audit.ScheduledEndDateTime);
            auditContract.AuditCategoryName = audit.AuditCategoryDescription;
            auditContract.Title = audit.Title;
            auditContract.TitleSource = audit.TitleSource;
            auditContract.AuditStatusReference = GetStatusFromAuditStatus(audit.StatusID);
            // StatusID is read back from the status reference built on the line above, so both
            // hold the integer value of audit.StatusID.
            auditContract.StatusID = auditContract.AuditStatusReference.ID;
            auditContract.LeadAuditorPersonID = GetPersonID(audit.LeadAuditorPersonID);
            auditContract.ScheduleConfirmed = audit.ScheduleConfirmed;
            auditContract.FindingsCompleteDate = NullDateHelper.DateTimeToNullableDateTime(audit.FindingsCompleteDateTime);
            auditContract.AgreedByPersonID = GetPersonID(audit.AgreedByPersonID);
            auditContract.AgreedOnDate = NullDateHelper.DateTimeToNullableDateTime(audit.AgreedOnDateTime);
            auditContract.TargetDate = NullDateHelper.DateTimeToNullableDateTime(audit.TargetDateTime);
            auditContract.ScheduledDuration = audit.ScheduledDuration;
            auditContract.ActualDuration = audit.ActualDuration;
            // -1 means no unit and becomes null, while 3 stays 3; ActualDurationUnitID below
            // follows the same rule.
            auditContract.ScheduledDurationUnitID = audit.ScheduledDurationUnitID != -1 ? (int?)audit.ScheduledDurationUnitID : null;
            auditContract.ActualDurationUnitID = audit.ActualDurationUnitID != -1 ? (int?)audit.ActualDurationUnitID : null;
            // Each user-defined field value is registered together with its parent chain.
            auditContract.UserDefinedField1ID = GetAuditUserDefinedField1ID(audit.UserDefinedField1ID);
            auditContract.UserDefinedField2ID = GetAuditUserDefinedField2ID(audit.UserDefinedField2ID);

            return auditContract;
        }

        /// <summary>
        /// Registers every scope item's target in the matching reference list, then adds one scope
        /// item contract for each distinct pair of ID and type.
        /// </summary>
        private AuditContract PopulateScopeItems(Audit audit, AuditContract auditContract)
        {
            var auditScopeItemContracts = new List<AuditScopeItemContract>();
            foreach (AuditScopeItem item in audit.AuditScopeItemsCollection.Cast<AuditScopeItem>())
            {
                // The helpers are called only to add the target to a reference list; their return
                // value is discarded. Types not listed in the switch are still added as scope
                // items below, only without a reference entry.
                switch (item.Type)
                {
                    case ScopeItemType.AreaOfStandard:
                        GetAreaOfStandardID(item.ID);
                        break;
                    case ScopeItemType.Department:
                        GetDepartmentID(item.ID);
                        break;
                    case ScopeItemType.Document:
                        GetDocumentID(item.ID);
                        break;
                    case ScopeItemType.OtherSubject:
                        GetOtherSubjectID(item.ID);
                        break;
                    case ScopeItemType.Process:
                        GetProcessID(item.ID);
                        break;
                    case ScopeItemType.ProductOrService:
                        GetProductServiceID(item.ID);
                        break;
                    case ScopeItemType.Supplier:
                        GetSupplierID(item.ID);
                        break;

                        // Risk and Asset entries in the H&S
                    case ScopeItemType.Risk:
                        // If the risk API is offline or the call fails, GetRiskID returns null and
                        // caches nothing, yet the scope item is still added below without a
                        // matching risk reference.
                        GetRiskID(item.ID);
                        break;
                    case ScopeItemType.HazardRegisterItem:
                        // Hazard and asset register lookups follow the same rule: when they fail,
                        // the scope item is kept without a register entry.
                        GetHazardRegisterID(item.ID);
                        break;
                    case ScopeItemType.AssetRegister:
                        GetAssetRegisterID(item.ID);
                        break;
                }

                // Duplicates are judged by ID together with translated type, so Department 5 and
                // Process 5 both stay, while a second Department 5 is dropped.
                if (auditScopeItemContracts.Count(p => p.ScopeItemID == item.ID && p.ScopeItemType == ScopeItemTranslator.GetScopeItemType(item.Type)) == 0)
                {
                    // Building the scope item contract is left to ScopeItemTranslator; only the
                    // duplicate check is done here.
                    auditScopeItemContracts.Add(ScopeItemTranslator.GetScopeItem(item));
                }
            }
            auditContract.ScopeItems = auditScopeItemContracts;
            // The main scope item is copied from the audit's own fields rather than picked from
            // the list built above.
            auditContract.MainScopeItemID = audit.MainScopeID;
            auditContract.MainScopeItemType = ScopeItemTranslator.GetScopeItemType(audit.MainScopeType);

            return auditContract;
        }

        /// <summary>
        /// Loads the audit status lookup list on every call and takes the name of the entry whose
        /// ID equals the enum's integer value.
        /// </summary>
        private static AuditStatusContract GetStatusFromAuditStatus(AuditStatus status)
        {
            var auditStatus = AuditStatusLookupList.GetAuditStatusLookupList();
            return new AuditStatusContract
                       {
                           ID = (int) status, 
                           Name = auditStatus.ROAuditStatusByID((int) status).Name
                       };
        }

        /// <summary>
        /// Follows the shared lookup pattern, but on a miss it first registers the person's
        /// department, customer and supplier and adds the person afterwards. If one of those
        /// lookups throws, as GetCustomerID and GetSupplierID do for an item not found, the person
        /// is not added and the exception reaches the caller.
        /// </summary>
        private int? GetPersonID(int personID)
        {
            if (personID == -1)
            {
                return null;
            }

            // SingleOrDefault throws InvalidOperationException if two entries share an ID; entries
            // are added only after a miss here.
            var personContractFromList = PersonReferences.SingleOrDefault(p => p.ID == personID);
            if (personContractFromList == null)
            {
                var personContract = PersonTranslator.GetContractForPerson(personID);
                if (personContract.DepartmentID != null)
                    GetDepartmentID(personContract.DepartmentID.Value);

                if (personContract.CustomerID != null)
                    GetCustomerID(personContract.CustomerID.Value);

                if (personContract.SupplierID != null)
                    GetSupplierID(personContract.SupplierID.Value);

                // The person is appended only after the linked department, customer and supplier
                // lookups have returned.
                PersonReferences.Add(personContract);
                return personContract.ID;
            }
            else
            {
                return personContractFromList.ID;
            }
        }

        /// <summary>
        /// Recursive method to get the ID of a ManagedItem with parameters from our Contract
        /// </summary>
        /// <param name="auditUserDefinedField1ID">The ID of the business object to retrieve</param>
        /// <returns></returns>
        private int? GetAuditUserDefinedField1ID(int auditUserDefinedField1ID)
        {
            // -1 means no value: null is returned and nothing is loaded or cached.
            if (auditUserDefinedField1ID == -1)
            {
                return null;
            }

            var auditUserDefinedField1Contract = AuditUserDefinedField1References.SingleOrDefault(p => p.ID == auditUserDefinedField1ID);
            if (auditUserDefinedField1Contract == null)
            {
                var auditUserDefinedField1 = AuditUserDefinedField1.GetAuditUserDefinedField1(auditUserDefinedField1ID);
                var contract = ManagedListTranslator.GetUserDefinedField1Contract(auditUserDefinedField1);
                // The contract is added before its parent is visited, so a ParentID chain that led
                // back to an item already seen would hit the cache and stop instead of recursing
                // without end. Example: item 7 with parent 3, whose parent is unset, adds 7 then
                // 3.
                AuditUserDefinedField1References.Add(contract);
                if (contract.ParentID != null)
                    GetAuditUserDefinedField1ID(contract.ParentID.Value);

                // The requested item's ID is returned, so 7 in the example above; the recursive
                // call's result for the parent is discarded.
                return contract.ID;
            }
            else
            {
                return auditUserDefinedField1Contract.ID;
            }
        }

        /// <summary>
        /// Same as the first user-defined field lookup, run against the second field's list and
        /// business object.
        /// </summary>
        private int? GetAuditUserDefinedField2ID(int auditUserDefinedField2ID)
        {
            if (auditUserDefinedField2ID == -1)
            {
                return null;
            }

            var auditUserDefinedField2Contract = AuditUserDefinedField2References.SingleOrDefault(p => p.ID == auditUserDefinedField2ID);
            if (auditUserDefinedField2Contract == null)
            {
                var auditUserDefinedField2 = AuditUserDefinedField2.GetAuditUserDefinedField2(auditUserDefinedField2ID);
                var contract = ManagedListTranslator.GetUserDefinedField2Contract(auditUserDefinedField2);
                AuditUserDefinedField2References.Add(contract);
                if (contract.ParentID != null)
                    GetAuditUserDefinedField2ID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return auditUserDefinedField2Contract.ID;
            }
        }

        /// <summary>
        /// Loads, translates and caches an area of standard, then walks up ParentID so every
        /// ancestor ends up in AreaOfStandardReferences as well.
        /// </summary>
        private int? GetAreaOfStandardID(int areaOfStandardID)
        {
            if (areaOfStandardID == -1)
            {
                return null;
            }

            var areaOfStandardContract = AreaOfStandardReferences.SingleOrDefault(p => p.ID == areaOfStandardID);
            if (areaOfStandardContract == null)
            {
                var areaOfStandard = OblaVo.Bacchus.BusinessObjects.Common.AreaOfStandard.GetAreaOfStandard(areaOfStandardID);
                var contract = ManagedListTranslator.GetAreaOfStandardContract(areaOfStandard);
                // Added before the parent walk, the same ordering that stops the user-defined
                // field lookups from looping.
                AreaOfStandardReferences.Add(contract);
                if (contract.ParentID != null)
                    GetAreaOfStandardID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return areaOfStandardContract.ID;
            }
        }

        /// <summary>
        /// Department lookup: cache on a miss, then register the parent chain, with the same
        /// add-before-recurse order as the other hierarchical lookups.
        /// </summary>
        private int? GetDepartmentID(int departmentID)
        {
            if (departmentID == -1)
            {
                return null;
            }

            var departmentContract = DepartmentReferences.SingleOrDefault(p => p.ID == departmentID);
            if (departmentContract == null)
            {
                var department = OblaVo.Bacchus.BusinessObjects.Common.Department.GetDepartment(departmentID, true);
                var contract = ManagedListTranslator.GetDepartmentContract(department);
                DepartmentReferences.Add(contract);
                if (contract.ParentID != null)
                    GetDepartmentID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return departmentContract.ID;
            }
        }

        /// <summary>
        /// Documents have no parent walk; the contract is built straight from the ID by
        /// ManagedListTranslator, with no business object loaded here.
        /// </summary>
        private int? GetDocumentID(int documentID)
        {
            if (documentID == -1)
            {
                return null;
            }

            var documentContract = DocumentReferences.SingleOrDefault(p => p.ID == documentID);
            if (documentContract == null)
            {
                var contract = ManagedListTranslator.GetDocumentContract(documentID);
                DocumentReferences.Add(contract);

                return contract.ID;
            }
            else
            {
                return documentContract.ID;
            }
        }

        /// <summary>
        /// Fault categories are cached and then register their parent chain.
        /// </summary>
        private int? GetFaultCategoryID(int faultCategoryID)
        {
            if (faultCategoryID == -1)
            {
                return null;
            }

            var faultCategoryContract = FaultCategoryReferences.SingleOrDefault(p => p.ID == faultCategoryID);
            if (faultCategoryContract == null)
            {
                var faultCategory = OblaVo.Bacchus.BusinessObjects.Incidents.FaultCategory.GetFaultCategory(faultCategoryID);
                var contract = ManagedListTranslator.GetFaultCategoryContract(faultCategory);
                FaultCategoryReferences.Add(contract);
                if (contract.ParentID != null)
                    GetFaultCategoryID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return faultCategoryContract.ID;
            }
        }

        /// <summary>
        /// Other subjects are cached and then register their parent chain, reached here from audit
        /// scope items.
        /// </summary>
        private int? GetOtherSubjectID(int otherSubjectID)
        {
            if (otherSubjectID == -1)
            {
                return null;
            }

            var otherSubjectContract = OtherSubjectReferences.SingleOrDefault(p => p.ID == otherSubjectID);
            if (otherSubjectContract == null)
            {
                var otherSubject = OblaVo.Bacchus.BusinessObjects.Audits.OtherSubject.GetOtherSubject(otherSubjectID);
                var contract = ManagedListTranslator.GetOtherSubjectContract(otherSubject);
                OtherSubjectReferences.Add(contract);
                if (contract.ParentID != null)
                    GetOtherSubjectID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return otherSubjectContract.ID;
            }
        }

        /// <summary>
        /// Processes are cached and then register their parent chain.
        /// </summary>
        private int? GetProcessID(int processID)
        {
            if (processID == -1)
            {
                return null;
            }

            var processContract = ProcessReferences.SingleOrDefault(p => p.ID == processID);
            if (processContract == null)
            {
                var process = OblaVo.Bacchus.BusinessObjects.Common.Process.GetProcess(processID);
                var contract = ManagedListTranslator.GetProcessContract(process);
                ProcessReferences.Add(contract);
                if (contract.ParentID != null)
                    GetProcessID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return processContract.ID;
            }
        }

        /// <summary>
        /// Products and services are cached and then register their parent chain.
        /// </summary>
        private int? GetProductServiceID(int productServiceID)
        {
            if (productServiceID == -1)
            {
                return null;
            }

            var productServiceContract = ProductServiceReferences.SingleOrDefault(p => p.ID == productServiceID);
            if (productServiceContract == null)
            {
                var productService = OblaVo.Bacchus.BusinessObjects.Common.ProductService.GetProductService(productServiceID);
                var contract = ManagedListTranslator.GetProductServiceContract(productService);
                ProductServiceReferences.Add(contract);
                if (contract.ParentID != null)
                    GetProductServiceID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return productServiceContract.ID;
            }
        }    

        /// <summary>
        /// Suppliers come from a lookup list queried by the ID; parent suppliers are then
        /// registered the same way.
        /// </summary>
        private int? GetSupplierID(int supplierID)
        {
            if (supplierID == -1)
            {
                return null;
            }

            var supplierContract = SupplierReferences.SingleOrDefault(p => p.ID == supplierID);
            if (supplierContract == null)
            {
                var supplierLookupList = OblaVo.Bacchus.BusinessObjects.Common.SupplierLookupList.GetSupplierLookupList(supplierID);
                // Anything other than exactly one row throws ItemNotFoundException, which this
                // class does not catch, so the whole translation fails rather than returning a
                // contract without the supplier.
                if(supplierLookupList.Count == 0 || supplierLookupList.Count > 1) throw new Exceptions.ItemNotFoundException($"Could not find supplier ID {supplierID}");
                var supplier = supplierLookupList[0];
                var contract = ManagedListTranslator.GetSupplierContract(supplier);
                SupplierReferences.Add(contract);
                if (contract.ParentID != null)
                    GetSupplierID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return supplierContract.ID;
            }
        }

        /// <summary>
        /// Risk lookups use FirstOrDefault and match on ID alone, while the hazard and asset
        /// register lookups also compare ObjectType.
        /// </summary>
        private int? GetRiskID(int riskID)
        {
            if (riskID == -1)
            {
                return null;
            }

            var riskContract = RiskReferences.FirstOrDefault(r => r.ID == riskID);
            if (riskContract != null) return riskContract.ID;
            
            int? riskRegisterAssetID = null;

            try
            {
                RiskRequest riskApiRequest = new RiskRequest();
                // An offline API gives null and caches nothing, so a later call for the same ID
                // tries the API again.
                if (!riskApiRequest.ConnectionProvider.ApiOnline) return null;
                var risk = riskApiRequest.GetObjectById(riskID);
                riskContract = ManagedListTranslator.GetRiskContract(risk);
                // Cached before the ID is read back, so within this translator a later lookup for
                // the same risk is answered from the list.
                RiskReferences.Add(riskContract);
                riskRegisterAssetID = riskContract.ID;
            }
            catch { }

            // Any exception from creating the request, fetching or translating is swallowed by the
            // empty catch and leaves the result null, in which case nothing was added to the list.
            return riskRegisterAssetID;
        }

        /// <summary>
        /// The cache check matches entries with the ObjectType the register translator sets
        /// (HazardRegister), so each register is fetched and added once. An offline API or an
        /// exception gives null and caches nothing.
        /// </summary>
        private int? GetHazardRegisterID(int hazardID)
        {
            if (hazardID == -1)
            {
                return null;
            }

            // An entry for the same ID but another ObjectType does not count as a hit.
            var hazardRegisterContract = HazardRegisterReferences.FirstOrDefault(r => r.ID == hazardID && r.ObjectType == RiskRegisterObjectTypeContract.HazardRegister);
            if (hazardRegisterContract != null) return hazardRegisterContract.ID;

            int? riskRegisterHazardID = null;

            try
            {
                HazardRegisterRequest hazardRegisterApiRequest = new HazardRegisterRequest();
                if (!hazardRegisterApiRequest.ConnectionProvider.ApiOnline) return null;
                var hazardRegister = hazardRegisterApiRequest.GetObjectById(hazardID);
                hazardRegisterContract = ManagedListTranslator.GetHazardRegisterContract(hazardRegister);
                HazardRegisterReferences.Add(hazardRegisterContract);
                riskRegisterHazardID = hazardRegisterContract.ID;
            }
            catch { }

            return riskRegisterHazardID;
        }

        /// <summary>
        /// Same rules as GetHazardRegisterID: cache hits require ObjectType AssetRegister, and an
        /// offline API or a failure gives null without caching.
        /// </summary>
        private int? GetAssetRegisterID(int assetID)
        {
            if (assetID == -1)
            {
                return null;
            }

            // As in the hazard lookup, an entry for the same ID but another ObjectType does not
            // count as a hit.
            var assetRegisterContract = AssetRegisterReferences.FirstOrDefault(r => r.ID == assetID && r.ObjectType == RiskRegisterObjectTypeContract.AssetRegister);
            if (assetRegisterContract != null) return assetRegisterContract.ID;

            int? riskRegisterAssetID = null;

            try
            {
                AssetRegisterRequest assetRegisterApiRequest = new AssetRegisterRequest();
                if (!assetRegisterApiRequest.ConnectionProvider.ApiOnline) return null;
                var assetRegister = assetRegisterApiRequest.GetObjectById(assetID);
                assetRegisterContract = ManagedListTranslator.GetAssetRegisterContract(assetRegister);
                AssetRegisterReferences.Add(assetRegisterContract);
                riskRegisterAssetID = assetRegisterContract.ID;
            }
            catch { }

            return riskRegisterAssetID;
        }


        /// <summary>
        /// Resolutions are cached and then register their parent chain.
        /// </summary>
        private int? GetResolutionID(int resolutionID)
        {
            if (resolutionID == -1)
            {
                return null;
            }

            var resolutionContract = ResolutionReferences.SingleOrDefault(p => p.ID == resolutionID);
            if (resolutionContract == null)
            {
                var resolution = OblaVo.Bacchus.BusinessObjects.Incidents.Resolution.GetResolution(resolutionID);
                var contract = ManagedListTranslator.GetResolutionContract(resolution);
                ResolutionReferences.Add(contract);
                if (contract.ParentID != null)
                    GetResolutionID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return resolutionContract.ID;
            }
        }

        /// <summary>
        /// Root causes are cached and then register their parent chain.
        /// </summary>
        private int? GetRootCauseID(int rootCauseID)
        {
            if (rootCauseID == -1)
            {
                return null;
            }

            var rootCauseContract = RootCauseReferences.SingleOrDefault(p => p.ID == rootCauseID);
            if (rootCauseContract == null)
            {
                var rootCause = OblaVo.Bacchus.BusinessObjects.Incidents.RootCause.GetRootCause(rootCauseID);
                var contract = ManagedListTranslator.GetRootCauseContract(rootCause);
                RootCauseReferences.Add(contract);
                if (contract.ParentID != null)
                    GetRootCauseID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return rootCauseContract.ID;
            }
        }

        /// <summary>
        /// Severities are cached with no parent walk.
        /// </summary>
        private int? GetSeverityID(int severityID)
        {
            if (severityID == -1)
            {
                return null;
            }

            var severityContract = SeverityReferences.SingleOrDefault(p => p.ID == severityID);
            if (severityContract == null)
            {
                var severity = OblaVo.Bacchus.BusinessObjects.Incidents.Severity.GetSeverity(severityID);
                var contract = ManagedListTranslator.GetSeverityContract(severity);
                SeverityReferences.Add(contract);

                return contract.ID;
            }
            else
            {
                return severityContract.ID;
            }
        }

        /// <summary>
        /// Source types are stored in NonConformanceSourceTypeReferences and register their parent
        /// chain.
        /// </summary>
        private int? GetIncidentSourceTypeID(int incidentSourceTypeID)
        {
            if (incidentSourceTypeID == -1)
            {
                return null;
            }

            var incidentSourceTypeContract = NonConformanceSourceTypeReferences.SingleOrDefault(p => p.ID == incidentSourceTypeID);
            if (incidentSourceTypeContract == null)
            {
                var incidentSourceType = OblaVo.Bacchus.BusinessObjects.Incidents.IncidentSourceType.GetIncidentSourceType(incidentSourceTypeID);
                var contract = ManagedListTranslator.GetNonConformanceSourceTypeContract(incidentSourceType);
                NonConformanceSourceTypeReferences.Add(contract);
                if (contract.ParentID != null)
                    GetIncidentSourceTypeID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return incidentSourceTypeContract.ID;
            }
        }

        /// <summary>
        /// Incident statuses are stored in NonConformanceStatusReferences with no parent walk.
        /// </summary>
        private int? GetIncidentStatusID(int statusID)
        {
            if (statusID == -1)
            {
                return null;
            }

            var incidentStatusContract = NonConformanceStatusReferences.SingleOrDefault(p => p.ID == statusID);
            if (incidentStatusContract == null)
            {
                var incidentStatus = OblaVo.Bacchus.BusinessObjects.Incidents.IncidentStatus.GetIncidentStatus(statusID);
                var contract = ManagedListTranslator.GetNonConformanceStatusContract(incidentStatus);
                NonConformanceStatusReferences.Add(contract);

                return contract.ID;
            }
            else
            {
                return incidentStatusContract.ID;
            }
        }

        /// <summary>
        /// Customers come from a lookup list queried by the ID, with no parent walk.
        /// </summary>
        private int? GetCustomerID(int customerID)
        {
            if (customerID == -1)
            {
                return null;
            }

            var customerContract = CustomerReferences.SingleOrDefault(p => p.ID == customerID);
            if (customerContract == null)
            {
                var customerLookupList = OblaVo.Bacchus.BusinessObjects.Common.CustomerLookupList.GetCustomerLookupList(customerID);
                // Both conditions reduce to a count other than one: zero rows or several rows
                // throw ItemNotFoundException, uncaught in this class.
                if(customerLookupList.Count == 0 || customerLookupList.Count != 1) throw new ItemNotFoundException($"Could not find customer ID {customerID}");
                var customer = customerLookupList[0];

                var contract = ManagedListTranslator.GetCustomerContract(customer);
                CustomerReferences.Add(contract);

                return contract.ID;
            }
            else
            {
                return customerContract.ID;
            }
        }

        /// <summary>
        /// Secondary responses are loaded as AuditQuestionSecondaryAssessment objects, cached, and
        /// then register their parent chain.
        /// </summary>
        private int? GetSecondaryResponseID(int secondaryResponseID)
        {
            if (secondaryResponseID == -1)
            {
                return null;
            }

            var secondaryResponseContract = SecondaryResponseReferences.SingleOrDefault(p => p.ID == secondaryResponseID);
            if (secondaryResponseContract == null)
            {
                var secondaryResponse = OblaVo.Bacchus.BusinessObjects.Audits.AuditQuestionSecondaryAssessment.GetAuditQuestionSecondaryAssessment(secondaryResponseID);
                var contract = ManagedListTranslator.GetSecondaryResponseContract(secondaryResponse);
                SecondaryResponseReferences.Add(contract);
                if (contract.ParentID != null)
                    GetSecondaryResponseID(contract.ParentID.Value);

                return contract.ID;
            }
            else
            {
                return secondaryResponseContract.ID;
            }
        }
    }
}
