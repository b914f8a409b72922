using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuthenticationService
{
    /// <summary>
    /// The databases the server can connect to, and the licence state and holder.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class ConnectivityInfoContract
    {
        [DataMember(Order = 25)]
        public List<string> Databases { get; set; }

        [DataMember(Order = 20)]
        public bool LicenceExpired { get; set; }

        [DataMember(Order = 15)]
        public bool OfflineAuditFeatureEnabled { get; set; }

        [DataMember(Order = 10)]
        public string LicenceeName { get; set; }

        [DataMember(Order = 5)]
        public string GNumber { get; set; }
    }
}
