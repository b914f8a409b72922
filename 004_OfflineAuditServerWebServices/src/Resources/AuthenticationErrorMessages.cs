/*
 * Message templates for refused audit uploads, meant to be filled in by string.Format with the
 * audit title.
 */
namespace OfflineAudit.Server.Resources
{
    /// <summary>
    /// Reasons an upload is refused; {0} is the audit title.
    /// </summary>
    public static class AuthenticationErrorMessages
    {
        /// <summary>
        /// Each constant has one {0} placeholder, so Format ignores extra arguments and throws
        /// FormatException when given none.
        /// </summary>
        public const string UploadFailedAuditModuleAccessRequired = "Audit '{0}' could not be uploaded: access to the Audits module is required.";
        public const string UploadFailedAuditEditRequired = "Audit '{0}' could not be uploaded: the right to edit audits is required.";
        public const string UploadFailedAuditReadRequired = "Audit '{0}' could not be uploaded: the right to read audits is required.";
        public const string UploadFailedAuditClosed = "Audit '{0}' could not be uploaded: the audit is closed.";
        public const string UploadFailedFindingsComplete = "Audit '{0}' could not be uploaded: its findings are complete.";
        public const string UploadFailedAuditNotCheckedOut = "Audit '{0}' could not be uploaded: it is not checked out to you with this checkout key.";
    }
}
