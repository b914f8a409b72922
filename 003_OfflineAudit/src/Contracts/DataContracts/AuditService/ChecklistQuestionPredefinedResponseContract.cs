using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    /// <summary>
    /// Represents a predefined audit checklist question response.
    /// </summary>
    [DataContract]
    public enum ChecklistQuestionPredefinedResponseContract
    {
        /// <summary>
        /// Indicates no predefined response should be selected.
        /// </summary>
        [EnumMember]
        None = 0,

        /// <summary>
        /// Indicates the predefined response should be the "Yes" response.
        /// </summary>
        [EnumMember]
        Yes = 1,

        /// <summary>
        /// Indicates the predefined response should be the "No" response.
        /// </summary>
        [EnumMember]
        No,

        /// <summary>
        /// Indicates the predefined response should be the "Partial" response.
        /// </summary>
        [EnumMember]
        Partial
    }
}
