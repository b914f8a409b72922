/*
 * Holds attachment and item rows read back from the temporary database so FillAttachments can copy
 * them onto the audit business object.
 */
using System;
using System.Collections.Generic;

namespace OfflineAudit.Server.WebServices.Helpers
{
    public class CachedAttachment
    {
        public string AttachmentName;
        public Guid Key;
        public int ID;
        public int ChecklistQuestionID { get; set; }
        public List<CachedAttachmentItem> AttachmentItems = new List<CachedAttachmentItem>();
    }

    public class CachedAttachmentItem
    {
        public Guid Key;
        public string FileName;
        /// <summary>
        /// Expected byte count; FillAttachments rejects data of any other length.
        /// </summary>
        public long FileSize;
        public byte[] Data;

        
    }
}
