using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    /// <summary>
    /// Attachment is filled only for documents whose files are stored with the document.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class DocumentContract
    {
        [DataMember(Order = 30)]
        public int ID { get; set; }

        [DataMember(Order = 25)]
        public string Title { get; set; }

        [DataMember(Order = 20)]
        public string Number { get; set; }

        [DataMember(Order = 15)]
        public string Revision { get; set; }

        [DataMember(Order = 10)]
        public string Type { get; set; }

        [DataMember(Order = 5)]
        public DocumentAttachmentContract Attachment { get; set; }
    }
}
