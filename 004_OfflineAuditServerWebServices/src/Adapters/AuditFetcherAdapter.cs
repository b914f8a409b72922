/*
 * Lists audit summaries for optional auditor and date filters, and checks out one audit for the
 * current user when export is permitted. GetAuditSummaries builds a filter condition, loads the
 * matching audits and translates each into a summary contract.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.Security.Common;
using OblaVo.Filters.Conditions;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.Server.WebServices.DataContractTranslator;
using OfflineAudit.Server.WebServices.Helpers;

namespace OfflineAudit.Server.WebServices.Adapters
{

    public class AuditFetcherAdapter : IAuditFetcher
    {
        public IEnumerable<AuditSummaryContract> GetAuditSummaries(int? personId, DateTime? startDate, DateTime? endDate)
        {
            var audits = AuditsList.GetAuditsList(GetAuditFilterCondition(personId, startDate, endDate));
            var auditSummaryContractList = audits.Cast<Audit>().Select(AuditSummaryTranslator.FromBusinessObject).ToList();
            return auditSummaryContractList;
        }

        public Audit GetAudit(int auditID)
        {
            var audit = Audit.GetAudit(auditID);
            // The audit is loaded first only to check permissions. Checkout for
            // IdentityHelper.UserID happens only when the check passes; otherwise the result is
            // null.
            return CheckPermissions(audit) ? Audit.CheckoutAudit(auditID, IdentityHelper.UserID) : null;
        }

        private static bool CheckPermissions(ISecurable audit)
        {
            // Export is allowed if the user holds OfflineAuditExport globally or the audit itself
            // grants that command.
            return IdentityHelper.UserHasPermission(SecurableCommandID.OfflineAuditExport) || audit.HasSecurableCommand(SecurableCommandID.OfflineAuditExport);
        }

        /// <summary>
        /// All parts are ANDed: SeriesInfo not null, an optional auditor match, an optional date
        /// bound, and StatusID equal to 1 or 2.
        /// </summary>
        private static OblaVo.Filters.Conditions.Condition GetAuditFilterCondition(int? personId, DateTime? startDate, DateTime? endDate)
        {
            // Dates before 1 January 1753 are treated as absent. A null date compares false here,
            // so it stays null.
            if (startDate < new DateTime(1753, 1, 1)) startDate = null;
            if (endDate < new DateTime(1753, 1, 1)) endDate = null;

            var conjunction = new Conjunction{Junction = Junction.And};
            conjunction.Add(new SimpleCondition("Audit.SeriesInfo", Operator.IsNotNull));

            if (personId != null)
                conjunction.Add(new SimpleCondition("Audit.Auditor.PersonID", Operator.Equals, personId));

            // With both dates the range is Between. With only a start date of 5 March, the OR of
            // GreaterThan and Equals means on or after 5 March.
            if (startDate != null && endDate != null)
            {
                conjunction.Add(new SimpleCondition("Audit.ScheduledStartDate", Operator.Between, startDate, endDate));
            }
            else if (startDate != null)
            {
                var subConjunction = new Conjunction{Junction = Junction.Or};
                subConjunction.Add(new SimpleCondition("Audit.ScheduledStartDate", Operator.GreaterThan, startDate));
                subConjunction.Add(new SimpleCondition("Audit.ScheduledStartDate", Operator.Equals, startDate));
                conjunction.Add(subConjunction);
            }
            else if (endDate != null)
            {
                var subConjunction = new Conjunction { Junction = Junction.Or };
                subConjunction.Add(new SimpleCondition("Audit.ScheduledStartDate", Operator.LessThan, endDate));
                subConjunction.Add(new SimpleCondition("Audit.ScheduledStartDate", Operator.Equals, endDate));
                conjunction.Add(subConjunction);
            }

            var statusIdConjunction = new Conjunction {Junction = Junction.Or};
            statusIdConjunction.Add(new SimpleCondition("Audit.StatusID", Operator.Equals, 1));
            statusIdConjunction.Add(new SimpleCondition("Audit.StatusID", Operator.Equals, 2));
            conjunction.Add(statusIdConjunction);

            return conjunction;
        }
    }
}
