// Stand-in for the host's incident lookups (statuses, sources, severities, root causes, resolutions,
// fault categories): editable items, read-only items and their lists, all rows of the host database.
using System;
using System.Collections.Generic;
using OblaVo.Bacchus.HostStandIn;
using OblaVo.Filters.Conditions;

namespace OblaVo.Bacchus.BusinessObjects.Incidents
{
	[Serializable]
	public class IncidentStatus : LookupItemBase<IncidentStatus>
	{
		public static IncidentStatus GetIncidentStatus(int id) => Fetch<IncidentStatus>(id);
	}

	[Serializable]
	public class IncidentSourceType : LookupItemBase<IncidentSourceType>
	{
		public static IncidentSourceType NewIncidentSourceType() => new IncidentSourceType();
		public static IncidentSourceType GetIncidentSourceType(int id) => Fetch<IncidentSourceType>(id);
	}

	[Serializable]
	public class Severity : LookupItemBase<Severity>
	{
		public static Severity NewSeverity() => new Severity();
		public static Severity GetSeverity(int id) => Fetch<Severity>(id);
	}

	[Serializable]
	public class RootCause : LookupItemBase<RootCause>
	{
		public static RootCause NewRootCause() => new RootCause();
		public static RootCause GetRootCause(int id) => Fetch<RootCause>(id);
	}

	[Serializable]
	public class Resolution : LookupItemBase<Resolution>
	{
		public static Resolution NewResolution() => new Resolution();
		public static Resolution GetResolution(int id) => Fetch<Resolution>(id);
	}

	[Serializable]
	public class FaultCategory : LookupItemBase<FaultCategory>
	{
		public static FaultCategory NewFaultCategory() => new FaultCategory();
		public static FaultCategory GetFaultCategory(int id) => Fetch<FaultCategory>(id);
	}

	public class ROIncidentStatus : ReferenceRow { }
	public class ROIncidentSourceType : ReferenceRow { }
	public class ROSeverity : ReferenceRow { }
	public class RORootCause : ReferenceRow { }
	public class ROResolution : ReferenceRow { }
	public class ROFaultCategory : ReferenceRow { }

	public class IncidentStatusLookupList : ReadOnlyListBase<ROIncidentStatus>
	{
		private IncidentStatusLookupList(IEnumerable<ROIncidentStatus> items) : base(items) { }
		public static IncidentStatusLookupList GetIncidentStatusLookupList(Condition condition = null)
			=> new IncidentStatusLookupList(Query<ROIncidentStatus>("IncidentStatus", condition));
	}

	public class IncidentSourceTypeLookupList : ReadOnlyListBase<ROIncidentSourceType>
	{
		private IncidentSourceTypeLookupList(IEnumerable<ROIncidentSourceType> items) : base(items) { }
		public static IncidentSourceTypeLookupList GetIncidentSourceTypeLookupList(Condition condition = null)
			=> new IncidentSourceTypeLookupList(Query<ROIncidentSourceType>("IncidentSourceType", condition));
	}

	public class SeverityLookupList : ReadOnlyListBase<ROSeverity>
	{
		private SeverityLookupList(IEnumerable<ROSeverity> items) : base(items) { }
		public static SeverityLookupList GetSeverityLookupList(Condition condition = null)
			=> new SeverityLookupList(Query<ROSeverity>("Severity", condition));
	}

	public class RootCauseLookupList : ReadOnlyListBase<RORootCause>
	{
		private RootCauseLookupList(IEnumerable<RORootCause> items) : base(items) { }
		public static RootCauseLookupList GetRootCauseLookupList(Condition condition = null)
			=> new RootCauseLookupList(Query<RORootCause>("RootCause", condition));
	}

	public class ResolutionLookupList : ReadOnlyListBase<ROResolution>
	{
		private ResolutionLookupList(IEnumerable<ROResolution> items) : base(items) { }
		public static ResolutionLookupList GetResolutionLookupList(Condition condition = null)
			=> new ResolutionLookupList(Query<ROResolution>("Resolution", condition));
	}

	public class FaultCategoryLookupList : ReadOnlyListBase<ROFaultCategory>
	{
		private FaultCategoryLookupList(IEnumerable<ROFaultCategory> items) : base(items) { }
		public static FaultCategoryLookupList GetFaultCategoryLookupList(Condition condition = null)
			=> new FaultCategoryLookupList(Query<ROFaultCategory>("FaultCategory", condition));
	}
}
