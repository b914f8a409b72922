// Stand-in for the host's occurrence incident templates, read from the host database.
using System;
using System.Collections.Generic;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Occurrences.Templates
{
	[Serializable]
	public class OccurrenceIncidentTemplate : BacchusBusinessBase
	{
		public string Name { get; set; }
		public bool IsDefault { get; set; }
		public int StatusID { get; set; } = -1;
		public int OwnerPersonID { get; set; } = -1;
		public int ReportTypeID { get; set; } = -1;
		public int TargetDuration { get; set; } = -1;

		public static OccurrenceIncidentTemplate GetOccurrenceIncidentTemplate(int id)
		{
			return Fetch<OccurrenceIncidentTemplate>(id);
		}
	}

	public class OccurrenceIncidentTemplatesList : ReadOnlyListBase<OccurrenceIncidentTemplate>
	{
		private OccurrenceIncidentTemplatesList(IEnumerable<OccurrenceIncidentTemplate> items) : base(items)
		{
		}

		public static OccurrenceIncidentTemplatesList GetOccurrenceIncidentTemplatesList()
		{
			return new OccurrenceIncidentTemplatesList(HostStore.Load<OccurrenceIncidentTemplate>());
		}
	}
}
