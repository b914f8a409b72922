// Stand-in for the host's incident templates and their assigned sources, read from the host database.
using System;
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.Occurrences;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Incidents
{
	[Serializable]
	public class IncidentTemplate : BacchusBusinessBase
	{
		public string Name { get; set; }
		public int OwnerPersonID { get; set; } = -1;
		public int StatusID { get; set; } = -1;
		public bool IsDefaultTemplate { get; set; }
		public int TargetDuration { get; set; } = -1;
		public OccurrenceTemplateModules TemplateModule { get; set; }

		public List<IncidentTemplateAssignedSource> IncidentTemplateAssignedSourcesCollection { get; } = new List<IncidentTemplateAssignedSource>();

		public static IncidentTemplate GetIncidentTemplate(int id)
		{
			return Fetch<IncidentTemplate>(id).LoadSources();
		}

		internal IncidentTemplate LoadSources()
		{
			IncidentTemplateAssignedSourcesCollection.AddRange(HostStore.Load<IncidentTemplateAssignedSource>(null, "IncidentTemplateID = @p0", ID));
			return this;
		}

		internal IncidentTemplate Loaded()
		{
			MarkLoaded();
			return LoadSources();
		}
	}

	public class IncidentTemplateAssignedSource
	{
		public int ID { get; set; }
		public int IncidentSourceTypeID { get; set; }
	}

	public class IncidentTemplateList : ReadOnlyListBase<IncidentTemplate>
	{
		private IncidentTemplateList(IEnumerable<IncidentTemplate> items) : base(items)
		{
		}

		public static IncidentTemplateList GetIncidentTemplateList()
		{
			return new IncidentTemplateList(HostStore.Load<IncidentTemplate>().Select(t => t.Loaded()));
		}
	}
}
