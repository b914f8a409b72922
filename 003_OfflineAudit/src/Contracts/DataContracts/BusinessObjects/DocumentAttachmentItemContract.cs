/*
 * One item of a document attachment, with its display name, size, type, link, modified date and
 * index flag.
 */
using System;
using System.Runtime.Serialization;

using OfflineAudit.DataContracts.AuditService;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    /// <summary>
    /// Url is set for links; the file fields for files.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class DocumentAttachmentItemContract
    {
        [DataMember(Order = 35)]
        public int ID { get; set; }

        [DataMember(Order = 30)]
        public string DisplayFileName { get; set; }

        /// <summary>
        /// FileSize is a long, so values above int.MaxValue, such as 3,000,000,000, still fit.
        /// </summary>
        [DataMember(Order = 25)]
        public long FileSize { get; set; }

        [DataMember(Order = 20)]
        public AttachmentTypeContract Type { get; set; }

        [DataMember(Order = 15)]
        public string Url { get; set; }

        /// <summary>
        /// Null when no modified date is sent.
        /// </summary>
        [DataMember(Order = 10)]
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// IsIndex defaults to false when its element is absent.
        /// </summary>
        [DataMember(Order = 5)]
        public bool IsIndex { get; set; }
    }
}
