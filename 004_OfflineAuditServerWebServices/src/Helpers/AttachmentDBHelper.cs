/*
 * Keeps staged uploads in four SQLite tables linked by GUID keys: a ticket owns attachments, each
 * attachment owns items, and each item owns chunks. Callers insert down that chain, passing each
 * returned key into the next insert. They then store chunks, test completeness, read the XML and
 * bytes back, and finally mark the ticket so it can be purged. Every call goes through Run, which
 * opens a new connection under one process-wide lock.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Mono.Data.Sqlite;

namespace OfflineAudit.Server.WebServices.Helpers
{
    /// <summary>
    /// The staging database of audits uploaded with attachments: the audit XML under its upload
    /// ticket, its attachments, their items and the items' chunks. It is its own SQLite file
    /// (appSetting StagingDatabase), so it needs no signed-in user. An item is complete when its
    /// chunks add up to its declared size (a zero size is complete at once).
    /// </summary>
    public static class AttachmentDBHelper
    {
        /// <summary>
        /// Counts a ticket's items whose declared FileSize is more than the bytes stored in their
        /// chunks; IFNULL treats an item with no chunks as 0 bytes. E.g. an item of 250 bytes with
        /// two 100-byte chunks is counted, and a third chunk of 50 clears it. An item holding more
        /// bytes than declared also counts as complete. The text ends inside its WHERE clause so
        /// callers can append conditions.
        /// </summary>
        private const string IncompleteItems =
            "SELECT COUNT(*) FROM StagedAttachmentItem i JOIN StagedAttachment a ON a.AttachmentKey = i.AttachmentKey " +
            "WHERE a.UploadTicket = @p0 AND i.FileSize > (SELECT IFNULL(SUM(LENGTH(c.Data)), 0) FROM StagedChunk c WHERE c.AttachmentItemKey = i.AttachmentItemKey)";

        /// <summary>
        /// One lock for all database work, so statements from concurrent service requests run one
        /// at a time within this process.
        /// </summary>
        private static readonly object Sync = new object();

        /// <summary>
        /// Keys are GUIDs stored as TEXT. StagedChunk's composite key of item and index is what
        /// lets INSERT OR REPLACE overwrite a resent chunk.
        /// </summary>
        private static readonly string[] Tables =
        {
            "StagedAudit (UploadTicket TEXT PRIMARY KEY, AuditID INTEGER NOT NULL, AuditXml TEXT NOT NULL, IsCompleted INTEGER NOT NULL DEFAULT 0)",
            "StagedAttachment (AttachmentKey TEXT PRIMARY KEY, UploadTicket TEXT NOT NULL, AttachmentID INTEGER NOT NULL, Name TEXT, ChecklistQuestionID INTEGER NOT NULL)",
            "StagedAttachmentItem (AttachmentItemKey TEXT PRIMARY KEY, AttachmentKey TEXT NOT NULL, AttachmentItemID INTEGER NOT NULL, FileName TEXT, FileSize INTEGER NOT NULL)",
            "StagedChunk (AttachmentItemKey TEXT NOT NULL, ChunkIndex INTEGER NOT NULL, ChunkSize INTEGER NOT NULL, Data BLOB NOT NULL, PRIMARY KEY (AttachmentItemKey, ChunkIndex))"
        };

        public static Guid InsertNewAudit(int auditId, string auditXml)
        {
            // A fresh GUID becomes the ticket, the key under which attachments are filed and the
            // audit is later read, marked and purged. IsCompleted starts at 0, so
            // DeleteCompletedItems keeps the row until MarkAuditAsCompletedByAuditKey runs.
            var ticket = Guid.NewGuid();
            Execute("INSERT INTO StagedAudit (UploadTicket, AuditID, AuditXml, IsCompleted) VALUES (@p0, @p1, @p2, 0)", ticket, auditId, auditXml);
            return ticket;
        }

        public static Guid InsertNewAuditAttachment(Guid uploadTicket, string name, int attachmentId, int checklistQuestionId)
        {
            var key = Guid.NewGuid();
            Execute("INSERT INTO StagedAttachment (AttachmentKey, UploadTicket, AttachmentID, Name, ChecklistQuestionID) VALUES (@p0, @p1, @p2, @p3, @p4)",
                key, uploadTicket, attachmentId, name, checklistQuestionId);
            return key;
        }

        /// <summary>
        /// fileSize is stored as the declared length that IncompleteItems compares the summed chunk
        /// bytes against, so it must be the file's full byte count.
        /// </summary>
        public static Guid InsertNewAuditAttachmentItem(Guid attachmentKey, int itemId, string displayFileName, long fileSize)
        {
            var key = Guid.NewGuid();
            Execute("INSERT INTO StagedAttachmentItem (AttachmentItemKey, AttachmentKey, AttachmentItemID, FileName, FileSize) VALUES (@p0, @p1, @p2, @p3, @p4)",
                key, attachmentKey, itemId, displayFileName, fileSize);
            return key;
        }

        /// <summary>
        /// Throws when the ticket has no such attachment item.
        /// </summary>
        public static Guid GetAttachmentItemKey(Guid auditKey, int attachmentId, int attachmentItemId)
        {
            // Finds the item through its attachment and ticket, so the same AttachmentItemID under
            // another attachment or ticket does not match.
            var key = Run(c => c.ExecuteScalar(),
                "SELECT i.AttachmentItemKey FROM StagedAttachmentItem i JOIN StagedAttachment a ON a.AttachmentKey = i.AttachmentKey " +
                "WHERE a.UploadTicket = @p0 AND a.AttachmentID = @p1 AND i.AttachmentItemID = @p2", auditKey, attachmentId, attachmentItemId);
            if (key == null)
                throw new ApplicationException(string.Format("Attachment {0} item {1} is not staged under this upload ticket", attachmentId, attachmentItemId));
            // Keys are bound as GUID text (see Run), so the scalar comes back as a string to
            // parse.
            return new Guid((string)key);
        }

        /// <summary>
        /// A chunk sent again with the same index replaces the earlier one.
        /// </summary>
        public static bool InsertNewAuditAttachmentItemData(Guid attachmentItemKey, long chunkIndex, long chunkSize, byte[] chunk)
        {
            // A null chunk is stored as an empty blob because Data is NOT NULL, and it adds
            // nothing toward the item's size. chunkSize is stored as sent; completeness uses the
            // blob's LENGTH instead.
            Execute("INSERT OR REPLACE INTO StagedChunk (AttachmentItemKey, ChunkIndex, ChunkSize, Data) VALUES (@p0, @p1, @p2, @p3)",
                attachmentItemKey, chunkIndex, chunkSize, chunk ?? new byte[0]);
            return true;
        }

        public static bool IsAttachmentCompleted(Guid auditKey, int attachmentId)
        {
            // Appends the attachment filter as @p1, so only that attachment's items are counted.
            // Zero incomplete items means complete, which also holds for an attachment with no
            // items.
            return Convert.ToInt64(Run(c => c.ExecuteScalar(), IncompleteItems + " AND a.AttachmentID = @p1", auditKey, attachmentId)) == 0;
        }

        public static bool AreAllAttachmentsCompleted(Guid auditKey)
        {
            // The same count over the whole ticket; a ticket with no attachments, or an unknown
            // ticket, also yields true.
            return Convert.ToInt64(Run(c => c.ExecuteScalar(), IncompleteItems, auditKey)) == 0;
        }

        /// <summary>
        /// Null when no audit is staged under the ticket.
        /// </summary>
        public static string GetAuditXml(Guid uploadTicket)
        {
            return Run(c => c.ExecuteScalar(), "SELECT AuditXml FROM StagedAudit WHERE UploadTicket = @p0", uploadTicket) as string;
        }

        /// <summary>
        /// Rows come back by rowid, that is in the order the attachments were staged.
        /// </summary>
        public static List<CachedAttachment> GetAttachmentsForAudit(Guid uploadTicket)
        {
            return Run(c =>
            {
                var attachments = new List<CachedAttachment>();
                using (var reader = c.ExecuteReader())
                    while (reader.Read())
                        attachments.Add(new CachedAttachment { Key = new Guid(reader.GetString(0)), ID = reader.GetInt32(1), AttachmentName = reader.IsDBNull(2) ? null : reader.GetString(2), ChecklistQuestionID = reader.GetInt32(3) });
                return attachments;
            }, "SELECT AttachmentKey, AttachmentID, Name, ChecklistQuestionID FROM StagedAttachment WHERE UploadTicket = @p0 ORDER BY rowid", uploadTicket);
        }

        /// <summary>
        /// Items come back in staging order; FileSize is the declared size, not the number of bytes
        /// received.
        /// </summary>
        public static List<CachedAttachmentItem> GetAttachmentItems(Guid attachmentKey)
        {
            return Run(c =>
            {
                var items = new List<CachedAttachmentItem>();
                using (var reader = c.ExecuteReader())
                    while (reader.Read())
                        items.Add(new CachedAttachmentItem { Key = new Guid(reader.GetString(0)), FileName = reader.IsDBNull(1) ? null : reader.GetString(1), FileSize = reader.GetInt64(2) });
                return items;
            }, "SELECT AttachmentItemKey, FileName, FileSize FROM StagedAttachmentItem WHERE AttachmentKey = @p0 ORDER BY rowid", attachmentKey);
        }

        /// <summary>
        /// The item's chunks joined in index order; the caller checks the length against fileSize.
        /// </summary>
        public static byte[] GetDataForAttachmentItem(Guid attachmentItemKey, long fileSize)
        {
            // Chunks are joined by ChunkIndex, not by arrival, so they may be sent in any order. A
            // missing index just shortens the result: e.g. 100-byte chunks 0 and 2 give 200 bytes.
            return Run(c =>
            {
                using (var data = new MemoryStream())
                {
                    using (var reader = c.ExecuteReader())
                        while (reader.Read())
                        {
                            var chunk = (byte[])reader[0];
                            data.Write(chunk, 0, chunk.Length);
                        }
                    // ToArray copies the bytes out, so the result outlives the disposed stream and
                    // connection.
                    return data.ToArray();
                }
            }, "SELECT Data FROM StagedChunk WHERE AttachmentItemKey = @p0 ORDER BY ChunkIndex", attachmentItemKey);
        }

        /// <summary>
        /// Only sets the flag; the rows stay until DeleteCompletedItems runs.
        /// </summary>
        public static void MarkAuditAsCompletedByAuditKey(Guid uploadTicket)
        {
            Execute("UPDATE StagedAudit SET IsCompleted = 1 WHERE UploadTicket = @p0", uploadTicket);
        }

        /// <summary>
        /// Deletes every staging row of the tickets marked completed.
        /// </summary>
        public static void DeleteCompletedItems()
        {
            // Deletes run child first (chunks, items, attachments, then the audit) because each
            // inner SELECT finds the children through their parent rows. Removing a parent first
            // would leave its children unreachable by these queries.
            const string attachments = "SELECT AttachmentKey FROM StagedAttachment WHERE UploadTicket IN (SELECT UploadTicket FROM StagedAudit WHERE IsCompleted = 1)";
            const string items = "SELECT AttachmentItemKey FROM StagedAttachmentItem WHERE AttachmentKey IN (" + attachments + ")";
            Execute("DELETE FROM StagedChunk WHERE AttachmentItemKey IN (" + items + ")");
            Execute("DELETE FROM StagedAttachmentItem WHERE AttachmentKey IN (" + attachments + ")");
            Execute("DELETE FROM StagedAttachment WHERE UploadTicket IN (SELECT UploadTicket FROM StagedAudit WHERE IsCompleted = 1)");
            Execute("DELETE FROM StagedAudit WHERE IsCompleted = 1");
        }

        /// <summary>
        /// Runs a statement for its effect and discards the affected-row count.
        /// </summary>
        private static void Execute(string sql, params object[] args)
        {
            Run(c => c.ExecuteNonQuery(), sql, args);
        }

        /// <summary>
        /// Each call opens, prepares and closes its own connection inside the lock. The delegate
        /// produces the result before the connection closes, which is why readers are drained
        /// inside the lambdas.
        /// </summary>
        private static T Run<T>(Func<SqliteCommand, T> action, string sql, params object[] args)
        {
            lock (Sync)
            {
                // The file sits beside the program unless the StagingDatabase setting names
                // another; a rooted setting replaces the base directory, as Path.Combine does.
                var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["StagingDatabase"] ?? "offline-audit-staging.db");
                using (var connection = new SqliteConnection("Data Source=" + file))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // The tables are created whenever they are missing (a new or deleted file).
                        foreach (var table in Tables)
                        {
                            command.CommandText = "CREATE TABLE IF NOT EXISTS " + table;
                            command.ExecuteNonQuery();
                        }
                        command.CommandText = sql;
                        // Arguments bind in order as @p0, @p1 and so on. Guids are bound as their
                        // string form so they compare equal to the TEXT keys stored earlier.
                        for (var i = 0; i < args.Length; i++)
                            command.Parameters.AddWithValue("@p" + i, args[i] is Guid ? args[i].ToString() : args[i]);
                        return action(command);
                    }
                }
            }
        }
    }
}
