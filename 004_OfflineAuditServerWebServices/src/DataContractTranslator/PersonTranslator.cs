/*
 * Builds the PersonContract for one person ID from the Person business object, and looks up
 * customer and supplier names through their lookup lists.
 */
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.People;
using OfflineAudit.DataContracts.BusinessObjects;

namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    /// <summary>
    /// One person as GetPersonList sends it, plus the details an upload needs to recreate them.
    /// </summary>
    public static class PersonTranslator
    {
        public static PersonContract GetContractForPerson(int personID)
        {
            var person = Person.GetPerson(personID);
            // MiddleName and Number become empty strings instead of null, and Email takes Email1.
            // A missing customer or supplier ID gives an empty name. A set ID whose lookup list
            // comes back empty gives a null name through FirstOrDefault.
            return new PersonContract
            {
                ID = person.ID,
                FirstName = person.FirstName,
                MiddleName = person.MiddleName ?? string.Empty,
                LastName = person.LastName,
                Number = person.Number ?? string.Empty,
                JobTitle = person.JobTitle,
                TelephoneNumber = person.TelephoneNumber,
                Email = person.Email1,
                DepartmentID = person.DepartmentID,
                CustomerID = person.CustomerID,
                CustomerName = person.CustomerID == null ? string.Empty : CustomerLookupList.GetCustomerLookupList(person.CustomerID.Value).Select(c => c.Name).FirstOrDefault(),
                SupplierID = person.SupplierID,
                SupplierName = person.SupplierID == null ? string.Empty : SupplierLookupList.GetSupplierLookupList(person.SupplierID.Value).Select(s => s.Name).FirstOrDefault()
            };
        }
    }
}
