using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    /// <summary>
    /// Represents the physical type of the attachment
    /// (is if is a local file or a WebLink)
    /// </summary>
    [DataContract]
    public enum AttachmentTypeContract
    {
        /// <summary>
        /// Indicates the attachment is a file to be uploaded to the server.
        /// </summary>
        [EnumMember]
        File,

        /// <summary>
        /// Indicates the attachment is a URL
        /// </summary>
        [EnumMember]
        Url,

        /// <summary>
        /// Indicates the attachment is a path the server stores as a reference.
        /// </summary>
        [EnumMember]
        DataBase,
    }
}
