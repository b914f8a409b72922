// Stand-in for the host's risk assessment matrices and the occurrence incident wizard's published
// modules with their enabled matrices, read from the host database.
using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Occurrences
{
	public enum MatrixStatusEnum
	{
		New,
		Draft,
		Active,
		Locked
	}

	public class RiskAssessmentMatrix
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int Revision { get; set; }
		public MatrixStatusEnum Status { get; set; }
		public string XAxisTitle { get; set; }
		public string YAxisTitle { get; set; }
		public bool RangeXHighToLow { get; set; }
		public bool XHighToLow { get; set; }
		public bool RangeYHighToLow { get; set; }
		public bool YHighToLow { get; set; }
		public MatrixXValuesCollection MatrixXValuesCollection { get; private set; }
		public MatrixYValuesCollection MatrixYValuesCollection { get; private set; }
		public MatrixPerspectivesCollection MatrixPerspectivesCollection { get; private set; }
		public MatrixCellsCollection MatrixCellsCollection { get; private set; }
		public MatrixPerspectiveCellsCollection MatrixPerspectiveCellsCollection { get; private set; }
		public MatrixResultsCollection MatrixResultsCollection { get; private set; }

		public static RiskAssessmentMatrix GetRiskAssessmentMatrix(int id)
		{
			return HostStore.LoadOne<RiskAssessmentMatrix>(id)?.LoadChildren();
		}

		internal RiskAssessmentMatrix LoadChildren()
		{
			MatrixXValuesCollection = Children<MatrixXValuesCollection, MatrixXValue>("MatrixXValue");
			MatrixYValuesCollection = Children<MatrixYValuesCollection, MatrixYValue>("MatrixYValue");
			MatrixPerspectivesCollection = Children<MatrixPerspectivesCollection, MatrixPerspective>("MatrixPerspective");
			MatrixCellsCollection = Children<MatrixCellsCollection, MatrixCell>("MatrixCellView");
			MatrixPerspectiveCellsCollection = Children<MatrixPerspectiveCellsCollection, MatrixPerspectiveCell>("MatrixPerspectiveCellView");
			MatrixResultsCollection = Children<MatrixResultsCollection, MatrixResult>("MatrixResult");
			return this;
		}

		private TList Children<TList, TItem>(string table) where TList : List<TItem>, new() where TItem : new()
		{
			var list = new TList();
			list.AddRange(HostStore.Load<TItem>(table, "RiskAssessmentMatrixID = @p0", ID));
			return list;
		}
	}

	public class RiskAssessmentMatrixList : ReadOnlyListBase<RiskAssessmentMatrix>
	{
		internal RiskAssessmentMatrixList(IEnumerable<RiskAssessmentMatrix> items) : base(items)
		{
		}
	}

	public class MatrixXValue
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int SortOrder { get; set; }
	}

	public class MatrixYValue : MatrixXValue { }

	public class MatrixPerspective : MatrixXValue { }

	public class MatrixResult : MatrixXValue
	{
		public int DefaultActionID { get; set; }
		public string DefaultActionName { get; set; }
		public string Colour { get; set; }
		public bool IsDefaultBanding { get; set; }
	}

	public class MatrixCell
	{
		public int ID { get; set; }
		public int MatrixXValueID { get; set; }
		public string MatrixXValueName { get; set; }
		public string MatrixXValueDescription { get; set; }
		public int MatrixYValueID { get; set; }
		public string MatrixYValueName { get; set; }
		public string MatrixYValueDescription { get; set; }
		public int MatrixResultID { get; set; }
		public string MatrixResultName { get; set; }
		public string MatrixResultColour { get; set; }
		public int CellValue { get; set; }
		public string DisplayValue { get; set; }
	}

	public class MatrixPerspectiveCell
	{
		public int ID { get; set; }
		public int MatrixPerspectiveID { get; set; }
		public string MatrixPerspectiveName { get; set; }
		public string MatrixPerspectiveDescription { get; set; }
		public int MatrixYValueID { get; set; }
		public string MatrixYValueName { get; set; }
		public string Value { get; set; }
	}

	public class MatrixXValuesCollection : List<MatrixXValue> { }
	public class MatrixYValuesCollection : List<MatrixYValue> { }
	public class MatrixPerspectivesCollection : List<MatrixPerspective> { }
	public class MatrixCellsCollection : List<MatrixCell> { }
	public class MatrixPerspectiveCellsCollection : List<MatrixPerspectiveCell> { }
	public class MatrixResultsCollection : List<MatrixResult> { }

	public class OccurrenceIncidentWizardPublishedModule
	{
		public int ID { get; set; }
		public string Name { get; set; }
		public RiskAssessmentMatrixList EnabledRiskMatrices { get; private set; }

		public void LoadMatricesCollection()
		{
			EnabledRiskMatrices = new RiskAssessmentMatrixList(HostStore.Load<RiskAssessmentMatrix>(null,
				"ID IN (SELECT RiskAssessmentMatrixID FROM PublishedModuleRiskMatrix WHERE PublishedModuleID = @p0 AND IsEnabled = 1)", ID)
				.Select(m => m.LoadChildren()));
		}
	}

	public class OccurrenceIncidentWizardPublishedModuleList : ReadOnlyListBase<OccurrenceIncidentWizardPublishedModule>
	{
		private OccurrenceIncidentWizardPublishedModuleList(IEnumerable<OccurrenceIncidentWizardPublishedModule> items) : base(items)
		{
		}

		public static OccurrenceIncidentWizardPublishedModuleList GetPublishedModuleList()
		{
			return new OccurrenceIncidentWizardPublishedModuleList(HostStore.Load<OccurrenceIncidentWizardPublishedModule>());
		}
	}
}
