using System.Collections.Generic;
using System.ServiceModel;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.DataContracts;
using OfflineAudit.DataContracts.AuditService;

namespace OfflineAudit.Contracts.ServiceContracts
{
	/// <summary>
	/// Service interface for reading QPulse Managed List elements.
	/// </summary>
	[ServiceContract]
	public interface IManagedListService
	{
		/// <summary>
		/// Gets a listing of AreaOfStandardContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of AreaOfStandardContract</returns>
		[OperationContract]
		IEnumerable<AreaOfStandardContract> GetAreaOfStandardList(string authenticationToken);

		/// <summary>
		/// Gets a listing of AuditUserDefinedField1Contracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of AuditUserDefinedField1Contract</returns>
		[OperationContract]
		IEnumerable<AuditUserDefinedField1Contract> GetAuditUserDefinedField1List(string authenticationToken);

		/// <summary>
		/// Gets a listing of AuditUserDefinedField2Contracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of AuditUserDefinedField2Contract</returns>
		[OperationContract]
		IEnumerable<AuditUserDefinedField2Contract> GetAuditUserDefinedField2List(string authenticationToken);

		/// <summary>
		/// Gets a listing of CustomerContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of CustomerContract</returns>
		[OperationContract]
		IEnumerable<CustomerContract> GetCustomerList(string authenticationToken);

		/// <summary>
		/// Gets a listing of DepartmentContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of DepartmentContract</returns>
		[OperationContract]
		IEnumerable<DepartmentContract> GetDepartmentList(string authenticationToken);

		/// <summary>
		/// Gets a listing of DocumentContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of DocumentContract</returns>
		[OperationContract]
		IEnumerable<DocumentContract> GetDocumentList(string authenticationToken);

		/// <summary>
		/// Gets a listing of DurationUnitContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of DurationUnitContract</returns>
		[OperationContract]
		IEnumerable<DurationUnitContract> GetDurationUnitList(string authenticationToken);

		/// <summary>
		/// Gets a listing of FaultCategoryContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of FaultCategoryContract</returns>
		[OperationContract]
		IEnumerable<FaultCategoryContract> GetFaultCategoryList(string authenticationToken);

		/// <summary>
		/// Gets a listing of NonConformanceSourceTypeContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of NonConformanceSourceTypeContracts</returns>
		[OperationContract]
		IEnumerable<NonConformanceSourceTypeContract> GetNonConformanceSourceTypeList(string authenticationToken);

		/// <summary>
		/// Gets a listing of NonConformanceStatusContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of NonConformanceStatusContract</returns>
		[OperationContract]
		IEnumerable<NonConformanceStatusContract> GetNonConformanceStatusList(string authenticationToken);

		/// <summary>
		/// Gets a listing of OtherSubjectContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of OtherSubjectContract</returns>
		[OperationContract]
		IEnumerable<OtherSubjectContract> GetOtherSubjectList(string authenticationToken);

		/// <summary>
		/// Gets a listing of PersonContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of PersonContract</returns>
		[OperationContract]
		IEnumerable<PersonContract> GetPersonList(string authenticationToken);

		/// <summary>
		/// Gets a listing of ProcessContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of ProcessContract</returns>
		[OperationContract]
		IEnumerable<ProcessContract> GetProcessList(string authenticationToken);

		/// <summary>
		/// Gets a listing of ProductServiceContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of ProductServiceContract</returns>
		[OperationContract]
		IEnumerable<ProductServiceContract> GetProductServiceList(string authenticationToken);

		/// <summary>
		/// Gets a listing of SupplierContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of SupplierContract</returns>
		[OperationContract]
		IEnumerable<SupplierContract> GetSupplierList(string authenticationToken);

		/// <summary>
		/// Gets a listing of ResolutionContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of ResolutionContract</returns>
		[OperationContract]
		IEnumerable<ResolutionContract> GetResolutionList(string authenticationToken);

		/// <summary>
		/// Gets a listing of RootCauseContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of RootCauseContract</returns>
		[OperationContract]
		IEnumerable<RootCauseContract> GetRootCauseList(string authenticationToken);

		/// <summary>
		/// Gets a listing of SeverityContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of SeverityContract</returns>
		[OperationContract]
		IEnumerable<SeverityContract> GetSeverityList(string authenticationToken);

		/// <summary>
		/// Gets a listing of all CustomFieldContracts in the QPulse database.
		/// </summary>
		/// <param name="authenticationToken">Session's authentication token that is used to ensure the session is valid</param>
		/// <returns>IEnumerable of CustomFieldContract</returns>
		[OperationContract]
		IEnumerable<CustomFieldContract> GetCustomFieldList(string authenticationToken);
	}
}
