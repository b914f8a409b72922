/*
 * Serves audit attachments in chunks, each call inside an authenticated session built from the
 * caller's token. Downloads clamp the requested chunk size, fetch one chunk through an
 * IAttachmentFetcher and report Success or Failure. Uploads hand each chunk to
 * AuditAttachmentProcessor; once it accepts one by returning true, the audit tied to the upload
 * ticket is processed, its attachments filled in, saved and marked completed, and cleanup starts
 * in the background. The string variants convert Base64 text and delegate to the byte-array
 * methods.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using OfflineAudit.Contracts.ServiceContracts;
using OfflineAudit.DataContracts.AttachmentService;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.Server.WebServices.Adapters;
using OfflineAudit.Server.WebServices.Exceptions;
using OfflineAudit.Server.WebServices.Helpers;
using OfflineAudit.Server.WebServices.Mapping;

namespace OfflineAudit.Server.WebServices.Services
{
    [ErrorHandlerBehavior]
    [ServiceBehavior]
    public class AttachmentService : IAttachmentService
    {
        /// <summary>
        /// 10485760 is 10 × 1024 × 1024 bytes.
        /// </summary>
        private const int MaxChunkSize = 10485760; //10MB
        private const int MinChunkSize = 1024; //1KB

        public AttachmentResponseContract GetAttachmentItem(string authenticationToken, AttachmentRequestContract attachmentRequestContract)
        {   
            var response = new AttachmentResponseContract();
            using (var session = new AuthenticatedServiceSession(authenticationToken))
            {
                try
                {
                    //QC10491
                    if (attachmentRequestContract.ChunkSize >= MaxChunkSize)
                        attachmentRequestContract.ChunkSize = MaxChunkSize;

                    if (attachmentRequestContract.ChunkSize <= MinChunkSize)
                        attachmentRequestContract.ChunkSize = MinChunkSize;

                    response.AttachmentFileID = attachmentRequestContract.AttachmentFileID;
                    response.AttachmentType = attachmentRequestContract.AttachmentType;
                    response.ChunkIndex = attachmentRequestContract.ChunkIndex;
                    response.ChunkSize = attachmentRequestContract.ChunkSize;
                    // The response holds an empty array rather than null if the fetch throws. This
                    // keeps the Base64 conversion in the string variant from receiving null.
                    response.ChunkData = new byte[0];

                    var attachmentFetcher = ProviderFactory.GetInstance<IAttachmentFetcher>();
                    var attachmentData = attachmentFetcher.GetAttachmentChunk(attachmentRequestContract.AttachmentType, attachmentRequestContract.AttachmentFileID, attachmentRequestContract.ChunkIndex, attachmentRequestContract.ChunkSize);

                    response.ChunkData = attachmentData.ChunkData;
                    response.AttachmentFileSize = attachmentData.FileSize;
                    // The response reports the chunk size the fetcher returns, not the clamped
                    // request size.
                    response.ChunkSize = attachmentData.ChunkSize;
                    response.ResponseCode = AttachmentResponseCodeContract.Success;
                }
                catch (Exception)
                {
                    response.ResponseCode = AttachmentResponseCodeContract.Failure;
                }
            }
            return response;
        }

        public AttachmentDataResponseContract GetAttachmentItemWithStringData(string authenticationToken, AttachmentRequestContract attachmentRequestContract)
        {
            // A Failure response is converted too, giving its empty chunk as Base64.
            var response = GetAttachmentItem(authenticationToken, attachmentRequestContract);

            var responseData = new AttachmentDataResponseContract
            {
                AttachmentFileID = response.AttachmentFileID,
                AttachmentType = response.AttachmentType,
                ChunkIndex = response.ChunkIndex,
                ChunkSize = response.ChunkSize,
                ChunkData = Convert.ToBase64String(response.ChunkData),
                AttachmentFileSize = response.AttachmentFileSize,
                ResponseCode = response.ResponseCode
            };

            return responseData;
        }

        public AttachmentUploadResponseContract PutAttachmentItemChunk(string authenticationToken, AttachmentUploadRequestContract uploadRequest)
        {
            using (var session = new AuthenticatedServiceSession(authenticationToken))
            {
                var response = new AttachmentUploadResponseContract();
                // When this returns false, nothing is processed and the response only carries
                // Successful = true.
                if (AuditAttachmentProcessor.UploadAttachmentChunk(uploadRequest.UploadTicket,
                    uploadRequest.AttachmentID, uploadRequest.AttachmentItemID, uploadRequest.ChunkSize, uploadRequest.ChunkIndex, uploadRequest.ChunkData))
                {
                    var audit = AuditAttachmentProcessor.GetAudit(uploadRequest.UploadTicket);
                    var auditProcessor = new AuditProcessor(session);

                    // The same list instance reaches FillAttachments, so whatever ProcessAudit
                    // puts into it is what attachments are filled against.
                    List<AuditChecklistQuestionMapping> questionsMapping = new List<AuditChecklistQuestionMapping>();
                    UploadAuditResultContract processResult = auditProcessor.ProcessAudit(audit, true, questionsMapping);
                    response.Successful = processResult.Successful;

                    // Processing that breaks rules leaves no audit to fill; its rules are returned.
                    if (!processResult.Successful)
                    {
                        response.BrokenRules = auditProcessor.BrokenRules;
                        return response;
                    }

                    AuditAttachmentProcessor.FillAttachments(uploadRequest.UploadTicket, auditProcessor.ResultantAudit, questionsMapping);
                    // Save runs before Completed is read, so IsValid and IsDirty reflect the state
                    // after saving.
                    auditProcessor.ResultantAudit.Save();
                    response.Completed = auditProcessor.ResultantAudit.IsValid && !auditProcessor.ResultantAudit.IsDirty;
                    response.NCsCreated = auditProcessor.CreatedIncidents;
                    response.BrokenRules = auditProcessor.BrokenRules;

                    // Marking completed comes after the save, so the cleanup task started next can
                    // pick this upload up.
                    AttachmentDBHelper.MarkAuditAsCompletedByAuditKey(uploadRequest.UploadTicket);

                    // The task is not awaited, so the response returns at once and any cleanup
                    // exception never reaches this caller.
                    Task.Factory.StartNew(PerformCleanup);
                }
                // This is reached either when the chunk was not accepted or when processing
                // succeeded, since failed processing returns early.
                response.Successful = true;
                return response;
            }
        }

        /// <summary>
        /// FromBase64String throws FormatException on malformed text before any session is opened.
        /// </summary>
        public AttachmentUploadResponseContract PutAttachmentItemChunkWithStringData(string authenticationToken, AttachmentUploadDataRequestContract uploadRequest)
        {
            var request = new AttachmentUploadRequestContract
            {
                AttachmentID = uploadRequest.AttachmentID,
                AttachmentItemID = uploadRequest.AttachmentItemID,
                ChunkData = Convert.FromBase64String(uploadRequest.ChunkData),
                ChunkIndex = uploadRequest.ChunkIndex,
                ChunkSize = uploadRequest.ChunkSize,
                UploadTicket = uploadRequest.UploadTicket
            };

            return PutAttachmentItemChunk(authenticationToken, request);
        }

        /// <summary>
        /// Static and parameterless so it can be passed directly to Task.Factory.StartNew, where it
        /// runs on the thread pool.
        /// </summary>
        private static void PerformCleanup()
        {
            AttachmentDBHelper.DeleteCompletedItems();
        }
    }
}
