// Stand-in for the host's common lookup business objects, lookup lists and read-only rows.
using System;
using System.Collections.Generic;
using OblaVo.Bacchus.HostStandIn;
using OblaVo.Filters.Conditions;

namespace OblaVo.Bacchus.BusinessObjects.Common
{
	public interface IReferenceItem
	{
		int ID { get; }

		string Name { get; }

		int ParentID { get; }
	}

	[Serializable]
	public class AreaOfStandard : LookupItemBase<AreaOfStandard>
	{
		public static AreaOfStandard NewAreaOfStandard() => new AreaOfStandard();

		public static AreaOfStandard GetAreaOfStandard(int id) => Fetch<AreaOfStandard>(id);
	}

	[Serializable]
	public class Department : LookupItemBase<Department>
	{
		public static Department NewDepartment() => new Department();

		public static Department GetDepartment(int id, bool includeInactive) => Fetch<Department>(id);
	}

	[Serializable]
	public class Process : LookupItemBase<Process>
	{
		public static Process NewProcess() => new Process();

		public static Process GetProcess(int id) => Fetch<Process>(id);
	}

	[Serializable]
	public class ProductService : LookupItemBase<ProductService>
	{
		public static ProductService NewProductService() => new ProductService();

		public static ProductService GetProductService(int id) => Fetch<ProductService>(id);
	}

	public class ROAreaOfStandard : ReferenceRow
	{
	}

	public class RODepartment : ReferenceRow
	{
	}

	public class ROProcess : ReferenceRow
	{
	}

	public class ROProductService : ReferenceRow
	{
	}

	public class ROSupplier : ReferenceRow
	{
	}

	public class ROCustomer : ReferenceRow
	{
	}

	public class RODurationUnit : ReferenceRow
	{
	}

	public class ROPerson
	{
		public int ID { get; set; }

		public string FirstName { get; set; }

		public string MiddleName { get; set; }

		public string LastName { get; set; }
	}

	/// <summary>A document revision as listed; Revision is the row itself ("Document.Revision.ID").</summary>
	public class RODocument
	{
		public int ID { get; set; }

		public string Title { get; set; }

		public string Number { get; set; }

		public string RevisionReference { get; set; }

		public string DocumentTypeDescription { get; set; }

		public RODocument Revision
		{
			get { return this; }
		}
	}

	public class AreaOfStandardLookupList : ReadOnlyListBase<ROAreaOfStandard>
	{
		private AreaOfStandardLookupList(IEnumerable<ROAreaOfStandard> items) : base(items)
		{
		}

		public static AreaOfStandardLookupList GetAreaOfStandardLookupList(Condition condition = null)
			=> new AreaOfStandardLookupList(Query<ROAreaOfStandard>("AreaOfStandard", condition));
	}

	public class DepartmentLookupList : ReadOnlyListBase<RODepartment>
	{
		private DepartmentLookupList(IEnumerable<RODepartment> items) : base(items)
		{
		}

		public static DepartmentLookupList GetDepartmentLookupList(Condition condition = null)
			=> new DepartmentLookupList(Query<RODepartment>("Department", condition));
	}

	public class ProcessLookupList : ReadOnlyListBase<ROProcess>
	{
		private ProcessLookupList(IEnumerable<ROProcess> items) : base(items)
		{
		}

		public static ProcessLookupList GetProcessLookupList(Condition condition = null)
			=> new ProcessLookupList(Query<ROProcess>("Process", condition));
	}

	public class ProductServiceLookupList : ReadOnlyListBase<ROProductService>
	{
		private ProductServiceLookupList(IEnumerable<ROProductService> items) : base(items)
		{
		}

		public static ProductServiceLookupList GetProductServiceLookupList(Condition condition = null)
			=> new ProductServiceLookupList(Query<ROProductService>("ProductService", condition));
	}

	public class SupplierLookupList : ReadOnlyListBase<ROSupplier>
	{
		private SupplierLookupList(IEnumerable<ROSupplier> items) : base(items)
		{
		}

		public static SupplierLookupList GetSupplierLookupList(Condition condition = null)
			=> new SupplierLookupList(Query<ROSupplier>("Supplier", condition));

		public static SupplierLookupList GetSupplierLookupList(int supplierID)
			=> GetSupplierLookupList(new SimpleCondition("Supplier.ID", Operator.Equal, supplierID));
	}

	public class CustomerLookupList : ReadOnlyListBase<ROCustomer>
	{
		private CustomerLookupList(IEnumerable<ROCustomer> items) : base(items)
		{
		}

		public static CustomerLookupList GetCustomerLookupList(Condition condition = null)
			=> new CustomerLookupList(Query<ROCustomer>("Customer", condition));

		public static CustomerLookupList GetCustomerLookupList(int customerID)
			=> GetCustomerLookupList(new SimpleCondition("Customer.ID", Operator.Equal, customerID));
	}

	public class PersonLookupList : ReadOnlyListBase<ROPerson>
	{
		private PersonLookupList(IEnumerable<ROPerson> items) : base(items)
		{
		}

		public static PersonLookupList GetPersonLookupList(Condition condition = null)
			=> new PersonLookupList(Query<ROPerson>("Person", condition));
	}

	public class DocumentLookupList : ReadOnlyListBase<RODocument>
	{
		private DocumentLookupList(IEnumerable<RODocument> items) : base(items)
		{
		}

		public static DocumentLookupList GetDocumentLookupList(Condition condition = null)
			=> new DocumentLookupList(Query<RODocument>("DocumentView", condition));
	}

	public class DurationUnitLookupList : ReadOnlyListBase<RODurationUnit>
	{
		private DurationUnitLookupList(IEnumerable<RODurationUnit> items) : base(items)
		{
		}

		public static DurationUnitLookupList GetDurationUnitLookupList(Condition condition = null)
			=> new DurationUnitLookupList(Query<RODurationUnit>("DurationUnit", condition));
	}

	/// <summary>The customised field labels, keyed "Module.Field".</summary>
	public class CustomisedFieldList
	{
		public System.Collections.Hashtable CustomLabels { get; } = new System.Collections.Hashtable();

		public static CustomisedFieldList GetCustomisedFieldList()
		{
			var list = new CustomisedFieldList();
			foreach (var label in HostStore.Load<CustomLabel>())
			{
				list.CustomLabels[label.FieldName] = new OblaVo.Bacchus.Security.Common.ServicedCustomisationInfo { Label = label.Label };
			}
			return list;
		}

		private class CustomLabel
		{
			public string FieldName { get; set; }

			public string Label { get; set; }
		}
	}
}
