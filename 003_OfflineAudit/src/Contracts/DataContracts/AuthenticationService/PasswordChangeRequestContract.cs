/*
 * Names the user and database and carries the old and new passwords; NewPassword (Order 5) leads
 * on the wire and Username (Order 20) ends it.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuthenticationService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class PasswordChangeRequestContract
    {
        [DataMember(Order = 20)]
        public string Username { get; set; }

        [DataMember(Order = 15)]
        public string DatabaseName { get; set; }

        [DataMember(Order = 10)]
        public string OldPassword { get; set; }

        [DataMember(Order = 5)]
        public string NewPassword { get; set; }
    }
}
