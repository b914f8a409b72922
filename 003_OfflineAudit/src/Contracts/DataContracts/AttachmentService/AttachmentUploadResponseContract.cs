/*
 * Answer to an upload chunk: whether the call succeeded, whether the upload is complete, and two
 * string sequences named for created NCs and broken rules.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace OfflineAudit.DataContracts.AttachmentService
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AttachmentUploadResponseContract
    {
        [DataMember(Order = 10)]
        public bool Successful { get; set; }

        [DataMember(Order = 9)]
        public bool Completed { get; set; }

        /// <summary>
        /// No member here sets IsRequired, so a message without these elements leaves both
        /// sequences null rather than empty.
        /// </summary>
        [DataMember(Order = 8)]
        public IEnumerable<string> NCsCreated { get; set; }

        [DataMember(Order = 7)]
        public IEnumerable<string> BrokenRules { get; set; }
    }
}
