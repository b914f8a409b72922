/*
 * Stages an uploaded audit and its attachments in a temporary database, then later rebuilds them
 * onto an Audit business object. AddNewAudit serializes the AuditContract to XML and inserts rows
 * for the audit, each attachment and each attachment item, returning the Guid that all later calls
 * use. File bytes then arrive chunk by chunk through UploadAttachmentChunk, which reports true
 * only once the whole audit counts as completed. FillAttachments reads the stored XML and chunk
 * data back by that Guid and copies them onto the business object. All storage goes through
 * AttachmentDBHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Common;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.Server.WebServices.Mapping;

namespace OfflineAudit.Server.WebServices.Helpers
{
	public class AuditAttachmentProcessor
	{
		private static AuditAttachmentProcessor mProcessor;
		public static void Init()
		{
			mProcessor = new AuditAttachmentProcessor();
		}

		/// <returns>true indicates all attachments from the audit are completed</returns>
		public static bool UploadAttachmentChunk(Guid auditKey, int attachmentId, int attachmentItemId, long chunkSize, long chunkIndex, byte[] chunk)
		{
			// The audit-wide check runs only when this chunk was stored and finished its own
			// attachment; any other chunk returns false without querying the whole audit.
			if (UploadChunk(auditKey, attachmentId, attachmentItemId, chunkSize, chunkIndex, chunk))
			{
				return AllAttachmentsCompleted(auditKey);
			}
			return false;
		}

		private static bool AllAttachmentsCompleted(Guid auditKey)
		{
			return AttachmentDBHelper.AreAllAttachmentsCompleted(auditKey);
		}

		private static Guid AddAuditToQueue(AuditContract audit,  IEnumerable<AuditAttachmentContract> attachments)
		{
			return InsertAuditRows(audit, attachments);
		}

		private static bool UploadChunk(Guid auditKey, int attachmentId, int attachmentItemId, long chunkSize, long chunkIndex, byte[] chunk)
		{
			// The caller's attachment and item IDs are resolved to the row key created by
			// InsertAuditRows, so AddNewAudit must have run for this auditKey first.
			Guid attachmentItemKey = GetAttachmentItemKeyByAuditKeyAttachmentIdAndAttachmentItemId(auditKey, attachmentId, attachmentItemId);
			if (InsertNewChunk(attachmentItemKey, chunkIndex, chunkSize, chunk))
			{
				return IsAttachmentCompleted(auditKey, attachmentId);
			}
			return false; 
		}
		
		/// <summary>
		/// Determine whether all items for an attachment are completed
		/// </summary>
		private static bool IsAttachmentCompleted(Guid auditKey, int attachmentID)
		{
			return AttachmentDBHelper.IsAttachmentCompleted(auditKey, attachmentID);
		}

		private static Guid GetAttachmentItemKeyByAuditKeyAttachmentIdAndAttachmentItemId(Guid auditKey, int attachmentId, int attachmentItemId)
		{
			return AttachmentDBHelper.GetAttachmentItemKey(auditKey, attachmentId, attachmentItemId);
		}

		private static bool InsertNewChunk(Guid attachmentItemKey, long chunkIndex, long chunkSize, byte[] chunk)
		{
			return AttachmentDBHelper.InsertNewAuditAttachmentItemData(attachmentItemKey, chunkIndex, chunkSize, chunk);
		}

		#region new methods

		public static Guid? AddNewAudit(AuditContract auditToCommit, IEnumerable<AuditAttachmentContract> attachments)
		{
			return AddAuditToQueue(auditToCommit, attachments);
		}

		/// <summary>
		/// Rows are written parent first: the audit row yields the Guid that keys each attachment
		/// row, and each attachment key keys its item rows. Each item row records its declared
		/// FileSize, which FillAttachments later compares with the stored bytes.
		/// </summary>
		private static Guid InsertAuditRows(AuditContract auditContract, IEnumerable<AuditAttachmentContract> attachments)
		{
			Guid uploadTicket = AttachmentDBHelper.InsertNewAudit(auditContract.ID, GetAuditAsXml(auditContract));
			Guid newAttachmentKey;
			foreach (AuditAttachmentContract attachment in attachments)
			{
				newAttachmentKey = AttachmentDBHelper.InsertNewAuditAttachment(uploadTicket, attachment.Name, attachment.ID, attachment.ChecklistQuestionID);
				foreach (AuditAttachmentItemContract item in attachment.Items)
				{
					AttachmentDBHelper.InsertNewAuditAttachmentItem(newAttachmentKey, item.ID, item.DisplayFileName, item.FileSize);
				}
			}

			return uploadTicket;
		}

		/// <summary>
		/// Uses DataContractSerializer, so the XML round-trips through GetAuditFromXml into an
		/// equal AuditContract.
		/// </summary>
		private static string GetAuditAsXml(AuditContract auditContract)
		{
			var serializer = new DataContractSerializer(typeof(AuditContract));
			var output = new StringBuilder();
			XmlWriter writer = XmlWriter.Create(output);
			serializer.WriteObject(writer, auditContract);
			// Flushing and closing before reading the StringBuilder ensures the serialized text
			// has been fully written into it.
			writer.Flush();
			writer.Close();
			return output.ToString();
		}

		private static AuditContract GetAuditFromXml(string xml)
		{
			var serializer = new DataContractSerializer(typeof(AuditContract));
			// Read as text: the XML was written to a StringBuilder and so declares utf-16.
			XmlReader reader = XmlReader.Create(new StringReader(xml));

			return (AuditContract)serializer.ReadObject(reader);

		}
		#endregion
		
		#region grab attachments and save to audit

		public static AuditContract GetAudit(Guid uploadTicket)
		{
			string auditXml = AttachmentDBHelper.GetAuditXml(uploadTicket);
			// A missing stored audit aborts the whole rebuild instead of returning null to
			// callers.
			if (auditXml == null) throw new System.ApplicationException("Could not fetch audit from temp db");
			return GetAuditFromXml(auditXml);

		}

		public static void FillAttachments(Guid uploadTicket, Audit auditBusinessObject, List<AuditChecklistQuestionMapping> checklistQuestionMapping)
		{
			// Attachment rows come from the database, while the deserialized contract is needed
			// below for database-type items, which have no stored chunks.
			List<CachedAttachment> attachments = AttachmentDBHelper.GetAttachmentsForAudit(uploadTicket);
			AuditContract auditContract = GetAudit(uploadTicket);
		    foreach (CachedAttachment auditAttachment in attachments)
		    {
                auditAttachment.AttachmentItems = AttachmentDBHelper.GetAttachmentItems(auditAttachment.Key);
                AuditAttachment bAttachment;
                // A negative ID, or one the business object does not know, means a new attachment;
                // for example ID -3 always adds one, while an existing ID 7 updates that
                // attachment in place.
                if (auditAttachment.ID < 0 || auditBusinessObject.AuditAttachmentsCollection.ItemByID(auditAttachment.ID) == null)

                    bAttachment = (AuditAttachment)auditBusinessObject.AuditAttachmentsCollection.AddNewAttachment();
                else
                {
                    bAttachment = (AuditAttachment)auditBusinessObject.AuditAttachmentsCollection.ItemByID(auditAttachment.ID);
                }
                bAttachment.Name = auditAttachment.AttachmentName;
                bAttachment.StorageType = FileStorageType.Database;
                // Only positive question IDs are copied. With a mapping from original 12 to new
                // 40, an attachment on question 12 ends up on 40; without a match it stays on 12.
                if (auditAttachment.ChecklistQuestionID > 0)
                {
                    bAttachment.ChecklistQuestionID = auditAttachment.ChecklistQuestionID;
                    if (checklistQuestionMapping != null && checklistQuestionMapping.Any(q => q.OriginalChecklistQuestionId == auditAttachment.ChecklistQuestionID))
                    {
                        var matches = checklistQuestionMapping.Where(q => q.OriginalChecklistQuestionId == auditAttachment.ChecklistQuestionID);
                        if (matches.Any())
                        {
                            bAttachment.ChecklistQuestionID = matches.First().NewChecklistQuestionId;
                        }
                    }
                }
                foreach (CachedAttachmentItem attachmentItem in auditAttachment.AttachmentItems)
		        {
		            AttachmentItem bAttachmentItem = bAttachment.AttachmentItems.AddNewAttachmentItem();
		            byte[] fileData = AttachmentDBHelper.GetDataForAttachmentItem(attachmentItem.Key, attachmentItem.FileSize);
		            // A length mismatch throws, which aborts the rebuild of every remaining
		            // attachment as well.
		            if (fileData.Length != attachmentItem.FileSize) throw new ApplicationException("Size of data does not match attachment file size");
		            bAttachmentItem.FileData = fileData;
		            bAttachmentItem.DisplayFileName = attachmentItem.FileName;
		            bAttachmentItem.FileSize = attachmentItem.FileSize;
		            bAttachmentItem.IsEmbedded = true;
		        }
		        //get database attachment items from contract
		        AuditAttachmentContract attachmentContract = auditContract.Attachments.SingleOrDefault(p => p.ID==auditAttachment.ID && p.Items.Count(q=>q.Type == AttachmentTypeContract.DataBase) > 0);
		        if (attachmentContract != null)
		        {
		            foreach (AuditAttachmentItemContract itemContract in attachmentContract.Items)
		            {
		                // Only database-type items with a negative ID are added, with the
		                // contract's Url as the path; other contract items are skipped here.
		                if (itemContract.Type == AttachmentTypeContract.DataBase && itemContract.ID < 0)
		                {
		                    //this is a database attachment item
		                    var bDatabaseItem = (AuditAttachmentItem)bAttachment.AttachmentItems.AddNewAttachmentItem();
		                    bDatabaseItem.AbsolutePath = itemContract.Url;
		                    bDatabaseItem.IsIndex = itemContract.IsIndex;
		                }
		            }
		        }
		    }

		}

		#endregion


	}
}
