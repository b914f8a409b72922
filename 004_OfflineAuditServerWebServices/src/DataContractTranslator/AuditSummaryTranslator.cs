/*
 * Flattens an audit business object into a summary contract by copying its identifiers, durations,
 * title, overview and category fields one to one, with no collections loaded. The four start and
 * end timestamps are the only fields that are converted, through a helper, rather than copied
 * directly.
 */
using OblaVo.Bacchus.BusinessObjects.Audits;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.Server.WebServices.Helpers;

namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    public class AuditSummaryTranslator
    {
        public static AuditSummaryContract FromBusinessObject(Audit audit)
        {
            var contract = new AuditSummaryContract
            {
                ID = audit.ID,
                LeadAuditorPersonID = audit.LeadAuditorPersonID,
                Number = audit.Number,
                ActualDuration = audit.ActualDuration,
                ActualDurationUnitID = audit.ActualDurationUnitID,
                ScheduledDuration = audit.ScheduledDuration,
                ActualStartDate = audit.ActualStartDateTime.DateTimeToNullableDateTime(),
                ActualEndDate = audit.ActualEndDateTime.DateTimeToNullableDateTime(),
                ScheduledStartDate = audit.ScheduledStartDateTime.DateTimeToNullableDateTime(),
                ScheduledEndDate = audit.ScheduledEndDateTime.DateTimeToNullableDateTime(),
                Title = audit.Title,
                Overview = audit.Overview,
                AuditCategoryID = audit.AuditCategoryID,
                AuditCategoryName = audit.AuditCategoryDescription
            };
            return contract;
        }
    }
}
