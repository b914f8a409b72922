/*
 * Two result codes for attachment calls, sent on the wire by member name through EnumMember.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AttachmentService
{
    [DataContract]
    public enum AttachmentResponseCodeContract
    {
        [EnumMember]
        Success,

        [EnumMember]
        Failure
    }
}
