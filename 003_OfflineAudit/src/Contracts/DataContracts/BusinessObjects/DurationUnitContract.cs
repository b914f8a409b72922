/*
 * ID and name of a duration unit, written name first because Order 5 precedes 10.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class DurationUnitContract
    {
        [DataMember(Order = 10)]
        public int ID { get; set; }

        [DataMember(Order = 5)]
        public string Name { get; set; }
    }
}
