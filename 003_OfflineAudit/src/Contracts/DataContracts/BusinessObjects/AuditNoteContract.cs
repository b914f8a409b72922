/*
 * Note on an audit with an ID, text, subject, nullable creation time and creator person ID.
 */
using System;
using System.Runtime.Serialization;

namespace OfflineAudit.DataContracts.BusinessObjects
{
    [DataContract(Namespace = Namespaces.UnitOfWorkNamespace)]
    public class AuditNoteContract
    {
        [DataMember(Order = 15)]
        public int ID { get; set; }

        [DataMember(Order = 10)]
        public string Note { get; set; }

        [DataMember(Order = 6)]
        public string Subject { get; set; }

        [DataMember(Order = 5)]
        public DateTime? CreatedDateTime { get; set; }

        /// <summary>
        /// CreatedByPersonID is not nullable, unlike CreatedDateTime, and it has the lowest Order,
        /// so it is written first.
        /// </summary>
        [DataMember(Order = 4)]
        public int CreatedByPersonID { get; set; }
    }
}
