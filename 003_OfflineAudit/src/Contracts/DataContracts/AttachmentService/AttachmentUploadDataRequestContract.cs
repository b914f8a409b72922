/*
 * Sends one chunk of an upload as a string, tagged with a Guid upload ticket, the attachment and
 * attachment item IDs, and the chunk's index and size.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace OfflineAudit.DataContracts.AttachmentService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AttachmentUploadDataRequestContract
    {
        [DataMember(Order = 10)]
        public Guid UploadTicket { get; set; }

        [DataMember(Order = 8)]
        public int AttachmentID { get; set; }

        [DataMember(Order = 7)]
        public int AttachmentItemID { get; set; }

        [DataMember(Order = 5)]
        public long ChunkIndex { get; set; }

        [DataMember(Order = 4)]
        public int ChunkSize { get; set; }

        /// <summary>
        /// Order 3 puts ChunkData first on the wire, and UploadTicket (10) comes last.
        /// </summary>
        [DataMember(Order = 3)]
        public string ChunkData { get; set; }
    }
}
