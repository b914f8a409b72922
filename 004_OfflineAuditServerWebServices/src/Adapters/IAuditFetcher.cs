/*
 * Declares audit data access: summaries queried with an optional person ID and optional start and
 * end dates, and one full audit loaded by its ID.
 */
namespace OfflineAudit.Server.WebServices.Adapters
{
    using OfflineAudit.DataContracts.BusinessObjects;
    using System;
    using System.Collections.Generic;

    public interface IAuditFetcher
    {
        IEnumerable<AuditSummaryContract> GetAuditSummaries(int? personId, DateTime? startDate,
            DateTime? endDate);
        OblaVo.Bacchus.BusinessObjects.Audits.Audit GetAudit(int auditID);

    }
}
