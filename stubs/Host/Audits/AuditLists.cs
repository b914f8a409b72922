// Stand-in for the host's audit lists: filtered audits, earlier audits and audit statuses.
using System;
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.HostStandIn;
using OblaVo.Filters.Conditions;

namespace OblaVo.Bacchus.BusinessObjects.Audits
{
	public class AuditsList : ReadOnlyListBase<Audit>
	{
		private AuditsList(IEnumerable<Audit> items) : base(items) { }

		public static AuditsList GetAuditsList(Condition condition)
		{
			return new AuditsList(AllAudits().Where(a => condition == null || condition.IsMatch(a)));
		}

		internal static IEnumerable<Audit> AllAudits()
		{
			return HostStore.Load<Audit>().Select(a => Audit.GetAudit(a.ID));
		}
	}

	/// <summary>Audits scheduled no later than the given audit, latest first.</summary>
	public class LastAuditList : ReadOnlyListBase<Audit>
	{
		private LastAuditList(IEnumerable<Audit> items) : base(items) { }

		public static LastAuditList GetLastAuditListByTitle(int auditID, string title)
		{
			return Earlier(auditID, a => a.Title == title);
		}

		public static LastAuditList GetLastAuditListByPrimaryScope(int auditID, ScopeItemType type, int scopeItemID)
		{
			return Earlier(auditID, a => a.MainScopeType == type && a.MainScopeID == scopeItemID);
		}

		private static LastAuditList Earlier(int auditID, Func<Audit, bool> match)
		{
			var start = HostStore.LoadOne<Audit>(auditID)?.ScheduledStartDateTime ?? DateTime.MaxValue;
			return new LastAuditList(AuditsList.AllAudits().Where(a => a.ID != auditID && a.ScheduledStartDateTime <= start && match(a))
				.OrderByDescending(a => a.ScheduledStartDateTime));
		}
	}

	public class ROAuditStatus
	{
		public int ID { get; set; }
		public string Name { get; set; }
	}

	public class AuditStatusLookupList : ReadOnlyListBase<ROAuditStatus>
	{
		private AuditStatusLookupList(IEnumerable<ROAuditStatus> items) : base(items) { }

		public static AuditStatusLookupList GetAuditStatusLookupList()
		{
			return new AuditStatusLookupList(Query<ROAuditStatus>("AuditStatus", null));
		}

		public ROAuditStatus ROAuditStatusByID(int id)
		{
			return this.FirstOrDefault(s => s.ID == id);
		}
	}
}
