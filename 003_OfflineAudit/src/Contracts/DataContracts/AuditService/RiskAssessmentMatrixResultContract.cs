/*
 * A result band of a matrix: its name, description, sort position, default action and colour.
 */
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class RiskAssessmentMatrixResultContract
    {
        [DataMember(Order = 40)]
        public int ID { get; set; }

        [DataMember(Order = 35)]
        public string Name { get; set; }

        [DataMember(Order = 30)]
        public string Description { get; set; }

        [DataMember(Order = 25)]
        public int SortOrder { get; set; }

        [DataMember(Order = 20)]
        public int DefaultActionID { get; set; }

        [DataMember(Order = 15)]
        public string DefaultActionName { get; set; }

        /// <summary>
        /// Colour is plain text, and this contract does not check its format.
        /// </summary>
        [DataMember(Order = 10)]
        public string Colour { get; set; }

        /// <summary>
        /// IsDefaultBanding is false whenever its element is missing.
        /// </summary>
        [DataMember(Order = 5)]
        public bool IsDefaultBanding { get; set; }
    }
}
