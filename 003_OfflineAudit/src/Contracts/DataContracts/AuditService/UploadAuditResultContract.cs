using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.AuditService
{
    /// <summary>
    /// UploadTicket is set when the audit waits for its files; the client sends them with it
    /// through PutAttachmentItemChunk.
    /// </summary>
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class UploadAuditResultContract
    {
        [DataMember(Order = 25)]
        public bool Successful { get; set; }

        [DataMember(Order = 20)]
        public Guid? UploadTicket { get; set; }

        [DataMember(Order = 15)]
        public IEnumerable<string> BrokenRules { get; set; }

        [DataMember(Order = 10)]
        public IEnumerable<string> NCsCreated { get; set; }

        [DataMember(Order = 5)]
        public IEnumerable<string> OccurrenceIncidentsCreated { get; set; }
    }
}
