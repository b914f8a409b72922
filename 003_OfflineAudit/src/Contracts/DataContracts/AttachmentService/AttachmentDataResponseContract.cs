/*
 * Carries one chunk of an attachment as a string, together with the file's ID, type and total
 * size, the chunk's index and size, and a response code.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace OfflineAudit.DataContracts.AttachmentService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AttachmentDataResponseContract
    {
        /// <summary>
        /// Members are written in ascending Order, so ResponseCode (5) is the first element and
        /// AttachmentType (13) is the last.
        /// </summary>
        [DataMember(Order = 13)]
        public AttachmentItemTypeContract AttachmentType { get; set; }

        [DataMember(Order = 11)]
        public int AttachmentFileID { get; set; }

        [DataMember(Order = 10)]
        public long AttachmentFileSize { get; set; }

        [DataMember(Order = 8)]
        public long ChunkIndex { get; set; }

        [DataMember(Order = 7)]
        public int ChunkSize { get; set; }

        [DataMember(Order = 6)]
        public string ChunkData { get; set; }

        [DataMember(Order = 5)]
        public AttachmentResponseCodeContract ResponseCode { get; set; }
    }
}
