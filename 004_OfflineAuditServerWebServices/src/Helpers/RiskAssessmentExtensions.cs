using Bacchus.BusinessObjects.OccurrencesCommon;
using OblaVo.Bacchus.BusinessObjects.Occurrences;
using OfflineAudit.DataContracts.BusinessObjects;

namespace OfflineAudit.Server.Contracts.Interfaces
{
    public static class RiskAssessmentExtensions
    {
        /// <summary>
        /// Applies the question's risk assessment, or without one the finding's own matrix and
        /// cell (-1 when the finding has none).
        /// </summary>
        public static void SetRiskAssessment(this OccurrenceIncident incident, IRiskAssessmentCommon assessment, AuditOccurrenceIncidentFindingContract finding, PublishedModule module)
        {
            if (assessment != null)
                incident.ApplyRiskAssessment(assessment.RiskAssessmentMatrixID, assessment.SelectedCellID);
            else
                incident.ApplyRiskAssessment(finding.RiskAssessmentMatrixID ?? -1, finding.SelectedCellID ?? -1);
        }
    }
}
