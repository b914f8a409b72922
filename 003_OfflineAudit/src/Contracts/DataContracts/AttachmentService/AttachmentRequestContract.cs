/*
 * Asks for one chunk of an attachment, named by file ID and type, at a given chunk index and size.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace OfflineAudit.DataContracts.AttachmentService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AttachmentRequestContract
    {
        /// <summary>
        /// Orders 13, 11, 8 and 7 match those of the same members in the response contracts.
        /// </summary>
        [DataMember(Order = 13)]
        public AttachmentItemTypeContract AttachmentType { get; set; }

        [DataMember(Order = 11)]
        public int AttachmentFileID { get; set; }

        [DataMember(Order = 8)]
        public long ChunkIndex { get; set; }

        [DataMember(Order = 7)]
        public int ChunkSize { get; set; }
    }
}
