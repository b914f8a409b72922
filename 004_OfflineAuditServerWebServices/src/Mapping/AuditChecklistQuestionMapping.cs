namespace OfflineAudit.Server.WebServices.Mapping
{
    /// <summary>
    /// Holds how one checklist question's original id relates to the new question created for it,
    /// so uploaded attachments can be moved onto the new question.
    /// </summary>
    public class AuditChecklistQuestionMapping
    {
        private string newChecklistTitle;
        private int newChecklistQuestionLevel;
        private int newChecklistQuestionSort;
        /// <summary>
        /// Id of the question after processing, paired with OriginalChecklistQuestionId.
        /// </summary>
        private int newChecklistQuestionId;
        private int originalChecklistQuestionId;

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

        public int OriginalChecklistQuestionId
        {
            get { return originalChecklistQuestionId; }
            set { originalChecklistQuestionId = value; }
        }
    }
}
