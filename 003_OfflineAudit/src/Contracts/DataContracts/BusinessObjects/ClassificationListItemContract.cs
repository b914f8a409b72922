/*
 * One classification item whose ClassificationPath is kept as a single string, which the contract
 * does not split.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class ClassificationListItemContract
    {
        [DataMember(Order = 15)]
        public int ID { get; set; }

        [DataMember(Order = 10)]
        public string Name { get; set; }

        [DataMember(Order = 5)]
        public string ClassificationPath { get; set; }
    }
}
