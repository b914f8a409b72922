// Stand-in for the host's non-conformance (incident) business object, stored in the host database.
using System;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Incidents
{
	[Serializable]
	public class Incident : BacchusBusinessBase
	{
		public string Number { get; set; }
		public string Details { get; set; }
		public string Keywords { get; set; }
		public string RaisedBy { get; set; }
		public int AssociatedDocumentID { get; set; } = -1;
		public int FaultCategoryID { get; set; } = -1;
		public int OwnerPersonID { get; set; } = -1;
		public int RaisedAgainstProcessID { get; set; } = -1;
		public int RaisedAgainstProductServiceID { get; set; } = -1;
		public int ResolutionID { get; set; } = -1;
		public int RootCauseID { get; set; } = -1;
		public int SeverityID { get; set; } = -1;
		public int IncidentSourceTypeID { get; set; } = -1;
		public int StatusID { get; set; } = -1;
		public int RaisedAgainstDepartmentID { get; set; } = -1;
		public int RaisedAgainstSupplierID { get; set; } = -1;
		public int RaisedAgainstPersonID { get; set; } = -1;
		public int RaisingPersonID { get; set; } = -1;
		public int RaisingCustomerID { get; set; } = -1;
		public int RaisingContactID { get; set; } = -1;
		public int RaisedFromQuestionID { get; set; } = -1;
		public int RaisedAgainstAreaOfStandardID { get; set; } = -1;
		public int AuditID { get; set; } = -1;
		public int ClosedByPersonID { get; set; } = -1;
		public DateTime RaisedDateTime { get; set; }
		public DateTime TargetDateTime { get; set; }
		public DateTime ClosedDateTime { get; set; }

		public IncidentRelatedStandards IncidentRelatedStandardsCollection { get; } = new IncidentRelatedStandards();

		public string RaisedDate
		{
			get { return RaisedDateTime.ToString(); }
			set { RaisedDateTime = string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value); }
		}

		public string TargetDate
		{
			get { return TargetDateTime.ToString(); }
			set { TargetDateTime = string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value); }
		}

		public static Incident NewIncident()
		{
			return new Incident { RaisedDateTime = DateTime.Now };
		}

		public static Incident GetIncident(int id)
		{
			var incident = Fetch<Incident>(id);
			incident.IncidentRelatedStandardsCollection.Load(id);
			return incident;
		}

		/// <summary>Takes the template's owner, status, target duration and first source; with overwrite false only unset values.</summary>
		public void ApplyTemplate(IncidentTemplate template, bool overwrite)
		{
			if (overwrite || OwnerPersonID == -1)
				OwnerPersonID = template.OwnerPersonID;
			if (overwrite || StatusID == -1)
				StatusID = template.StatusID;
			if (template.TargetDuration != -1 && (overwrite || TargetDateTime == DateTime.MinValue))
				TargetDateTime = DateTime.Today.AddDays(template.TargetDuration);
			if (template.IncidentTemplateAssignedSourcesCollection.Count > 0 && (overwrite || IncidentSourceTypeID == -1))
				IncidentSourceTypeID = template.IncidentTemplateAssignedSourcesCollection[0].IncidentSourceTypeID;
		}

		public new Incident Save()
		{
			return (Incident)base.Save();
		}

		protected override void DataPortalUpdate()
		{
			base.DataPortalUpdate();
			if (string.IsNullOrEmpty(Number))
			{
				Number = "NC" + ID;
				HostStore.Save(this);
			}
		}

		protected override void SaveChildren()
		{
			IncidentRelatedStandardsCollection.Save(ID);
		}
	}

	public class IncidentAreaOfStandard
	{
		public int ID { get; set; }
		public int AreaOfStandardID { get; set; }
	}

	public class IncidentRelatedStandards : CSLA.Core.BusinessListBase
	{
		public IncidentAreaOfStandard AddNewIncidentAreaOfStandard(int areaOfStandardID)
		{
			var item = new IncidentAreaOfStandard { ID = HostStore.NextTempID(), AreaOfStandardID = areaOfStandardID };
			AddItem(item);
			return item;
		}

		internal void Load(int incidentID)
		{
			foreach (var item in HostStore.Load<IncidentAreaOfStandard>(null, "IncidentID = @p0", incidentID))
				AddItem(item);
		}

		internal void Save(int incidentID)
		{
			foreach (IncidentAreaOfStandard item in List)
				HostStore.Save(item, null, ("IncidentID", incidentID));
		}
	}
}
