using System.Runtime.Serialization;

using OfflineAudit.DataContracts.BusinessObjects;

namespace OfflineAudit.DataContracts.AuditService
{
    /// <summary>
    /// Audit is null when the audit cannot be found or exported.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditResponseContract
    {
        [DataMember(Order = 5)]
        public AuditContract Audit { get; set; }
    }
}
