using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuthenticationService
{
    /// <summary>
    /// ResponseCode is null unless the login was refused for one of its reasons; a licence refusal
    /// is told by LicenceExpired and OfflineAuditFeatureEnabled.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class LoginResponseContract
    {
        [DataMember(Order = 30)]
        public bool Successful { get; set; }

        [DataMember(Order = 25)]
        public string AuthenticationToken { get; set; }

        [DataMember(Order = 20)]
        public LoginResponseCodeContract? ResponseCode { get; set; }

        [DataMember(Order = 15)]
        public bool LicenceExpired { get; set; }

        [DataMember(Order = 10)]
        public bool OfflineAuditFeatureEnabled { get; set; }

        [DataMember(Order = 5)]
        public IEnumerable<ModuleLevelContract> Modules { get; set; }
    }
}
