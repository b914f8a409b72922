/*
 * Byte-array twin of AttachmentUploadDataRequestContract, with the same members and Orders, but
 * ChunkData is a byte[] that the serializer writes as base64 text.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace OfflineAudit.DataContracts.AttachmentService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AttachmentUploadRequestContract
    {
        [DataMember(Order = 10)]
        public Guid UploadTicket { get; set; }

        /// <summary>
        /// AttachmentID and AttachmentItemID are plain ints, so a message that omits either one
        /// deserializes it as 0.
        /// </summary>
        [DataMember(Order = 8)]
        public int AttachmentID { get; set; }

        [DataMember(Order = 7)]
        public int AttachmentItemID { get; set; }

        [DataMember(Order = 5)]
        public long ChunkIndex { get; set; }

        [DataMember(Order = 4)]
        public int ChunkSize { get; set; }

        [DataMember(Order = 3)]
        public byte[] ChunkData { get; set; }
    }
}
