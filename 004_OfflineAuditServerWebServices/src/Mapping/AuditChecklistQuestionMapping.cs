/*
 * Plain data holder that ties an original checklist question id to a new question's title, level,
 * sort order, id and positions. Each property just reads or writes its private field, with no
 * checks. In the attachment upload path, an empty list of these goes to ProcessAudit and then the
 * same list goes to FillAttachments.
 */
namespace OfflineAudit.Server.WebServices.Mapping
{
    public class AuditChecklistQuestionMapping
    {
        /// <summary>
        /// Fields start at null or 0 until set, so an unset id or index reads as 0.
        /// </summary>
        private string newChecklistTitle;
        private int newChecklistQuestionLevel;
        private int newChecklistQuestionSort;
        private int newChecklistQuestionId;
        private int originalChecklistQuestionId;
        private int newChecklistIdIndex;
        private int newChecklistQuestionIdIndex;

        public string NewChecklistTitle
        {
            get { return newChecklistTitle; }
            set { newChecklistTitle = value; }
        }

        public int NewChecklistQuestionLevel
        {
            get { return newChecklistQuestionLevel; }
            set { newChecklistQuestionLevel = value; }
        }

        public int NewChecklistQuestionSort
        {
            get { return newChecklistQuestionSort; }
            set { newChecklistQuestionSort = value; }
        }

        public int NewChecklistQuestionId
        {
            get { return newChecklistQuestionId; }
            set { newChecklistQuestionId = value; }
        }

        /// <summary>
        /// The only member named for the original question; the rest describe the new one.
        /// </summary>
        public int OriginalChecklistQuestionId
        {
            get { return originalChecklistQuestionId; }
            set { originalChecklistQuestionId = value; }
        }

        /// <summary>
        /// Position of the new checklist in the audit's checklists, and of the new question in
        /// that checklist; they find the question again after Save.
        /// </summary>
        public int NewChecklistIdIndex
        {
            get { return newChecklistIdIndex; }
            set { newChecklistIdIndex = value; }
        }

        public int NewChecklistQuestionIdIndex
        {
            get { return newChecklistQuestionIdIndex; }
            set { newChecklistQuestionIdIndex = value; }
        }
    }
}
