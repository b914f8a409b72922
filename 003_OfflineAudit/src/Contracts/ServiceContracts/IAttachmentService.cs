/*
 * Declares the WCF operations for reading and writing attachments; each takes a session
 * authentication token and a request contract, with download and chunked upload offered both in a
 * default form and a form carrying the data as a string.
 */
using System.ServiceModel;
using OfflineAudit.DataContracts.AttachmentService;

namespace OfflineAudit.Contracts.ServiceContracts
{
    /// <summary>
    /// Registers FileStream as a known type so the serializer accepts FileStream values in these
    /// operations' messages.
    /// </summary>
    [ServiceKnownType(typeof(System.IO.FileStream))]
    [ServiceContract]
    public interface IAttachmentService
    {
        [OperationContract]
        AttachmentResponseContract GetAttachmentItem(string authenticationToken, AttachmentRequestContract attachmentRequestContract);

        [OperationContract]
        AttachmentDataResponseContract GetAttachmentItemWithStringData(string authenticationToken, AttachmentRequestContract attachmentRequestContract);

        [OperationContract]
        AttachmentUploadResponseContract PutAttachmentItemChunk(string authenticationToken, AttachmentUploadRequestContract uploadRequest);

        [OperationContract]
        AttachmentUploadResponseContract PutAttachmentItemChunkWithStringData(string authenticationToken, AttachmentUploadDataRequestContract uploadRequest);
    }
}
