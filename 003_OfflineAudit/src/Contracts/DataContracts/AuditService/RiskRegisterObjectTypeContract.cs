/*
 * Kinds of register object, sent as member names; ObjectType on the asset and hazard register
 * contracts uses this type.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract]
    public enum RiskRegisterObjectTypeContract
    {
        [EnumMember]
        HazardRegister,

        [EnumMember]
        Incident,

        [EnumMember]
        AssetRegister
    }
}
