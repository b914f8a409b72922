/*
 * Same shape as AttachmentDataResponseContract except for ChunkData, which here is a byte array;
 * DataContractSerializer writes byte arrays as base64 text in XML.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace OfflineAudit.DataContracts.AttachmentService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AttachmentResponseContract
    {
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
        public byte[] ChunkData { get; set; }

        /// <summary>
        /// ResponseCode has the lowest Order (5), so it is the first element written, ahead of the
        /// chunk bytes.
        /// </summary>
        [DataMember(Order = 5)]
        public AttachmentResponseCodeContract ResponseCode { get; set; }
    }
}
