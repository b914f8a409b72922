// Stand-in for the host's audit findings: observations, non-conformances and occurrence incidents raised against an audit.
using System;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Incidents;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Audits
{
	public enum AuditFindingType
	{
		Incident,
		Observation,
		OccurrenceIncident
	}

	public interface IFinding
	{
		AuditFindingType AuditFindingType { get; }
	}

	/// <summary>The audit's findings: its observations, and the incidents and occurrence incidents whose AuditID names it.</summary>
	[Serializable]
	public class AuditFindingsCollection : CSLA.Core.BusinessListBase
	{
		public AuditIncidentFinding AddNewIncident(Incident incident)
		{
			var finding = new AuditIncidentFinding { ID = incident.ID };
			AddItem(finding);
			return finding;
		}

		public AuditObservation AddNewAuditObservation(string details)
		{
			var observation = new AuditObservation { ID = HostStore.NextTempID(), Details = details, DateRaisedDateTime = DateTime.Now };
			AddItem(observation);
			return observation;
		}

		internal void Load(int auditID)
		{
			Clear();
			foreach (var finding in HostStore.Load<AuditObservation>(null, "AuditID = @p0", auditID).Cast<IFinding>()
				.Concat(HostStore.Load<AuditIncidentFinding>("Incident", "AuditID = @p0", auditID))
				.Concat(HostStore.Load<AuditOccurrenceIncidentFinding>("OccurrenceIncident", "AuditID = @p0", auditID)))
			{
				AddItem(finding);
			}
		}

		internal void Save(int auditID)
		{
			foreach (var observation in List.OfType<AuditObservation>())
			{
				HostStore.Save(observation, null, ("AuditID", auditID));
				if (string.IsNullOrEmpty(observation.Number))
				{
					observation.Number = "OB" + observation.ID;
					HostStore.Save(observation, null, ("AuditID", auditID));
				}
			}
		}
	}

	/// <summary>A non-conformance raised against the audit; ID is the incident's.</summary>
	[Serializable]
	public class AuditIncidentFinding : IFinding
	{
		public int ID { get; set; }

		public AuditFindingType AuditFindingType
		{
			get { return AuditFindingType.Incident; }
		}
	}

	[Serializable]
	public class AuditObservation : IFinding
	{
		public int ID { get; set; }
		public string Number { get; set; }
		public int RaisedByPersonID { get; set; } = -1;
		public DateTime DateRaisedDateTime { get; set; }
		public string Details { get; set; }
		public int RaisedFromQuestionID { get; set; } = -1;

		public string DateRaised
		{
			get { return DateRaisedDateTime == DateTime.MinValue ? string.Empty : DateRaisedDateTime.ToString(); }
			set { DateRaisedDateTime = Audit.ParseDate(value); }
		}

		public AuditFindingType AuditFindingType
		{
			get { return AuditFindingType.Observation; }
		}
	}

	/// <summary>An occurrence incident whose source link names the audit; ID is the occurrence incident's.</summary>
	[Serializable]
	public class AuditOccurrenceIncidentFinding : IFinding
	{
		public int ID { get; set; }
		public string Number { get; set; }
		public string Title { get; set; }
		public string RiskValue { get; set; }
		public string RiskColour { get; set; }
		public int RaisedFromQuestionID { get; set; } = -1;

		public int OccurrenceIncidentID
		{
			get { return ID; }
		}

		public string Details
		{
			get { return Title; }
		}

		public AuditFindingType AuditFindingType
		{
			get { return AuditFindingType.OccurrenceIncident; }
		}
	}
}
