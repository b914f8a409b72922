/*
 * Groups a document's attachment items under one ID and name; Items, at Order 5, is serialized
 * before Name and ID.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class DocumentAttachmentContract
    {
        [DataMember(Order = 15)]
        public int ID { get; set; }

        [DataMember(Order = 10)]
        public string Name { get; set; }

        [DataMember(Order = 5)]
        public List<DocumentAttachmentItemContract> Items { get; set; }
    }
}
