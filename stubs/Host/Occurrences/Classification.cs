// Stand-in for the host's classification lists, report types and template modules of occurrences,
// read from the host database.
using System;
using System.Collections.Generic;
using OblaVo.Bacchus.HostStandIn;
using OblaVo.Filters.Conditions;

namespace OblaVo.Bacchus.BusinessObjects.Occurrences.Classification
{
	public enum ClassificationTypeStatus
	{
		All = -1,
		Default = 1,
		WithProposalID = 2
	}

	public class ClassificationItem
	{
		public int ID { get; set; }
		public int ListTypeID { get; set; }
		public string ListName { get; set; }
		public int ForeignID { get; set; }
		public string Name { get; set; }
		public int ParentID { get; set; }
		public string CalculatedPath { get; set; }

		public string ClassificationPath
		{
			get { return CalculatedPath; }
		}
	}

	public class ClassificationItemsList : ReadOnlyListBase<ClassificationItem>
	{
		private ClassificationItemsList(IEnumerable<ClassificationItem> items) : base(items)
		{
		}

		public static ClassificationItemsList GetClassificationItemsList(int listTypeID)
		{
			return new ClassificationItemsList(Query<ClassificationItem>("ClassificationItem", new SimpleCondition("ClassificationItem.ListTypeID", Operator.Equal, listTypeID)));
		}
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Occurrences
{
	[Flags]
	public enum OccurrenceTemplateModules
	{
		Audit = 2
	}

	public class ReportType
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public bool IsVisible { get; set; }
	}

	public class ReportTypesList : ReadOnlyListBase<ReportType>
	{
		private ReportTypesList(IEnumerable<ReportType> items) : base(items)
		{
		}

		public static ReportTypesList GetReportTypesList(Condition condition)
		{
			return new ReportTypesList(Query<ReportType>("ReportType", condition));
		}
	}
}
