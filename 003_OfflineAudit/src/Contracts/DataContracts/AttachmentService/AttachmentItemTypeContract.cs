using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AttachmentService
{
    /// <summary>
    /// Which store a chunk request reads from: audit or document revision attachments.
    /// </summary>
    [DataContract]
    public enum AttachmentItemTypeContract
    {
        [EnumMember]
        AuditAttachment,

        [EnumMember]
        RevisionAttachment
    }
}
