using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuthenticationService
{
    /// <summary>
    /// A module the user has access to.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class ModuleLevelContract
    {
        [DataMember(Order = 5)]
        public string Name { get; set; }
    }
}
