/*
 * Carries one person across the wire: name, staff number, job title, phone, email and optional
 * department, customer and supplier links, the last two with their display names. The DataMember
 * orders count down the class, so DataContractSerializer writes SupplierName (5) first and ID (65)
 * last; a new member needs an order that both client and server agree on.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class PersonContract
    {
        [DataMember(Order = 65)]
        public int ID { get; set; }

        [DataMember(Order = 60)]
        public string FirstName { get; set; }

        [DataMember(Order = 55)]
        public string MiddleName { get; set; }

        [DataMember(Order = 50)]
        public string LastName { get; set; }

        [DataMember(Order = 45)]
        public string Number { get; set; }

        [DataMember(Order = 40)]
        public string JobTitle { get; set; }

        [DataMember(Order = 35)]
        public string TelephoneNumber { get; set; }

        [DataMember(Order = 30)]
        public string Email { get; set; }

        [DataMember(Order = 25)]
        public int? DepartmentID { get; set; }

        [DataMember(Order = 20)]
        public int? CustomerID { get; set; }

        [DataMember(Order = 15)]
        public string CustomerName { get; set; }

        [DataMember(Order = 10)]
        public int? SupplierID { get; set; }

        [DataMember(Order = 5)]
        public string SupplierName { get; set; }
    }
}
