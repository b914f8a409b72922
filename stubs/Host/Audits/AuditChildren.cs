// Stand-in for the host's audit child objects (checklists, questions, auditors, notes, scope items, attachments, checkouts).
using System;
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Audits
{
	public enum QuestionPredefinedResult
	{
		NotSpecified,
		Unknown = NotSpecified,
		Yes,
		Pass = Yes,
		No,
		Fail = No,
		Failed = No,
		Partial,
		PartialPass = Partial
	}

	public enum ScopeItemType
	{
		AreaOfStandard = 1,
		Department,
		Document,
		Supplier,
		ProductService,
		ProductOrService = ProductService,
		Process,
		OtherSubject,
		Risk,
		HazardRegister,
		HazardRegisterItem = HazardRegister,
		AssetRegister
	}

	/// <summary>A list of an audit's children; new children carry a temporary negative ID.</summary>
	[Serializable]
	public abstract class AuditChildList<T> : CSLA.Core.BusinessListBase where T : new()
	{
		public T ItemByID(int id)
		{
			return Items.FirstOrDefault(i => (int)HostStore.Property(typeof(T), "ID").GetValue(i) == id);
		}

		internal IEnumerable<T> Items
		{
			get { return List.Cast<T>().ToList(); }
		}

		internal virtual T Attach(T item)
		{
			AddItem(item);
			return item;
		}

		internal void Load(string table, string parentColumn, int parentID)
		{
			foreach (var item in HostStore.Load<T>(table, parentColumn + " = @p0", parentID))
			{
				Attach(item);
			}
		}

		internal void Remove(T item)
		{
			List.Remove(item);
		}
	}

	[Serializable]
	public class AuditChecklistsCollection : AuditChildList<AuditChecklist>
	{
		public AuditChecklist AddNewAuditChecklist()
		{
			return Attach(new AuditChecklist { ID = HostStore.NextTempID() });
		}
	}

	[Serializable]
	public class AuditChecklist
	{
		public AuditChecklist()
		{
			AuditChecklistQuestionsCollection = new AuditChecklistQuestionsCollection(this);
		}

		public int ID { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public int CompletedByPersonID { get; set; } = -1;
		public DateTime CompletedDateTime { get; set; }

		public string CompletedDate
		{
			get { return CompletedDateTime == DateTime.MinValue ? string.Empty : CompletedDateTime.ToString(); }
			set { CompletedDateTime = Audit.ParseDate(value); }
		}

		public AuditChecklistQuestionsCollection AuditChecklistQuestionsCollection { get; }
	}

	[Serializable]
	public class AuditChecklistQuestionsCollection : AuditChildList<AuditChecklistQuestion>
	{
		internal AuditChecklistQuestionsCollection(AuditChecklist parent)
		{
			Parent = parent;
		}

		public AuditChecklist Parent { get; }

		public AuditChecklistQuestion AddNewQuestion()
		{
			return Attach(new AuditChecklistQuestion { ID = HostStore.NextTempID() });
		}

		internal override AuditChecklistQuestion Attach(AuditChecklistQuestion item)
		{
			item.ParentCollection = this;
			return base.Attach(item);
		}
	}

	[Serializable]
	public class AuditChecklistQuestion
	{
		public int ID { get; set; }
		public string QuestionText { get; set; }
		public string Number { get; set; }
		public int Score { get; set; }
		public int AreaOfStandardID { get; set; } = -1;
		public string Guidance { get; set; }
		public int SortOrder { get; set; }
		public int Level { get; set; }
		public bool IsCategory { get; set; }
		public int ActualScore { get; set; }
		public bool UsePredefinedResponse { get; set; }
		public QuestionPredefinedResult PredefinedResult { get; set; }
		public string YesResponseText { get; set; }
		public string NoResponseText { get; set; }
		public string PartialResponseText { get; set; }
		public bool AllowEditYesResponseText { get; set; }
		public bool AllowEditNoResponseText { get; set; }
		public bool AllowEditPartialResponseText { get; set; }
		public bool RaiseNcOnNoResponse { get; set; }
		public bool NoResponseNCRaiseAsOccInc { get; set; }
		public int NoResponseNCRiskAssessmentID { get; set; } = -1;
		public int NoResponseNcSeverityID { get; set; } = -1;
		public int NoResponseNcSourceID { get; set; } = -1;
		public bool RaiseNcOnPartialResponse { get; set; }
		public bool PartialResponseNCRaiseAsOccInc { get; set; }
		public int PartialResponseNCRiskAssessmentID { get; set; } = -1;
		public int PartialResponseNcSeverityID { get; set; } = -1;
		public int PartialResponseNcSourceID { get; set; } = -1;
		public int SecondaryResponseID { get; set; } = -1;
		public bool NoResponseSecondaryResponseRequired { get; set; }
		public bool PartialResponseSecondaryResponseRequired { get; set; }
		public string Response { get; set; }
		public bool NotApplicable { get; set; }
		public string AdditionalDetails { get; set; }
		public string ActionNotes { get; set; }

		public QuestionAreaOfStandardsCollection AreaOfStandardsCollection { get; } = new QuestionAreaOfStandardsCollection();
		public AuditorActionsCollection AuditorActionsCollection { get; } = new AuditorActionsCollection();
		public AuditChecklistQuestionsCollection ParentCollection { get; internal set; }
	}

	[Serializable]
	public class QuestionAreaOfStandardsCollection : AuditChildList<AuditChecklistQuestionAreaOfStandard>
	{
		public QuestionAreaOfStandard AddNewQuestionAreaOfStandard(int areaOfStandardID)
		{
			return Attach(new AuditChecklistQuestionAreaOfStandard { AreaOfStandardID = areaOfStandardID });
		}
	}

	/// <summary>A question's link to an area of standard; ID is the area of standard's.</summary>
	[Serializable]
	public class QuestionAreaOfStandard
	{
		public int AreaOfStandardID { get; set; }

		public int ID
		{
			get { return AreaOfStandardID; }
		}
	}

	[Serializable]
	public class AuditChecklistQuestionAreaOfStandard : QuestionAreaOfStandard
	{
		public string StandardName { get; set; }
		public string StandardDescription { get; set; }
	}

	[Serializable]
	public class AuditorActionsCollection : AuditChildList<AuditChecklistQuestionAuditorAction>
	{
		public AuditChecklistQuestionAuditorAction AddNewAuditorAction()
		{
			return Attach(new AuditChecklistQuestionAuditorAction { ID = HostStore.NextTempID() });
		}
	}

	[Serializable]
	public class AuditChecklistQuestionAuditorAction
	{
		public int ID { get; set; }
		public string Reference { get; set; }
		public string Action { get; set; }
		public bool IsChecked { get; set; }
	}

	[Serializable]
	public class AuditorsCollection : AuditChildList<Auditor>
	{
		public Auditor AddNewAuditor(int personID, bool isLeadAuditor)
		{
			return Attach(new Auditor { PersonID = personID, IsLeadAuditor = isLeadAuditor });
		}
	}

	/// <summary>An auditor of the audit; ID is the person's.</summary>
	[Serializable]
	public class Auditor
	{
		public int PersonID { get; set; }
		public bool IsLeadAuditor { get; set; }
		public string Note { get; set; }

		public int ID
		{
			get { return PersonID; }
		}
	}

	[Serializable]
	public class AuditeesCollection : AuditChildList<Auditee>
	{
		public Auditee AddNewAuditee(int personID)
		{
			return Attach(new Auditee { PersonID = personID });
		}
	}

	/// <summary>An auditee of the audit; ID is the person's.</summary>
	[Serializable]
	public class Auditee
	{
		public int PersonID { get; set; }
		public string Note { get; set; }

		public int ID
		{
			get { return PersonID; }
		}
	}

	[Serializable]
	public class AuditNotesCollection : AuditChildList<AuditNote>
	{
		public AuditNote AddNewAuditNote()
		{
			return Attach(new AuditNote { ID = HostStore.NextTempID(), DateTimeCreated = DateTime.Now });
		}
	}

	[Serializable]
	public class AuditNote
	{
		public int ID { get; set; }
		public string NoteText { get; set; }
		public string NoteSubject { get; set; }
		public int CreatedByPersonID { get; set; } = -1;
		public DateTime DateTimeCreated { get; set; }
	}

	[Serializable]
	public class AuditScopeItemsCollection : AuditChildList<AuditScopeItem>
	{
		public AuditScopeItem AddNewAuditScopeItem(int lookupItemId, ScopeItemType type, bool isMainScopeItem = false)
		{
			return Attach(new AuditScopeItem { LookupItemId = lookupItemId, ScopeItemType = type, IsMainScopeItem = isMainScopeItem });
		}

		public AuditScopeItem GetMainScopeItem()
		{
			return Items.FirstOrDefault(i => i.IsMainScopeItem);
		}
	}

	/// <summary>An item in the audit's scope; ID is the referenced item's.</summary>
	[Serializable]
	public class AuditScopeItem
	{
		public int LookupItemId { get; set; }
		public ScopeItemType ScopeItemType { get; set; }
		public bool IsMainScopeItem { get; set; }
		public bool IsPlanned { get; set; }
		public bool IsActual { get; set; }

		public int ID
		{
			get { return LookupItemId; }
		}

		public ScopeItemType Type
		{
			get { return ScopeItemType; }
		}
	}

	[Serializable]
	public class AuditAttachmentsCollection : AuditChildList<AuditAttachment>
	{
		public AuditAttachment AddNewAttachment()
		{
			return Attach(new AuditAttachment { ID = HostStore.NextTempID() });
		}
	}

	[Serializable]
	public class AuditAttachment
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public FileStorageType StorageType { get; set; }
		public int ChecklistQuestionID { get; set; } = -1;

		public AuditAttachmentItemsCollection AttachmentItems { get; } = new AuditAttachmentItemsCollection();
	}

	[Serializable]
	public class AuditAttachmentItemsCollection : AuditChildList<AuditAttachmentItem>
	{
		public AttachmentItem AddNewAttachmentItem()
		{
			return Attach(new AuditAttachmentItem { ID = HostStore.NextTempID(), ModifiedDateTime = DateTime.Now });
		}
	}

	[Serializable]
	public class AuditAttachmentItem : AttachmentItem
	{
	}

	[Serializable]
	public class AuditCheckoutsCollection : AuditChildList<AuditCheckout>
	{
	}

	[Serializable]
	public class AuditCheckout
	{
		public int ID { get; set; }
		public string CheckoutKey { get; set; }
		public int SecurityID { get; set; }
		public int PersonID { get; set; }
		public DateTime CheckoutDateTime { get; set; }
	}
}
