// Stand-in for the host's audit checklist templates and their questions: rows of the host database.
using System.Collections.Generic;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Audits
{
	public class AuditChecklistTemplateList : ReadOnlyListBase<AuditChecklistTemplate>
	{
		private AuditChecklistTemplateList(IEnumerable<AuditChecklistTemplate> items) : base(items) { }

		/// <summary>All templates; each loads its questions through LoadChecklistTemplateQuestionsCollection.</summary>
		public static AuditChecklistTemplateList GetAuditChecklistTemplateList()
		{
			return new AuditChecklistTemplateList(HostStore.Load<AuditChecklistTemplate>());
		}
	}

	public class AuditChecklistTemplate
	{
		public int ID { get; set; }
		public string FriendlyName { get; set; }
		public string Description { get; set; }

		public List<AuditChecklistTemplateQuestion> AuditChecklistTemplateQuestionsCollection { get; } = new List<AuditChecklistTemplateQuestion>();

		public void LoadChecklistTemplateQuestionsCollection()
		{
			AuditChecklistTemplateQuestionsCollection.Clear();
			AuditChecklistTemplateQuestionsCollection.AddRange(HostStore.Load<AuditChecklistTemplateQuestion>(null,
				"AuditChecklistTemplateID = @p0 ORDER BY SortOrder, ID", ID));
			foreach (var question in AuditChecklistTemplateQuestionsCollection)
			{
				question.AreaOfStandardsCollection.AddRange(HostStore.Load<AuditChecklistTemplateQuestionAreaOfStandard>(
					"AuditChecklistTemplateQuestionAreaOfStandardView", "AuditChecklistTemplateQuestionID = @p0", question.ID));
			}
		}
	}

	public class AuditChecklistTemplateQuestion
	{
		public int ID { get; set; }
		public string QuestionText { get; set; }
		public string Number { get; set; }
		public int Level { get; set; }
		public int SortOrder { get; set; }
		public string Guidance { get; set; }
		public bool IsCategory { get; set; }
		public int AreaOfStandardID { get; set; } = -1;
		public int Score { get; set; }
		public bool UsePredefinedResponse { get; set; }
		public string YesResponseText { get; set; }
		public bool AllowEditYesResponseText { get; set; }
		public string NoResponseText { get; set; }
		public bool AllowEditNoResponseText { get; set; }
		public bool RaiseNcOnNoResponse { get; set; }
		public int NoResponseNcSeverityID { get; set; } = -1;
		public int NoResponseNcSourceID { get; set; } = -1;
		public string PartialResponseText { get; set; }
		public bool AllowEditPartialResponseText { get; set; }
		public bool RaiseNcOnPartialResponse { get; set; }
		public int PartialResponseNcSeverityID { get; set; } = -1;
		public int PartialResponseNcSourceID { get; set; } = -1;

		public List<AuditChecklistTemplateQuestionAreaOfStandard> AreaOfStandardsCollection { get; } = new List<AuditChecklistTemplateQuestionAreaOfStandard>();
	}

	/// <summary>A template question's link to an area of standard; ID is the area of standard's.</summary>
	public class AuditChecklistTemplateQuestionAreaOfStandard
	{
		public int AreaOfStandardID { get; set; }
		public string StandardName { get; set; }
		public string StandardDescription { get; set; }

		public int ID
		{
			get { return AreaOfStandardID; }
		}
	}
}
