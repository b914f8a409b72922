using System.Collections.Generic;
using System.ServiceModel;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.DataContracts.BusinessObjects;

namespace OfflineAudit.Contracts.ServiceContracts
{
	/// <summary>
	/// Performs Audit specific operations that are executed against QPulse and Clarizen.
	/// </summary>
	[ServiceContract]
	public interface IAuditService
	{
		/// <summary>
		/// Gets a collection of all audits as AuditSummaryContracts based on the passed filter criteria
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <param name="request">AuditSummaryRequestContract that indicates which criteria to fetch pending audits.</param>
		/// <returns>An IEnumerable of AuditSummaryContracts</returns>
		[OperationContract]
		IEnumerable<AuditSummaryContract> GetAuditSummaries(string authenticationToken, AuditSummaryRequestContract request);

		/// <summary>
		/// Gets the audit associated with the auditReportId, and any History entires if the relationalOption and parentId properties are set to History.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <param name="auditID">AuditRequestContract to specify which audit to fetch. if History is desired the parentId must be set to the auditSid of any record in the History.</param>
		/// <returns>AuditResponseContract populated with an audit.</returns>
		[OperationContract]
		AuditResponseContract GetAudit(string authenticationToken, AuditRequestContract auditID);

		/// <summary>
		/// Gets a collection of all Audit Checklist Templates contracts.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>An IEnumerable of AuditChecklistTemplateContract</returns>
		[OperationContract]
		IEnumerable<AuditChecklistTemplateContract> GetChecklistTemplates(string authenticationToken);

		/// <summary>
		/// Gets a collection of all Audit NonConformanceFindingTemplateContract contracts.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>An IEnumerable of NonConformanceFindingTemplateContract</returns>
		[OperationContract]
		IEnumerable<NonConformanceFindingTemplateContract> GetAuditNonConformanceTemplates(string authenticationToken);

		/// <summary>
		/// Gets a collection of all Audit NonConformanceFindingWizardContract contracts.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>An IEnumerable of NonConformanceFindingWizardContract</returns>
		[OperationContract]
		IEnumerable<NonConformanceFindingWizardContract> GetAuditNonConformanceWizards(string authenticationToken);

		/// <summary>
		/// Commits an audit report to QPulse or Clarizen.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid.</param>
		/// <param name="audit">the Audit Contract to be committed to QPulse or Clarizen</param>
		/// <returns>an UploadAuditResultContract informing the client of any warnings which were encountered when saving to QPulse or Clarizen.</returns>
		[OperationContract]
		UploadAuditResultContract CommitAudit(string authenticationToken, AuditContract audit);
	}
}
