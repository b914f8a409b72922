/*
 * Answers the audit operations: summaries, a single audit, checklist and nonconformance templates,
 * finding wizards, and the upload of a finished audit. Each method opens an
 * AuthenticatedServiceSession from its token and fetches business objects through ProviderFactory
 * adapters or business-object lists. It converts them to contracts before the using block ends.
 * Template lists are materialised with ToList so that no lazy query runs after the session closes.
 * Any exception becomes a SOAP fault through ErrorHandlerBehavior.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Incidents;
using OblaVo.Bacchus.BusinessObjects.Occurrences;
using OfflineAudit.Contracts.ServiceContracts;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.Server.WebServices.Adapters;
using OfflineAudit.Server.WebServices.DataContractTranslator;
using OfflineAudit.Server.WebServices.Exceptions;
using OfflineAudit.Server.WebServices.Helpers;
using OfflineAudit.Server.WebServices.Mapping;

namespace OfflineAudit.Server.WebServices.Services
{
    /// <summary>
    /// Every operation signs in with its token first and builds its whole answer inside that
    /// session.
    /// </summary>
    [ErrorHandlerBehavior]
    [ServiceBehavior]
    public class AuditService : IAuditService
    {
        public IEnumerable<AuditSummaryContract> GetAuditSummaries(string authenticationToken, AuditSummaryRequestContract request)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                // Passes the request's person and date range straight to the audit fetcher.
                return ProviderFactory.GetInstance<IAuditFetcher>().GetAuditSummaries(request.PersonID, request.StartDate, request.EndDate);
            }
        }

        /// <summary>
        /// Checks the audit out to the caller; without export permission, or for an unknown ID,
        /// the response carries no audit.
        /// </summary>
        public AuditResponseContract GetAudit(string authenticationToken, AuditRequestContract auditID)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var audit = ProviderFactory.GetInstance<IAuditFetcher>().GetAudit(auditID.AuditID);
                // An ID below zero counts as a missing audit, so Audit is null in both cases. The
                // translator's second argument is the negation of IncludeHistoricalAudits: asking
                // for history passes false.
                return new AuditResponseContract
                {
                    Audit = audit == null || audit.ID < 0 ? null : new AuditTranslator().FromBusinessObject(audit, !auditID.IncludeHistoricalAudits)
                };
            }
        }

        public IEnumerable<AuditChecklistTemplateContract> GetChecklistTemplates(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                // ToList converts every template while the session is still open.
                return AuditChecklistTemplateList.GetAuditChecklistTemplateList().Select(AuditChecklistTemplateTranslator.FromBusinessObject).ToList();
            }
        }

        public IEnumerable<NonConformanceFindingTemplateContract> GetAuditNonConformanceTemplates(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                return NonConformanceTemplateTranslator.FromList(IncidentTemplateList.GetIncidentTemplateList()).ToList();
            }
        }

        /// <summary>
        /// The occurrence incident wizard publications of the Audit module, each with its enabled
        /// risk matrices.
        /// </summary>
        public IEnumerable<NonConformanceFindingWizardContract> GetAuditNonConformanceWizards(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var wizards = new List<NonConformanceFindingWizardContract>();
                // Keeps only the publications whose ID equals the Audit module value; this filter
                // runs here in memory.
                foreach (var module in OccurrenceIncidentWizardPublishedModuleList.GetPublishedModuleList().Where(m => m.ID == (int)PublishedModule.AuditModule))
                {
                    // Loads the matrices before EnabledRiskMatrices is read.
                    module.LoadMatricesCollection();
                    wizards.Add(new NonConformanceFindingWizardContract
                    {
                        ID = module.ID,
                        Name = module.Name,
                        RiskAssessmentMatrices = RiskAssessmentMatrixTranslator.FromBOList(module.EnabledRiskMatrices).ToList()
                    });
                }
                // Empty when no published module carries the Audit module ID.
                return wizards;
            }
        }

        /// <summary>
        /// Without files to upload the audit is processed and saved at once. With files it is
        /// staged, and the upload ticket goes back for PutAttachmentItemChunk; the last chunk
        /// processes it.
        /// </summary>
        public UploadAuditResultContract CommitAudit(string authenticationToken, AuditContract audit)
        {
            // The session is passed to AuditProcessor, so processing runs under the same sign-in.
            using (var session = new AuthenticatedServiceSession(authenticationToken))
            {
                var processor = new AuditProcessor(session);
                // ToList fixes the attachment list once; its count chooses between saving now and
                // staging.
                var attachments = processor.GetAttachmentsToProcess(audit).ToList();
                // With no attachments, ProcessAudit runs with an empty question mapping list and
                // its result is returned as it is.
                if (attachments.Count == 0)
                    return processor.ProcessAudit(audit, true, new List<AuditChecklistQuestionMapping>());

                // With attachments, Successful only means the audit was staged. Broken rules and
                // created findings stay empty because nothing has been processed yet.
                return new UploadAuditResultContract
                {
                    Successful = true,
                    UploadTicket = AuditAttachmentProcessor.AddNewAudit(audit, attachments),
                    BrokenRules = new List<string>(),
                    NCsCreated = new List<string>(),
                    OccurrenceIncidentsCreated = new List<string>()
                };
            }
        }
    }
}
