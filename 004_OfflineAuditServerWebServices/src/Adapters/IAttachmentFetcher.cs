
/*
 * Declares a way to fetch an attachment file in pieces, each chosen by item type, file ID, offset
 * and chunk size.
 */
namespace OfflineAudit.Server.WebServices.Adapters
{

    public interface IAttachmentFetcher
    {
        AttachmentData GetAttachmentChunk(DataContracts.AttachmentService.AttachmentItemTypeContract type, int attachmentFileID, long offset, int chunksize);
    }
}
