using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    /// <summary>
    /// A published occurrence incident wizard (module) with its enabled risk matrices.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class NonConformanceFindingWizardContract
    {
        [DataMember(Order = 15)]
        public int ID { get; set; }

        [DataMember(Order = 10)]
        public string Name { get; set; }

        [DataMember(Order = 5)]
        public IEnumerable<RiskAssessmentMatrixContract> RiskAssessmentMatrices { get; set; }
    }
}
