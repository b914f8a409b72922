/*
 * Result of a password change: a success flag and a text Message.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuthenticationService
{
    /// <summary>
    /// Message says why a change failed.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class PasswordChangeResponseContract
    {
        [DataMember(Order = 10)]
        public bool Successful { get; set; }

        /// <summary>
        /// Message is written before Successful, since Order 5 sorts ahead of 10.
        /// </summary>
        [DataMember(Order = 5)]
        public string Message { get; set; }
    }
}
