/*
 * Matrix lifecycle states, serialized by member name. Unlike the classes, this DataContract sets
 * no namespace.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract]
    public enum RiskAssessmentMatrixStatusContract
    {
        [EnumMember]
        New,

        [EnumMember]
        Draft,

        [EnumMember]
        Active,

        [EnumMember]
        Locked
    }
}
