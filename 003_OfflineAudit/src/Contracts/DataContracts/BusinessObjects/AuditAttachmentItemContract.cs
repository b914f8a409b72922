/*
 * Metadata for one attachment item: ID, display file name, size as a long, attachment type, URL,
 * nullable modification date and an index flag; it carries no file content itself.
 */
using System;
using System.Runtime.Serialization;

using OfflineAudit.DataContracts.AuditService;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditAttachmentItemContract
    {
        [DataMember(Order = 20)]
        public int ID { get; set; }

        [DataMember(Order = 15)]
        public string DisplayFileName { get; set; }

        [DataMember(Order = 10)]
        public long FileSize { get; set; }

        [DataMember(Order = 5)]
        public AttachmentTypeContract Type { get; set; }

        [DataMember(Order = 2)]
        public string Url { get; set; }

        [DataMember(Order = 1)]
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// IsIndex has Order 0, so it is written first.
        /// </summary>
        [DataMember(Order = 0)]
        public bool IsIndex { get; set; }
    }
}
