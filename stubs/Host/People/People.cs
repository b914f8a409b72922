// Stand-in for the host's person, customer and supplier business objects.
using System;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.People
{
	[Serializable]
	public class Person : BacchusBusinessBase
	{
		public string FirstName { get; set; }

		public string MiddleName { get; set; }

		public string LastName { get; set; }

		public string Number { get; set; }

		public string JobTitle { get; set; }

		public string TelephoneNumber { get; set; }

		public string Email1 { get; set; }

		/// <summary>Department, customer and supplier keys; null when none.</summary>
		public int? DepartmentID { get; set; }

		public int? CustomerID { get; set; }

		public int? SupplierID { get; set; }

		public static Person NewPerson() => new Person();

		public static Person GetPerson(int id) => Fetch<Person>(id);

		protected override void AddBusinessRules()
		{
			BrokenRules.Assert("NameRequired", "First and last name are required", string.IsNullOrWhiteSpace(FirstName) || string.IsNullOrWhiteSpace(LastName));
		}
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Customers
{
	[Serializable]
	public class Customer : LookupItemBase<Customer>
	{
		public static Customer NewCustomer() => new Customer();
	}
}

namespace OblaVo.Bacchus.BusinessObjects.Suppliers
{
	[Serializable]
	public class Supplier : LookupItemBase<Supplier>
	{
		public static Supplier NewSupplier() => new Supplier();
	}
}
