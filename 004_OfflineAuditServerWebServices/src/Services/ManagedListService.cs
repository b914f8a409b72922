using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.Incidents;
using OblaVo.Bacchus.BusinessObjects.Occurrences;
using OblaVo.Bacchus.ServiceClient;
using OblaVo.Filters.Conditions;
using OfflineAudit.Contracts.ServiceContracts;
using OfflineAudit.DataContracts;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.Server.WebServices.DataContractTranslator;
using OfflineAudit.Server.WebServices.Exceptions;
using OfflineAudit.Server.WebServices.Helpers;
using OfflineAudit.Server.Resources;
using System.Threading;
using System.Data.SqlClient;

namespace OfflineAudit.Server.WebServices.Services
{
    /// <summary>
    /// Faults thrown by any operation, including a failed token check, pass through the error
    /// handler behavior attached here.
    /// </summary>
    [ErrorHandlerBehavior]
    [ServiceBehavior]
    public class ManagedListService : IManagedListService
    {
        #region Public Methods

        /// <summary>
        /// Get the area of standard managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of area of standards.</returns>
        public IEnumerable<AreaOfStandardContract> GetAreaOfStandardList(string authenticationToken)
        {
            // Every method opens an AuthenticatedServiceSession first. The token is checked, and
            // the identity that the data calls depend on is set up, before any list is fetched.
            // Disposing it at the end of the using block ends that context.
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                // The lookup list is a non-generic collection, so Cast is needed before Select. An
                // item of any other type throws InvalidCastException.
                var areaOfStandardList = AreaOfStandardLookupList.GetAreaOfStandardLookupList();
                // ToList runs the translation inside the session. Returning the bare Select would
                // defer the work until WCF serializes the reply, after the session has been
                // disposed.
                return areaOfStandardList.Cast<ROAreaOfStandard>().Select(ManagedListTranslator.GetAreaOfStandardContract).ToList();
            }
        }

        /// <summary>
        /// Get the department managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of departments.</returns>
        public IEnumerable<DepartmentContract> GetDepartmentList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var departmentList = DepartmentLookupList.GetDepartmentLookupList();
                return departmentList.Cast<RODepartment>().Select(ManagedListTranslator.GetDepartmentContract).ToList();
            }
        }

        /// <summary>
        /// Get the document managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of documents.</returns>
        public IEnumerable<DocumentContract> GetDocumentList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var documentList = DocumentLookupList.GetDocumentLookupList();
                return documentList.Cast<RODocument>().Select(ManagedListTranslator.GetDocumentContract).ToList();
            }
        }

        /// <summary>
        /// Get the incident source type managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of incident source types.</returns>
        public IEnumerable<NonConformanceSourceTypeContract> GetNonConformanceSourceTypeList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var incidentSourceTypeList = IncidentSourceTypeLookupList.GetIncidentSourceTypeLookupList();
                return incidentSourceTypeList.Cast<ROIncidentSourceType>().Select(ManagedListTranslator.GetNonConformanceSourceTypeContract).ToList();
            }
        }

        /// <summary>
        /// Get the incident status managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of statuses.</returns>
        public IEnumerable<NonConformanceStatusContract> GetNonConformanceStatusList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var incidentStatusList = IncidentStatusLookupList.GetIncidentStatusLookupList();
                return incidentStatusList.Cast<ROIncidentStatus>().Select(ManagedListTranslator.GetNonConformanceStatusContract).ToList();
            }
        }

        /// <summary>
        /// Get the resolution managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of resolutions.</returns>
        public IEnumerable<ResolutionContract> GetResolutionList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var resolutionList = ResolutionLookupList.GetResolutionLookupList();
                return resolutionList.Cast<ROResolution>().Select(ManagedListTranslator.GetResolutionContract).ToList();
            }
        }

        /// <summary>
        /// Get the other subject managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of other subjects.</returns>
        public IEnumerable<OtherSubjectContract> GetOtherSubjectList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var otherSubjectList = OtherSubjectLookupList.GetOtherSubjectLookupList();
                return otherSubjectList.Cast<ROOtherSubject>().Select(ManagedListTranslator.GetOtherSubjectContract).ToList();
            }
        }

        /// <summary>
        /// Get the person managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of persons.</returns>
        public IEnumerable<PersonContract> GetPersonList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var persons = new List<PersonContract>();
                // The person list reads the database directly instead of going through a lookup
                // list, so it needs the connection named on the signed-in identity. The cast
                // assumes the session set a BacchusIdentity on the current thread; any other
                // identity type throws InvalidCastException.
                var principal = (BacchusIdentity)Thread.CurrentPrincipal.Identity;
                // The connection string is looked up per call from the application server using
                // the caller's connection name, so each caller reads from their own database.
                var connectionString = ApplicationServerClientProxy.DefaultInstance().GetConnection(principal.ConnectionName).ConnectionString;

                // The using block disposes the connection even if reading throws, so the later
                // Close only runs on the normal path.
                using (var conn = new SqlConnection(connectionString))

                {
                    // The command text comes from a resource and is used as given; no parameters
                    // are added, so the same rows are returned to every caller of that connection.
                    var command = new SqlCommand(SQLResources.SelectPersonProc, conn);
                    conn.Open();

                    // Columns are read by ordinal, so the select resource must return them in
                    // exactly this order: ID, first name, middle name, last name, department,
                    // customer, customer name, supplier, supplier name, number.
                    var dr = command.ExecuteReader();

                    while (dr.Read())
                    {
                        var person = new PersonContract();
                        person.ID = dr.GetInt32(0);
                        // First name, last name and ID are read without a null check, so a NULL in
                        // any of them throws SqlNullValueException and the whole call fails.
                        person.FirstName = dr.GetString(1);
                        // Optional text columns become an empty string rather than null, so the
                        // contract never carries a null middle name, customer name, supplier name
                        // or number.
                        person.MiddleName = dr.IsDBNull(2) ? string.Empty : dr.GetString(2);
                        person.LastName = dr.GetString(3);
                        // Optional key columns stay nullable, which lets the client tell "no
                        // department" apart from an ID of zero.
                        person.DepartmentID = dr.IsDBNull(4) ? (int?)null : dr.GetInt32(4);
                        person.CustomerID = dr.IsDBNull(5) ? (int?)null : dr.GetInt32(5);
                        person.CustomerName = dr.IsDBNull(6) ? string.Empty : dr.GetString(6);
                        person.SupplierID = dr.IsDBNull(7) ? (int?)null : dr.GetInt32(7);
                        person.SupplierName = dr.IsDBNull(8) ? string.Empty : dr.GetString(8);
                        person.Number = dr.IsDBNull(9) ? string.Empty : dr.GetString(9);

                        persons.Add(person);
                    }
                    conn.Close();
                }

                // The list is fully built before the session is disposed, so nothing is read
                // lazily after authentication ends. An empty result gives an empty list, not null.
                return persons;
            }
        }

        /// <summary>
        /// Get the process managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of processes.</returns>
        public IEnumerable<ProcessContract> GetProcessList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var processList = ProcessLookupList.GetProcessLookupList();
                return processList.Cast<ROProcess>().Select(ManagedListTranslator.GetProcessContract).ToList();
            }
        }

        /// <summary>
        /// Get the product service managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of product services.</returns>
        public IEnumerable<ProductServiceContract> GetProductServiceList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var prodServiceList = ProductServiceLookupList.GetProductServiceLookupList();
                return prodServiceList.Cast<ROProductService>().Select(ManagedListTranslator.GetProductServiceContract).ToList();
            }
        }

        /// <summary>
        /// Get the supplier managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of suppliers.</returns>
        public IEnumerable<SupplierContract> GetSupplierList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var supplierList = SupplierLookupList.GetSupplierLookupList();
                return supplierList.Cast<ROSupplier>().Select(ManagedListTranslator.GetSupplierContract).ToList();
            }
        }

        /// <summary>
        /// Get the additional information item 1 managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of additional information item 1.</returns>
        public IEnumerable<AuditUserDefinedField1Contract> GetAuditUserDefinedField1List(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                AuditUserDefinedField1List list = AuditUserDefinedField1List.GetAuditUserDefinedField1List();
                // User-defined field lists hold the editable business objects themselves rather
                // than read-only lookup items, so the cast targets AuditUserDefinedField1.
                return list.Cast<AuditUserDefinedField1>().Select(ManagedListTranslator.GetUserDefinedField1Contract).ToList();
            }
        }

        /// <summary>
        /// Get the additional information item 2 managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of additional information item 2.</returns>
        public IEnumerable<AuditUserDefinedField2Contract> GetAuditUserDefinedField2List(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                AuditUserDefinedField2List list = AuditUserDefinedField2List.GetAuditUserDefinedField2List();
                // Same pattern as field 1, using the field 2 object and translator.
                return list.Cast<AuditUserDefinedField2>().Select(ManagedListTranslator.GetUserDefinedField2Contract).ToList();
            }
        }

        /// <summary>
        /// Get the duration unit managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of duration units.</returns>
        public IEnumerable<DurationUnitContract> GetDurationUnitList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                DurationUnitLookupList list = DurationUnitLookupList.GetDurationUnitLookupList();
                return list.Cast<RODurationUnit>().Select(ManagedListTranslator.GetDurationUnitContract).ToList();
            }
        }

        /// <summary>
        /// Get the customer managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of customers.</returns>
        public IEnumerable<CustomerContract> GetCustomerList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                CustomerLookupList customerList = CustomerLookupList.GetCustomerLookupList();
                return customerList.Cast<ROCustomer>().Select(ManagedListTranslator.GetCustomerContract).ToList();
            }
        }

        /// <summary>
        /// Get the fault category managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of fault categories.</returns>
        public IEnumerable<FaultCategoryContract> GetFaultCategoryList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                FaultCategoryLookupList faultCategoryList = FaultCategoryLookupList.GetFaultCategoryLookupList();
                return faultCategoryList.Cast<ROFaultCategory>().Select(ManagedListTranslator.GetFaultCategoryContract).ToList();
            }
        }

        /// <summary>
        /// Get the root cause managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of root causes.</returns>
        public IEnumerable<RootCauseContract> GetRootCauseList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                RootCauseLookupList rootCauseList = RootCauseLookupList.GetRootCauseLookupList();
                return rootCauseList.Cast<RORootCause>().Select(ManagedListTranslator.GetRootCauseContract).ToList();
            }
        }

        /// <summary>
        /// Get the severity managed list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of severities.</returns>
        public IEnumerable<SeverityContract> GetSeverityList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                SeverityLookupList severityList = SeverityLookupList.GetSeverityLookupList();
                return severityList.Cast<ROSeverity>().Select(ManagedListTranslator.GetSeverityContract).ToList();
            }
        }

        /// <summary>
        /// Get the custom field list.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of custom field.</returns>
        public IEnumerable<CustomFieldContract> GetCustomFieldList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                var customFieldTranslator = new CustomFieldTranslator();
                // ToList forces the translator to produce its fields while the session is still
                // open.
                var customFields = customFieldTranslator.GetCustomFields().ToList();

                return customFields;
            }
        }
        /// <summary>
        /// Gets the list of available risks.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A collection of risk contracts.</returns>
        public IEnumerable<RiskContract> GetRiskList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                // The risk helper returns its collection directly. Any deferred work inside it is
                // not materialized here.
                return RiskHelper.GetRisks();
            }
        }

        /// <summary>
        /// Gets the list of hazard registers.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A collection of hazard register contracts.</returns>
        public IEnumerable<HazardRegisterContract> GetHazardRegisterList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                return RiskHelper.GetHazardRegisters();
            }
        }

        /// <summary>
        /// Gets the list of asset registers.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A collection of asset register contracts.</returns>
        public IEnumerable<AssetRegisterContract> GetAssetRegisterList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                return RiskHelper.GetAssetRegisters();
            }
        }

        /// <summary>
        /// Get a list of occurance report types.
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>List of occurance report types</returns>
        public IEnumerable<OccurrenceReportTypeContract> GetOccurrenceReportTypes(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                // Only report types that match the IsVisible condition are fetched, so hidden
                // types never reach the offline client.
                ReportTypesList reportTypesList = ReportTypesList.GetReportTypesList(
                    new SimpleCondition("ReportType.IsVisible", Operator.Is));

                List<OccurrenceReportTypeContract> records = new List<OccurrenceReportTypeContract>();
                // Each report type is copied into a contract with just its ID and name. No other
                // fields are sent.
                foreach (ReportType reportType in reportTypesList)
                {
                    records.Add(
                        new OccurrenceReportTypeContract
                        {
                            ID = reportType.ID,
                            Name = reportType.Name,
                        });
                }

                // The filled list is returned inside the session; if no visible types exist, it is
                // empty.
                return records;
            }
        }

        /// <summary>
        /// Get the secondary response managed list
        /// </summary>
        /// <param name="authenticationToken">An authentication token.</param>
        /// <returns>A list of secondary responses.</returns>
        public IEnumerable<SecondaryResponseContract> GetSecondaryResponseList(string authenticationToken)
        {
            using (new AuthenticatedServiceSession(authenticationToken))
            {
                AuditQuestionSecondaryAssessmentLookupList list = AuditQuestionSecondaryAssessmentLookupList.GetAuditQuestionSecondaryAssessmentLookupList();
                // Secondary responses come from the audit question secondary assessment lookup and
                // are exposed under the secondary response contract name.
                return list.Cast<ROAuditQuestionSecondaryAssessment>().Select(ManagedListTranslator.GetSecondaryResponseContract).ToList();
            }
        }

        #endregion
    }
}
