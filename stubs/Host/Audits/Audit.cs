// Stand-in for the host's audit business object: the whole audit graph, loaded from and saved to the host database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.HostStandIn;
using OblaVo.Bacchus.Security.Common;

namespace OblaVo.Bacchus.BusinessObjects.Audits
{
	public enum AuditStatus
	{
		Scheduled = 1,
		InProgress = 2,
		FindingsComplete = 3,
		Closed = 4
	}

	[Serializable]
	public class Audit : BacchusBusinessBase, ISecurable
	{
		private readonly List<AuditCheckout> mCheckedIn = new List<AuditCheckout>();
		private string mSnapshot;

		public string Number { get; set; }
		public string Title { get; set; }
		public string TitleSource { get; set; }
		public AuditStatus StatusID { get; set; }
		public string SeriesInfo { get; set; }
		public int AuditCategoryID { get; set; } = -1;
		public string AuditCategoryDescription { get; set; }
		public bool RaiseFindingsAsOccIncident { get; set; }
		public string Overview { get; set; }
		public int ActualDuration { get; set; }
		public int ActualDurationUnitID { get; set; } = -1;
		public int ScheduledDuration { get; set; }
		public int ScheduledDurationUnitID { get; set; } = -1;
		public DateTime ActualStartDateTime { get; set; }
		public DateTime ActualEndDateTime { get; set; }
		public DateTime ScheduledStartDateTime { get; set; }
		public DateTime ScheduledEndDateTime { get; set; }
		public int UserDefinedField1ID { get; set; } = -1;
		public int UserDefinedField2ID { get; set; } = -1;
		public bool ScheduleConfirmed { get; set; }
		public DateTime FindingsCompleteDateTime { get; set; }
		public int AgreedByPersonID { get; set; } = -1;
		public DateTime AgreedOnDateTime { get; set; }
		public DateTime TargetDateTime { get; set; }

		public AuditChecklistsCollection AuditChecklistsCollection { get; } = new AuditChecklistsCollection();
		public AuditorsCollection AuditorsCollection { get; } = new AuditorsCollection();
		public AuditeesCollection AuditeesCollection { get; } = new AuditeesCollection();
		public AuditNotesCollection AuditNotesCollection { get; } = new AuditNotesCollection();
		public AuditScopeItemsCollection AuditScopeItemsCollection { get; } = new AuditScopeItemsCollection();
		public AuditFindingsCollection AuditFindingsCollection { get; } = new AuditFindingsCollection();
		public AuditAttachmentsCollection AuditAttachmentsCollection { get; } = new AuditAttachmentsCollection();
		public AuditCheckoutsCollection AuditCheckoutsCollection { get; } = new AuditCheckoutsCollection();

		public string ActualStartDate
		{
			get { return ActualStartDateTime == DateTime.MinValue ? string.Empty : ActualStartDateTime.ToString(); }
			set { ActualStartDateTime = ParseDate(value); }
		}

		public string ActualEndDate
		{
			get { return ActualEndDateTime == DateTime.MinValue ? string.Empty : ActualEndDateTime.ToString(); }
			set { ActualEndDateTime = ParseDate(value); }
		}

		public DateTime ScheduledStartDate
		{
			get { return ScheduledStartDateTime; }
		}

		public int LeadAuditorPersonID
		{
			get { return AuditorsCollection.Items.Where(a => a.IsLeadAuditor).Select(a => a.PersonID).DefaultIfEmpty(-1).First(); }
		}

		public int MainScopeID
		{
			get { return AuditScopeItemsCollection.GetMainScopeItem()?.ID ?? -1; }
		}

		public ScopeItemType MainScopeType
		{
			get { return AuditScopeItemsCollection.GetMainScopeItem()?.Type ?? default(ScopeItemType); }
		}

		/// <summary>The commands the signed-in user holds on this audit.</summary>
		public List<SecurableCommandID> ExtendedSecurityInfo
		{
			get { return HostSession.Permissions.ToList(); }
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || Snapshot() != mSnapshot; }
		}

		public static Audit GetAudit(int id)
		{
			var audit = HostStore.Load<Audit>("AuditView", "ID = @p0", id).FirstOrDefault();
			if (audit == null)
			{
				return new Audit { ID = -1 };
			}
			audit.LoadChildren();
			audit.MarkLoaded();
			return audit;
		}

		/// <summary>Loads the audit and records a new checkout of it by the user.</summary>
		public static Audit CheckoutAudit(int auditID, int userID)
		{
			var audit = GetAudit(auditID);
			if (audit.ID > 0)
			{
				var checkout = audit.AuditCheckoutsCollection.Attach(new AuditCheckout
					{ CheckoutKey = Guid.NewGuid().ToString(), SecurityID = userID, PersonID = userID, CheckoutDateTime = DateTime.Now });
				HostStore.Save(checkout, null, ("AuditID", audit.ID));
				audit.mSnapshot = audit.Snapshot();
			}
			return audit;
		}

		/// <summary>Removes the checkout with the key; the removal is stored when the audit is saved.</summary>
		public void CheckInAudit(string checkoutKey)
		{
			foreach (var checkout in AuditCheckoutsCollection.Items.Where(c => c.CheckoutKey == checkoutKey))
			{
				AuditCheckoutsCollection.Remove(checkout);
				mCheckedIn.Add(checkout);
			}
		}

		public bool HasSecurableCommand(SecurableCommandID command)
		{
			return ExtendedSecurityInfo.Contains(command);
		}

		public bool GetRaiseAsOccIncident()
		{
			return RaiseFindingsAsOccIncident;
		}

		/// <summary>IDs of the classification items of the question.</summary>
		public IEnumerable<int> GetClassificationItems(AuditChecklistQuestion question)
		{
			var items = new List<int>();
			using (var connection = HostStore.Open())
			using (var command = HostStore.Command(connection,
				"SELECT ClassificationItemID FROM AuditChecklistQuestionClassification WHERE AuditChecklistQuestionID = @p0", question.ID))
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					items.Add(Convert.ToInt32(reader.GetValue(0)));
				}
			}
			return items;
		}

		public void ReloadFindingsCollection()
		{
			AuditFindingsCollection.Load(ID);
		}

		public new Audit Save()
		{
			return (Audit)base.Save();
		}

		protected override void AddBusinessRules()
		{
			BrokenRules.Assert("Title", "The audit must have a title", string.IsNullOrWhiteSpace(Title));
			BrokenRules.Assert("ActualEndDate", "The actual end date must not be before the actual start date",
				ActualEndDateTime != DateTime.MinValue && ActualEndDateTime < ActualStartDateTime);
			BrokenRules.Assert("ChecklistTitle", "Every checklist must have a title",
				AuditChecklistsCollection.Items.Any(c => string.IsNullOrWhiteSpace(c.Title)));
		}

		protected override void SaveChildren()
		{
			var questionIDs = new Dictionary<int, int>();
			foreach (var checklist in AuditChecklistsCollection.Items)
			{
				HostStore.Save(checklist, null, ("AuditID", ID));
				foreach (var question in checklist.AuditChecklistQuestionsCollection.Items)
				{
					var oldID = question.ID;
					HostStore.Save(question, null, ("AuditChecklistID", checklist.ID));
					questionIDs[oldID] = question.ID;
					SaveLinks("AuditChecklistQuestionAreaOfStandard", "AuditChecklistQuestionID", question.ID, question.AreaOfStandardsCollection, "AreaOfStandardID");
					foreach (var action in question.AuditorActionsCollection.Items)
					{
						HostStore.Save(action, null, ("AuditChecklistQuestionID", question.ID));
					}
				}
			}
			SaveLinks("Auditor", "AuditID", ID, AuditorsCollection, "PersonID", "IsLeadAuditor", "Note");
			SaveLinks("Auditee", "AuditID", ID, AuditeesCollection, "PersonID", "Note");
			SaveLinks("AuditScopeItem", "AuditID", ID, AuditScopeItemsCollection, "LookupItemId", "ScopeItemType", "IsMainScopeItem", "IsPlanned", "IsActual");
			foreach (var note in AuditNotesCollection.Items)
			{
				HostStore.Save(note, null, ("AuditID", ID));
			}
			foreach (var observation in AuditFindingsCollection.OfType<AuditObservation>())
			{
				observation.RaisedFromQuestionID = NewID(questionIDs, observation.RaisedFromQuestionID);
			}
			AuditFindingsCollection.Save(ID);
			foreach (var attachment in AuditAttachmentsCollection.Items)
			{
				attachment.ChecklistQuestionID = NewID(questionIDs, attachment.ChecklistQuestionID);
				HostStore.Save(attachment, null, ("AuditID", ID));
				foreach (var item in attachment.AttachmentItems.Items)
				{
					item.IsURL = item.FileData == null && Uri.TryCreate(item.AbsolutePath, UriKind.Absolute, out var url) && url.Scheme.StartsWith("http");
					HostStore.Save(item, null, ("AuditAttachmentID", attachment.ID));
				}
			}
			foreach (var checkout in AuditCheckoutsCollection.Items)
			{
				HostStore.Save(checkout, null, ("AuditID", ID));
			}
			mCheckedIn.ForEach(c => HostStore.Delete(c));
			mCheckedIn.Clear();
			mSnapshot = Snapshot();
		}

		internal static DateTime ParseDate(string text)
		{
			return string.IsNullOrEmpty(text) ? DateTime.MinValue : DateTime.Parse(text, CultureInfo.CurrentCulture);
		}

		private static int NewID(Dictionary<int, int> newIDs, int id)
		{
			return newIDs.TryGetValue(id, out var newID) ? newID : id;
		}

		private void LoadChildren()
		{
			AuditChecklistsCollection.Load(null, "AuditID", ID);
			foreach (var checklist in AuditChecklistsCollection.Items)
			{
				checklist.AuditChecklistQuestionsCollection.Load(null, "AuditChecklistID", checklist.ID);
				foreach (var question in checklist.AuditChecklistQuestionsCollection.Items)
				{
					question.AreaOfStandardsCollection.Load("AuditChecklistQuestionAreaOfStandardView", "AuditChecklistQuestionID", question.ID);
					question.AuditorActionsCollection.Load(null, "AuditChecklistQuestionID", question.ID);
				}
			}
			AuditorsCollection.Load(null, "AuditID", ID);
			AuditeesCollection.Load(null, "AuditID", ID);
			AuditNotesCollection.Load(null, "AuditID", ID);
			AuditScopeItemsCollection.Load(null, "AuditID", ID);
			AuditFindingsCollection.Load(ID);
			AuditAttachmentsCollection.Load(null, "AuditID", ID);
			foreach (var attachment in AuditAttachmentsCollection.Items)
			{
				attachment.AttachmentItems.Load(null, "AuditAttachmentID", attachment.ID);
			}
			AuditCheckoutsCollection.Load(null, "AuditID", ID);
			mSnapshot = Snapshot();
		}

		/// <summary>Replaces the parent's rows of a link table (rows keyed by the parent, not by an ID of their own).</summary>
		private static void SaveLinks(string table, string parentColumn, int parentID, IEnumerable items, params string[] columns)
		{
			var statements = new List<(string, object[])> { ("DELETE FROM " + table + " WHERE " + parentColumn + " = @p0", new object[] { parentID }) };
			foreach (var item in items)
			{
				var values = new object[] { parentID }.Concat(columns.Select(c => HostStore.Property(item.GetType(), c).GetValue(item))).ToArray();
				statements.Add(("INSERT INTO " + table + " (" + parentColumn + ", " + string.Join(", ", columns) + ") VALUES ("
					+ string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values));
			}
			using (var connection = HostStore.Open())
			{
				foreach (var (sql, values) in statements)
				{
					using (var command = HostStore.Command(connection, sql, values))
					{
						command.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>The values of the audit graph's settable properties, to tell whether anything changed since load or save.</summary>
		private string Snapshot()
		{
			var text = new StringBuilder();
			Append(text, this);
			return text.ToString();
		}

		private static void Append(StringBuilder text, object item)
		{
			foreach (var property in item.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && p.Name != "ParentCollection"))
			{
				if (typeof(CSLA.Core.BusinessListBase).IsAssignableFrom(property.PropertyType))
				{
					text.Append('[');
					foreach (var child in (IEnumerable)property.GetValue(item))
					{
						Append(text, child);
					}
					text.Append(']');
				}
				else if (property.GetSetMethod() != null)
				{
					text.Append(property.GetValue(item)).Append('|');
				}
			}
		}
	}
}
