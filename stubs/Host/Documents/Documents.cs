// Stand-in for the host's documents: revisions, their types and attachments, and the tag helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OblaVo.Bacchus.BusinessObjects.Common;
using OblaVo.Bacchus.HostStandIn;

namespace OblaVo.Bacchus.BusinessObjects.Documents
{
	/// <summary>A document revision (ID is the revision's ID).</summary>
	[Serializable]
	public class Document : BacchusBusinessBase
	{
		private DocumentAttachment mDocumentAttachment;

		public string Title { get; set; }

		public string Number { get; set; }

		public string RevisionReference { get; set; }

		public int DocumentTypeID { get; set; }

		public string DocumentTypeDescription
		{
			get { return DocumentType.GetDocumentType(DocumentTypeID).Description; }
		}

		public DocumentAttachment DocumentAttachment
		{
			get
			{
				return mDocumentAttachment ?? (mDocumentAttachment = HostStore.Load<DocumentAttachment>(null, "RevisionID = @p0", ID).FirstOrDefault()
					?? new DocumentAttachment { ID = -1, StorageType = FileStorageType.Database });
			}
		}

		public static Document GetDocument(int revisionID) => Fetch<Document>(revisionID);
	}

	public class DocumentAttachment
	{
		private List<DocumentAttachmentItem> mAttachmentItems;

		public int ID { get; set; }

		public int RevisionID { get; set; }

		public string Name { get; set; }

		public FileStorageType StorageType { get; set; }

		public IEnumerable<DocumentAttachmentItem> AttachmentItems
		{
			get { return mAttachmentItems ?? (mAttachmentItems = HostStore.Load<DocumentAttachmentItem>("RevisionAttachmentItem", "RevisionID = @p0", RevisionID)); }
		}
	}

	[Serializable]
	public class DocumentAttachmentItem : AttachmentItem
	{
		public string Extension { get; set; }
	}

	public class DocumentType
	{
		public int ID { get; set; }

		public string Description { get; set; }

		public bool OfficePluginTagsEnabled { get; set; }

		public static DocumentType GetDocumentType(int id) => HostStore.LoadOne<DocumentType>(id) ?? new DocumentType { ID = -1 };
	}

	/// <summary>What the user may change in the tags of a document while it is served.</summary>
	public class DocumentSessionData
	{
		public int RevisionID { get; set; }

		public bool[] Allowed { get; set; }
	}

	/// <summary>Word tags: the stand-in fills the "{{Number}}", "{{Title}}" and "{{Revision}}" placeholders found in the file.</summary>
	public static class DocumentWordTagHelper
	{
		private static readonly string[] mOfficeExtensions = { ".doc", ".docx", ".docm", ".dot", ".dotx", ".xls", ".xlsx", ".ppt", ".pptx" };

		public static DocumentSessionData SaveDocumentSessionData(Document document, bool readOnly, bool changeTags, bool changeContractTags, bool changePublicTags, bool changeConfidentialTags)
		{
			return new DocumentSessionData { RevisionID = document.ID, Allowed = new[] { !readOnly, changeTags, changeContractTags, changePublicTags, changeConfidentialTags } };
		}

		public static bool IsOfficePluginAttachmentFileType(string extension)
		{
			return mOfficeExtensions.Contains((extension ?? string.Empty).ToLowerInvariant());
		}

		public static byte[] UpdateTags(byte[] data, Document document, string extension, bool readOnly, DocumentSessionData sessionData,
			bool changeTags, bool changeContractTags, bool changePublicTags, bool changeConfidentialTags)
		{
			return DocumentPDFTagHelper.UpdateTags(data, document, extension);
		}
	}

	public static class DocumentPDFTagHelper
	{
		public static byte[] UpdateTags(byte[] data, Document document, string extension)
		{
			var latin1 = Encoding.GetEncoding(28591);
			var text = latin1.GetString(data);
			var tagged = text.Replace("{{Number}}", document.Number).Replace("{{Title}}", document.Title).Replace("{{Revision}}", document.RevisionReference);
			return tagged == text ? data : latin1.GetBytes(tagged);
		}
	}
}
