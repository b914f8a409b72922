using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts
{
    /// <summary>
    /// A customised field label, keyed by its full field name (e.g. "Audit.xxx").
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class CustomFieldContract
    {
        [DataMember(Order = 10)]
        public string FieldName { get; set; }

        [DataMember(Order = 5)]
        public string CustomValue { get; set; }
    }
}
