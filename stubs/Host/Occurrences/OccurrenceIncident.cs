// Stand-in for the host's occurrence incident business object, stored in the host database.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bacchus.BusinessObjects.OccurrencesCommon;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.Occurrences.Templates;
using OblaVo.Bacchus.HostStandIn;
using OblaVo.CommonStructures;

namespace OblaVo.Bacchus.BusinessObjects.Occurrences
{
	[Serializable]
	public class OccurrenceIncident : BacchusBusinessBase
	{
		private DateTime mEventDateTime;
		private DateTime mTargetDateTime;

		public string Number { get; set; }
		public string Title { get; set; }
		public string SourceLink { get; set; }
		public int ReportTypeID { get; set; } = -1;
		public string OccurrenceTypeName { get; set; }
		public int OwnerPersonID { get; set; } = -1;
		public int StatusID { get; set; } = -1;
		public int AuditID { get; set; } = -1;
		public int RaisedFromQuestionID { get; set; } = -1;
		public int RiskAssessmentMatrixID { get; set; } = -1;
		public int SelectedCellID { get; set; } = -1;
		public string RiskValue { get; set; }
		public string RiskColour { get; set; }

		public OccurrenceIncidentClassifications Classifications { get; } = new OccurrenceIncidentClassifications();

		public string ReportTypeName
		{
			get { return OccurrenceTypeName; }
		}

		public DateTime EventDateTime
		{
			get { return mEventDateTime; }
		}

		public DateTime TargetDateTime
		{
			get { return mTargetDateTime; }
		}

		/// <summary>Set from any parseable text; stored as invariant text.</summary>
		public string EventDate
		{
			get { return ToText(mEventDateTime); }
			set { mEventDateTime = FromText(value); }
		}

		public string TargetDate
		{
			get { return ToText(mTargetDateTime); }
			set { mTargetDateTime = FromText(value); }
		}

		public static OccurrenceIncident NewOccurrenceIncidentWithoutOccAndTemplate()
		{
			return new OccurrenceIncident();
		}

		public static OccurrenceIncident GetOccurrenceIncident(int id)
		{
			var incident = Fetch<OccurrenceIncident>(id);
			incident.Classifications.Load(id);
			return incident;
		}

		public void ApplyTemplate(OccurrenceIncidentTemplate template, int occurrenceID)
		{
			StatusID = template.StatusID;
			OwnerPersonID = template.OwnerPersonID;
			ReportTypeID = template.ReportTypeID;
			OccurrenceTypeName = HostStore.LoadOne<ReportType>(template.ReportTypeID)?.Name;
			if (template.TargetDuration != -1)
				mTargetDateTime = DateTime.Today.AddDays(template.TargetDuration);
		}

		/// <summary>Keeps the link (IncidentSourceArgs XML) and takes the audit and question it names.</summary>
		public void SetSourceLink(string sourceLink)
		{
			SourceLink = sourceLink;
			var args = XmlSerializationHelper.DeserializeObject<IncidentSourceArgs>(sourceLink);
			AuditID = args.Module == PublishedModule.AuditModule ? args.SourceID : -1;
			var question = args.SourceInfo.FirstOrDefault(i => i.Key == "RaisedFromQuestionID");
			RaisedFromQuestionID = question != null ? int.Parse(question.Value) : -1;
		}

		public void SetOccurrenceType(string typeName)
		{
			OccurrenceTypeName = typeName;
			ReportTypeID = HostStore.Load<ReportType>(null, "Name = @p0", typeName).Select(r => r.ID).DefaultIfEmpty(-1).First();
		}

		/// <summary>Sets the matrix and cell (-1 none) and the value and colour of the cell's result.</summary>
		public void ApplyRiskAssessment(int matrixID, int cellID)
		{
			RiskAssessmentMatrixID = matrixID;
			SelectedCellID = cellID;
			var cell = HostStore.Load<MatrixCell>("MatrixCellView", "ID = @p0 AND RiskAssessmentMatrixID = @p1", cellID, matrixID).FirstOrDefault();
			RiskValue = cell?.MatrixResultName;
			RiskColour = cell?.MatrixResultColour;
		}

		public new OccurrenceIncident Save()
		{
			return (OccurrenceIncident)base.Save();
		}

		protected override void DataPortalUpdate()
		{
			base.DataPortalUpdate();
			if (string.IsNullOrEmpty(Number))
			{
				Number = "OI" + ID;
				HostStore.Save(this);
			}
		}

		protected override void SaveChildren()
		{
			Classifications.Save(ID);
		}

		private static string ToText(DateTime date)
		{
			return date == DateTime.MinValue ? null : date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		private static DateTime FromText(string text)
		{
			return string.IsNullOrEmpty(text) ? DateTime.MinValue : DateTime.Parse(text);
		}
	}

	public class OccurrenceIncidentClassification
	{
		public int ID { get; set; }
		public int ClassificationItemID { get; set; }
	}

	public class OccurrenceIncidentClassifications : CSLA.Core.BusinessListBase
	{
		public void AddClassificationsByForeignID(IEnumerable<int> classificationItemIDs)
		{
			foreach (var id in classificationItemIDs ?? Enumerable.Empty<int>())
				AddItem(new OccurrenceIncidentClassification { ID = HostStore.NextTempID(), ClassificationItemID = id });
		}

		internal void Load(int incidentID)
		{
			foreach (var item in HostStore.Load<OccurrenceIncidentClassification>(null, "OccurrenceIncidentID = @p0", incidentID))
				AddItem(item);
		}

		internal void Save(int incidentID)
		{
			foreach (OccurrenceIncidentClassification item in List)
				HostStore.Save(item, null, ("OccurrenceIncidentID", incidentID));
		}
	}
}
