/*
 * Serves attachment file data in fixed-size chunks, picking the table from the caller's attachment
 * type and the database from the current user's connection. The public GetAttachmentChunk resolves
 * the table, and the private overload reads one row with FileSize and FileData and then picks a
 * reader. Plain rows are sliced straight from the reader. Revision rows whose file type takes tags
 * are first tagged and written to a per-user temp file. That file serves the later chunks and is
 * deleted once the last chunk is read, so a caller is expected to request chunks in order up to
 * the end.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.BusinessObjects.Documents;
using OblaVo.Bacchus.Common.Security;
using OblaVo.Bacchus.ServiceClient;
using OfflineAudit.DataContracts.AttachmentService;

namespace OfflineAudit.Server.WebServices.Adapters
{
    public class AttachmentFetcher : IAttachmentFetcher
    {
        private const string WordDocStartExtension = ".doc";
        private const string RevisionAttachmentItemTable = "RevisionAttachmentItem";
        private const string AuditAttachmentItemTable = "AuditAttachmentItem";

        /// <summary>
        /// Reads chunk number offset straight from the record's second column, starting at byte
        /// offset*chunksize, so offset 2 with chunksize 4 starts at byte 8. The first column
        /// supplies the total FileSize.
        /// </summary>
        private static AttachmentData GetChunk(System.Data.IDataRecord reader, long offset, int chunksize)
        {
            var data = new byte[chunksize];
            var dataContractAttachmentData = new AttachmentData
            {
                FileSize = reader.GetInt64(0)
            };

            long bytesRead = reader.GetBytes(1,
                                         offset*
                                         chunksize
                                        , data, 0, chunksize);

            // A full read hands over the buffer as it is. A shorter read, as on the last chunk, is
            // copied into an array of exactly bytesRead bytes, so ChunkData.Length always equals
            // ChunkSize.
            if (bytesRead == chunksize)
            {
                dataContractAttachmentData.ChunkData = data;
                dataContractAttachmentData.ChunkSize = (int)bytesRead;
            }
            else
            {
                var partialChunk = new byte[bytesRead];
                Array.Copy(data, 0, partialChunk, 0, bytesRead);
                dataContractAttachmentData.ChunkData = partialChunk;
                dataContractAttachmentData.ChunkSize = (int)bytesRead;
            }
            return dataContractAttachmentData;
        }

        /// <summary>
        /// Loads the whole file on every call and takes the same slice the record overload would
        /// take. FileSize is the file's actual length, which can differ from the database size
        /// after tagging.
        /// </summary>
        private static AttachmentData GetChunk(string fileName, long offset, int chunksize)
        {
            var data = System.IO.File.ReadAllBytes(fileName);

            // For a 10-byte file with chunksize 4, offset 2 skips 8 bytes and takes the remaining
            // 2.
            var chunk = data.Skip((int)(offset * chunksize)).Take(chunksize).ToArray();
            return new AttachmentData
                {
                    FileSize = data.Length,
                    ChunkData = chunk,
                    ChunkSize = chunk.Length
                };
        }

        /// <summary>
        /// Every chunk of one tagged attachment is served from a single temp file, so all chunks
        /// come from the same tagged copy rather than re-tagging per request.
        /// </summary>
        private static AttachmentData GetTagChunk(System.Data.IDataRecord dbRead, int attachmentId, long offset, int chunksize, string extension, string readOnlyFileExtension)
        {
            var identity = (BacchusIdentity)Thread.CurrentPrincipal.Identity;
            // The name combines connection, user ID, attachment ID and extension, so different
            // users or databases never share a temp copy of the same attachment.
            var idPart = string.Format("DB_{0}_USERID_{1}_{2}{3}", identity.ConnectionName, identity.UserID, attachmentId, extension);
            var attachmentFileName = Path.Combine(Path.GetTempPath(), idPart);
            AttachmentData dataContractAttachmentData;
            // Only the first request, or the first after the file was deleted, reads FileData from
            // the record and applies tags. Later requests reuse the file on disk.
            if (!File.Exists(attachmentFileName))
            {
                var data = (byte[])dbRead["FileData"];
                var revisionId = int.Parse(dbRead["RevisionID"].ToString());
                var documentRevision = Document.GetDocument(revisionId);
                var docType = DocumentType.GetDocumentType(documentRevision.DocumentTypeID);
                // Tags are applied only when the revision's document type has
                // OfficePluginTagsEnabled. Otherwise the raw FileData is written unchanged.
                if (docType.OfficePluginTagsEnabled)
                {
                    try
                    {
                        var allowChangeTags = AuthorisationManager.Instance.IsAllowed(SecurableCommandID.DocumentCanChangeTags, documentRevision);
                        var allowChangeContractTags = AuthorisationManager.Instance.IsAllowed(SecurableCommandID.DocumentCanChangeContractTags, documentRevision);
                        var allowChangePublicTags = AuthorisationManager.Instance.IsAllowed(SecurableCommandID.DocumentCanChangePublicTags, documentRevision);
                        var allowChangeConfidentialTags = AuthorisationManager.Instance.IsAllowed(SecurableCommandID.DocumentCanChangeConfidentialTags, documentRevision);
                        var sessionData = DocumentWordTagHelper.SaveDocumentSessionData(documentRevision, false,
                        allowChangeTags, allowChangeContractTags, allowChangePublicTags, allowChangeConfidentialTags);
                        // A PDF read-only copy takes the PDF tag update. Otherwise the Word tag
                        // update runs only for extensions IsOfficePluginAttachmentFileType
                        // accepts.
                        if (!String.IsNullOrEmpty(readOnlyFileExtension) && readOnlyFileExtension.ToLowerInvariant() == ".pdf")
                        {
                            data = DocumentPDFTagHelper.UpdateTags(data, documentRevision, string.Empty);
                        }
                        else if (DocumentWordTagHelper.IsOfficePluginAttachmentFileType(extension))
                        {
                            data = DocumentWordTagHelper.UpdateTags(data, documentRevision, extension, false,
                                sessionData, allowChangeTags, allowChangeContractTags, allowChangePublicTags, allowChangeConfidentialTags);
                        }
                    }
                    catch (Exception)
                    {
                        //don't hit it for update status tags. 
                    }
                }
                // If tagging threw, the catch above leaves data as the untagged bytes, and those
                // are written and served.
                File.WriteAllBytes(attachmentFileName, data);
                dataContractAttachmentData = GetChunk(attachmentFileName, offset, chunksize);
            }
            else
            {
                dataContractAttachmentData = GetChunk(attachmentFileName, offset, chunksize);
            }
            // The last chunk is counted from the file served, whose tags may have changed its length.
            long maxoffset = ((dataContractAttachmentData.FileSize + chunksize - 1) / chunksize) - 1;
            // With FileSize 10 and chunksize 4, maxoffset is (10+3)/4-1 = 2, so the file is
            // deleted after serving offset 2.
            if (offset == maxoffset)
                System.IO.File.Delete(attachmentFileName);
            return dataContractAttachmentData;
        }

        /// <summary>
        /// Opens a connection for the current identity's ConnectionName and reads at most one row
        /// by ID. The table name is one of the class constants.
        /// </summary>
        private static AttachmentData GetAttachmentChunk(string attachmentTableName, int attachmentFileID, long offset, int chunksize)
        {
            var identity = (BacchusIdentity)Thread.CurrentPrincipal.Identity;
            var connection = ApplicationServerClientProxy.DefaultInstance().GetConnection(identity.ConnectionName);
            var conn = new SqlConnection(connection.ConnectionString);
            string command;

            if (attachmentTableName != RevisionAttachmentItemTable)
                command = string.Format("SELECT FileSize, FileData from {0} where ID = @ID", attachmentTableName);
            else
            {
                // For revision rows, the read-only size, data and extension replace the normal
                // ones whenever ReadOnlyFileData is present. The column order keeps FileSize at 0,
                // FileData at 1 and Extension at 2, matching the ordinals GetChunk and GetString
                // use.
                command = string.Format("{0}" +
                        " from {1} where ID = @ID",
                        "SELECT " +
                        "CASE WHEN ReadOnlyFileData IS NULL THEN FileSize ELSE ReadOnlyFileSize END AS FileSize," +
                        "CASE WHEN ReadOnlyFileData IS NULL THEN FileData ELSE ReadOnlyFileData END AS FileData, " +
                        "CASE WHEN ReadOnlyFileData IS NULL THEN Extension ELSE ReadOnlyFileExtension END AS Extension, " +
                        "ReadOnlyFileExtension,RevisionID ",
                        attachmentTableName
                        );
            }

            try
            {
                conn.Open();
                var cmd = new SqlCommand
                {
                    Connection = conn,
                    CommandText = command
                };

                cmd.Parameters.Add(new SqlParameter("@ID", attachmentFileID));

                // Execute the command.
                SqlDataReader dbRead = cmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

                // Audit attachments skip tagging and return null when no row matches.
                if (!attachmentTableName.Equals(RevisionAttachmentItemTable))
                {
                    return dbRead.Read() ? GetChunk(dbRead, offset, chunksize) : null;
                }
                if (!dbRead.Read()) return null;
                {
                    var extension = dbRead.GetString(2);
                    var readOnlyFileExtension = dbRead["ReadOnlyFileExtension"].ToString();
                    // Tagging is chosen when the effective extension is an office plugin type or
                    // the read-only copy is a PDF. Any other revision attachment is sliced
                    // directly.
                    return DocumentWordTagHelper.IsOfficePluginAttachmentFileType(extension) ||
                           !String.IsNullOrEmpty(readOnlyFileExtension) && readOnlyFileExtension.ToLowerInvariant() == ".pdf" 
                            ? GetTagChunk(dbRead, attachmentFileID, offset, chunksize, extension,readOnlyFileExtension) 
                            : GetChunk(dbRead, offset, chunksize);
                }
            }
            finally
            {
                // Runs on every return and exception, so the connection is closed before the
                // result reaches the caller.
                conn.Close();
            }
        }

        /// <summary>
        /// AuditAttachment and RevisionAttachment map to their tables. Any other value throws
        /// ArgumentException before any database access.
        /// </summary>
        public AttachmentData GetAttachmentChunk(AttachmentItemTypeContract type, int attachmentFileID, long offset, int chunksize)
        {
            switch (type)
            {
                case AttachmentItemTypeContract.AuditAttachment:
                    return GetAttachmentChunk(AuditAttachmentItemTable, attachmentFileID, offset, chunksize);
                case AttachmentItemTypeContract.RevisionAttachment:
                    return GetAttachmentChunk(RevisionAttachmentItemTable, attachmentFileID, offset, chunksize);
                default:
                    throw new ArgumentException("Invalid object type");
            }
        }
    }

    /// <summary>
    /// FileSize is the total length of the file being served, and ChunkSize is the length of
    /// ChunkData.
    /// </summary>
    public class AttachmentData
    {
        public int ChunkSize { get; set; }

        public int ID { get; set; }

        public long FileSize { get; set; }

        public byte[] ChunkData { get; set; }
    }
}
