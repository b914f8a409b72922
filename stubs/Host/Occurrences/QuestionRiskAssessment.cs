// Stand-in for the host's risk assessment of a checklist question's non-conformance response.
using Bacchus.BusinessObjects.OccurrencesCommon;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Audits
{
	public class QuestionRiskAssessment : IRiskAssessmentCommon
	{
		public int ID { get; set; }
		public int RiskAssessmentMatrixID { get; set; } = -1;
		public int SelectedCellID { get; set; } = -1;

		/// <summary>The row with the ID; null when absent.</summary>
		public static QuestionRiskAssessment GetRiskAssessment(int id)
		{
			return HostStore.LoadOne<QuestionRiskAssessment>(id);
		}
	}
}
