/*
 * Merges an offline audit contract into the server-side Audit business object and maps contract
 * references onto server lookup IDs. Scope items of one type are matched by ID and either have
 * their planned and actual flags updated or are added as new items. Notes are updated or added,
 * and URL items are attached to new or existing attachments. GetAttachmentsToProcess separately
 * picks out the file items still to be handled. The GetLookupItemIDFromReference overloads find a
 * referenced contract by ID and pass it to a GetLookupItemID overload, which returns a server ID;
 * for a person, it can create one.
 */
namespace OfflineAudit.Server.WebServices.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using OfflineAudit.DataContracts.AuditService;
    using OfflineAudit.DataContracts.BusinessObjects;
    using OblaVo.Bacchus.BusinessObjects.Audits;
    using OblaVo.Bacchus.BusinessObjects.Occurrences.Classification;
    using OblaVo.Bacchus.BusinessObjects.Incidents;
    using OblaVo.Filters.Conditions;

    public partial class AuditProcessor
    {
        /// <summary>
        /// Reconciles Risk scope items. Each Risk contract is matched by ID against the audit's
        /// existing Risk items. With no match, a new item is added and the loop moves on. With a
        /// match, the contract's planned and actual flags are copied onto it.
        /// auditContract.ScopeItems must be non-null, because the Where filter throws on a null
        /// source.
        /// </summary>
        private static void ProcessRiskScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            var existingScopeItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.Risk);
            foreach (var scopeItem in GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.Risk))
            {
                // existingScopeItems is a deferred query, so each call filters the live collection
                // again. SingleOrDefault throws if two existing items share the ID.
                var matchingScopeItem = existingScopeItems.SingleOrDefault(isi => isi.ID == scopeItem.ScopeItemID);
                if (matchingScopeItem == null)
                    auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(scopeItem.ScopeItemID, ScopeItemType.Risk, false);

                if (matchingScopeItem == null) continue;

                matchingScopeItem.IsPlanned = scopeItem.IsPlanned;
                matchingScopeItem.IsActual = scopeItem.IsActual;
            }
        }
        /// <summary>
        /// Same reconciliation as ProcessRiskScopeItems, limited to HazardRegister scope items on
        /// both sides.
        /// </summary>
        private static void ProcessHazardRegisterScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            var existingScopeItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.HazardRegister);
            foreach (var scopeItem in GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.HazardRegister))
            {
                var matchingScopeItem = existingScopeItems.SingleOrDefault(isi => isi.ID == scopeItem.ScopeItemID);
                if (matchingScopeItem == null)
                    auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(scopeItem.ScopeItemID, ScopeItemType.HazardRegister, false);

                if (matchingScopeItem == null) continue;

                matchingScopeItem.IsPlanned = scopeItem.IsPlanned;
                matchingScopeItem.IsActual = scopeItem.IsActual;
            }
        }
        /// <summary>
        /// Same reconciliation as ProcessRiskScopeItems, limited to AssetRegister scope items on
        /// both sides.
        /// </summary>
        private static void ProcessAssetRegisterScopeItems(AuditContract auditContract, Audit auditBusinessObject)
        {
            var existingScopeItems = GetScopeItemBusinessObjectsByType(auditBusinessObject.AuditScopeItemsCollection, ScopeItemType.AssetRegister);
            foreach (var scopeItem in GetScopeItemContractsByType(auditContract.ScopeItems, ScopeItemTypeContract.AssetRegister))
            {
                var matchingScopeItem = existingScopeItems.SingleOrDefault(isi => isi.ID == scopeItem.ScopeItemID);
                if (matchingScopeItem == null)
                    auditBusinessObject.AuditScopeItemsCollection.AddNewAuditScopeItem(scopeItem.ScopeItemID, ScopeItemType.AssetRegister, false);

                if (matchingScopeItem == null) continue;

                matchingScopeItem.IsPlanned = scopeItem.IsPlanned;
                matchingScopeItem.IsActual = scopeItem.IsActual;
            }
        }



        /// <summary>
        /// A null Notes list leaves the audit unchanged. Each note is matched by ID in the notes
        /// collection. A match is overwritten from the contract. Otherwise a new note is added and
        /// filled, and its creator is then set to the session user.
        /// </summary>
        private Audit ProcessNotes(AuditContract auditContract, Audit auditBusinessObject)
        {
            if (auditContract.Notes != null)
            {
                foreach (var note in auditContract.Notes)
                {
                    var auditNote = (AuditNote)auditBusinessObject.AuditNotesCollection.ItemByID(note.ID);
                    if (auditNote != null)
                    {
                        FromContract(note, auditNote);
                        continue;
                    }

                    // For a new note, FromContract must run before the creator is set, because it
                    // also writes CreatedByPersonID from the contract and would overwrite the
                    // session user. Existing notes keep the contract's creator.
                    auditNote = auditBusinessObject.AuditNotesCollection.AddNewAuditNote();
                    FromContract(note, auditNote);
                    auditNote.CreatedByPersonID = mSession.UserID;
                }
            }

            return auditBusinessObject;
        }

        /// <summary>
        /// Copies a note's text, subject and creator. A null text or subject is stored as an empty
        /// string.
        /// </summary>
        private static void FromContract(AuditNoteContract noteContract, AuditNote note)
        {
            note.NoteText = noteContract.Note ?? string.Empty;
            note.NoteSubject = noteContract.Subject ?? string.Empty;
            note.CreatedByPersonID = noteContract.CreatedByPersonID;
        }

        /// <summary>
        /// Returns the attachments whose files still need handling. If the audit cannot be loaded,
        /// or the contract has no attachments, the result is an empty list. For an audit with a
        /// negative ID or one that is still new, every attachment is returned unchanged.
        /// </summary>
        public IEnumerable<AuditAttachmentContract> GetAttachmentsToProcess(AuditContract auditContract)
        {
            var audit = Audit.GetAudit(auditContract.ID);
            if (audit == null)
                return new List<AuditAttachmentContract>();

            if (auditContract.Attachments == null) return new List<AuditAttachmentContract>();

            if (audit.ID < 0 || audit.IsNew)
            {
                return auditContract.Attachments;
            }
            else
            {
                // For a stored audit, each attachment is copied with only its items that have a
                // negative ID, are of type File and have a FileSize above zero. Copies left with
                // no items are dropped. For example, items with IDs -3 (File, 100 bytes), 5 (File)
                // and -4 (Url) reduce to just -3. attachment.Items must be non-null.
                var newAttachments = new List<AuditAttachmentContract>();
                foreach (var attachment in auditContract.Attachments)
                {
                    var newAttachment = new AuditAttachmentContract
                    {
                        ID = attachment.ID,
                        Name = attachment.Name,
                        Items = attachment.Items.Where(attachmentItem => attachmentItem.ID < 0 && attachmentItem.Type == AttachmentTypeContract.File && attachmentItem.FileSize > 0).ToList(),
                        ChecklistQuestionID = attachment.ChecklistQuestionID
                    };

                    if (newAttachment.Items.Count() > 0)
                        newAttachments.Add(newAttachment);
                }

                return newAttachments;
            }
        }

        /// <summary>
        /// Adds offline URL items to the audit's attachments; file items are not added here.
        /// Attachments must be non-null, since a foreach over null throws. An attachment with a
        /// negative ID and at least one File item, or one with ID 0, gets no target and is skipped.
        /// </summary>
        private static Audit ProcessAttachments(AuditContract auditContract, Audit auditBusinessObject)
        {
            foreach (var attachment in auditContract.Attachments)
            {
                AuditAttachment auditAttachment = null;

                // A negative-ID attachment with no File items becomes a new attachment stored in
                // the database. It takes the name and checklist question from the contract.
                if (attachment.ID < 0 && attachment.Items.Count(p => p.Type == AttachmentTypeContract.File) == 0)
                {
                    auditAttachment = auditBusinessObject.AuditAttachmentsCollection.AddNewAttachment() as AuditAttachment;

                    auditAttachment.Name = attachment.Name;
                    auditAttachment.StorageType = OblaVo.Bacchus.BusinessObjects.Common.FileStorageType.Database;
                    auditAttachment.ChecklistQuestionID = attachment.ChecklistQuestionID;
                }
                // An existing attachment takes the new URL items added to it offline.
                else if (attachment.ID > 0)
                {
                    auditAttachment = (AuditAttachment)auditBusinessObject.AuditAttachmentsCollection.ItemByID(attachment.ID);
                }

                // auditAttachment is still null when ItemByID finds no attachment with that ID,
                // and those attachments are skipped.
                if (auditAttachment != null)
                {
                    foreach (var item in attachment.Items)
                    {
                        // Only items with a negative ID and type Url are added. The URL becomes
                        // both the display name and the absolute path.
                        if (item.ID < 0)
                        {
                            if (item.Type == AttachmentTypeContract.Url)
                            {
                                var attachmentItem = auditAttachment.AttachmentItems.AddNewAttachmentItem();

                                attachmentItem.DisplayFileName = item.Url;
                                attachmentItem.AbsolutePath = item.Url;
                            }
                        }
                    }
                }
            }

            return auditBusinessObject;
        }

        #region Scope Items
        /// <summary>
        /// Returns a deferred filter, so the type check runs each time the result is enumerated.
        /// </summary>
        private static IEnumerable<AuditScopeItemContract> GetScopeItemContractsByType(IEnumerable<AuditScopeItemContract> scopeItems, ScopeItemTypeContract type)
        {
            return scopeItems.Where(si => si.ScopeItemType == type);
        }

        private static IEnumerable<AuditScopeItem> GetScopeItemBusinessObjectsByType(AuditScopeItemsCollection collection, ScopeItemType type)
        {
            // Cast throws InvalidCastException during enumeration if the collection holds anything
            // other than AuditScopeItem.
            return collection.Cast<AuditScopeItem>().Where(si => si.ScopeItemType == type);
        }
        #endregion Scope Items

        #region Classification Lists
        /// <summary>
        /// Resolves a person contract to a server person ID in three steps, stopping at the first
        /// that succeeds. The first step matches by ID. The second matches by first and last name,
        /// adding the middle name only when it is non-empty. The last creates a new person. When
        /// several people match, the first one is used.
        /// </summary>
        private static int GetLookupItemID(PersonContract personContract, IEnumerable<CustomerContract> customerReferences, IEnumerable<SupplierContract> supplierReferences)
        {
            var result = OblaVo.Bacchus.BusinessObjects.Common.PersonLookupList.GetPersonLookupList(new SimpleCondition("Person.ID", Operator.Equals, personContract.ID));
            if (result.Count == 0)
            {
                var conjunction = new Conjunction();

                // If the maintained code is different to their name we may have issues
                conjunction.Add("Person.FirstName", Operator.Equals, personContract.FirstName);
                if (!string.IsNullOrEmpty(personContract.MiddleName))
                    conjunction.Add("Person.MiddleName", Operator.Equals, personContract.MiddleName);

                conjunction.Add("Person.LastName", Operator.Equals, personContract.LastName);
                result = OblaVo.Bacchus.BusinessObjects.Common.PersonLookupList.GetPersonLookupList(conjunction);
                if (result.Count == 0)
                {
                    // To maintain in Bacchus
                    var person = OblaVo.Bacchus.BusinessObjects.People.Person.NewPerson();
                    person.FirstName = personContract.FirstName ?? string.Empty;
                    person.MiddleName = personContract.MiddleName ?? string.Empty;
                    person.LastName = personContract.LastName ?? string.Empty;
                    person.JobTitle = personContract.JobTitle ?? string.Empty;
                    person.TelephoneNumber = personContract.TelephoneNumber ?? string.Empty;
                    person.Email1 = personContract.Email ?? string.Empty;
                    if (personContract.CustomerID.HasValue)
                        person.CustomerID = GetLookupItemIDFromReference(personContract.CustomerID.Value, customerReferences);
                    if (personContract.SupplierID.HasValue)
                        person.SupplierID = GetLookupItemIDFromReference(personContract.SupplierID.Value, supplierReferences);

                    // Save returns the saved object, so the result is assigned back. Only a person
                    // that is no longer new and is valid gives an ID; otherwise an
                    // ApplicationException is thrown.
                    person = (OblaVo.Bacchus.BusinessObjects.People.Person)person.Save();
                    if (!person.IsNew && person.IsValid)
                        return person.ID;

                    throw new ApplicationException("Could not create the person");
                }
            }
            return result[0].ID;
        }

        /// <summary>
        /// Each GetLookupItemIDFromReference overload works the same way. It finds the single
        /// reference with the given ID, where Single throws if there are none or several. It then
        /// hands that reference to the GetLookupItemID overload for its contract type, passing the
        /// reference list along where that overload takes one.
        /// </summary>
        private static int GetLookupItemIDFromReference(int secondaryResponseID, IEnumerable<SecondaryResponseContract> references)
        {
            var storedSecondaryResponse = references.Single(r => r.ID == secondaryResponseID);
            return GetLookupItemID(storedSecondaryResponse, references);
        }

        private static int GetLookupItemIDFromReference(int areaOfStandardID, IEnumerable<AreaOfStandardContract> references)
        {
            var storedAreaOfStandard = references.Single(r => r.ID == areaOfStandardID);
            return GetLookupItemID(storedAreaOfStandard, references);
        }

        private static int GetLookupItemIDFromReference(int resolutionID, IEnumerable<ResolutionContract> references)
        {
            var storedResolution = references.Single(r => r.ID == resolutionID);
            return GetLookupItemID(storedResolution, references);
        }

        /// <summary>
        /// The person is resolved against the customer and supplier lists rather than the person
        /// list. Any new person's employer links can then be mapped.
        /// </summary>
        private static int GetLookupItemIDFromReference(int personID, IEnumerable<PersonContract> references, IEnumerable<CustomerContract> customerReferences,  IEnumerable<SupplierContract> supplierReferences)
        {
            var storedPerson = references.Single(p => p.ID == personID);
            return GetLookupItemID(storedPerson, customerReferences, supplierReferences);
        }

        private static int GetLookupItemIDFromReference(int departmentID, IEnumerable<DepartmentContract> references)
        {
            var storedDepartment = references.Single(p => p.ID == departmentID);
            return GetLookupItemID(storedDepartment, references);
        }

        private static int GetLookupItemIDFromReference(int supplierID, IEnumerable<SupplierContract> references)
        {
            var storedSupplier = references.Single(p => p.ID == supplierID);
            return GetLookupItemID(storedSupplier, references);
        }

        /// <summary>
        /// The document lookup takes only the found contract, not the reference list.
        /// </summary>
        private static int GetLookupItemIDFromReference(int documentID, IEnumerable<DocumentContract> references)
        {
            var storedDocument = references.Single(p => p.ID == documentID);
            return GetLookupItemID(storedDocument);
        }

        private static int GetLookupItemIDFromReference(int processID, IEnumerable<ProcessContract> references)
        {
            var storedProcess = references.Single(p => p.ID == processID);
            return GetLookupItemID(storedProcess, references);
        }

        private static int GetLookupItemIDFromReference(int productServiceID, IEnumerable<ProductServiceContract> references)
        {
            var storedProductService = references.Single(p => p.ID == productServiceID);
            return GetLookupItemID(storedProductService, references);
        }

        private static int GetLookupItemIDFromReference(int otherSubjectID, IEnumerable<OtherSubjectContract> references)
        {
            var storedOtherSubject = references.Single(p => p.ID == otherSubjectID);
            return GetLookupItemID(storedOtherSubject, references);
        }
        
        private static int GetLookupItemIDFromReference(int faultCategoryID, IEnumerable<FaultCategoryContract> references)
        {
            var storedFaultCategory = references.Single(r => r.ID == faultCategoryID);
            return GetLookupItemID(storedFaultCategory, references);
        }

       private static int GetLookupItemIDFromReference(int rootCauseID, IEnumerable<RootCauseContract> references)
        {
            var storedRootCause = references.Single(r => r.ID == rootCauseID);
            return GetLookupItemID(storedRootCause, references);
        }

        /// <summary>
        /// The severity lookup takes only the found contract, not the reference list.
        /// </summary>
        private static int GetLookupItemIDFromReference(int severityID, IEnumerable<SeverityContract> references)
        {
            var storedSeverity = references.Single(r => r.ID == severityID);
            return GetLookupItemID(storedSeverity);
        }

        private static int GetLookupItemIDFromReference(int sourceTypeID, IEnumerable<NonConformanceSourceTypeContract> references)
        {
            var sourceType = references.Single(r => r.ID == sourceTypeID);
            return GetLookupItemID(sourceType, references);
        }

        /// <summary>
        /// Status IDs 2 and -1 map straight to 1, with no check against the reference list.
        /// </summary>
        private static int GetLookupItemIDFromReference(int statusID, IEnumerable<NonConformanceStatusContract> references)
        {
            if (statusID == 2 || statusID == -1)
            {
                return 1;
            }
            var incidentStatus = references.Single(r => r.ID == statusID);
            return GetLookupItemID(incidentStatus);
        }

        private static int GetLookupItemIDFromReference(int customerID, IEnumerable<CustomerContract> references)
        {
            var storedCustomer = references.Single(p => p.ID == customerID);
            return GetLookupItemID(storedCustomer, references);
        }

        /// <summary>
        /// Risk, hazard register and asset register contracts are looked up through the
        /// classification list of their type, using the contract ID as the foreign ID.
        /// </summary>
        private static int GetLookupItemID(RiskContract sourceContract)
        {
            return GetClassificationItemId(sourceContract.ID, RiskListIdEnum.Risk);
        }

        private static int GetLookupItemID(HazardRegisterContract sourceContract)
        {
            return GetClassificationItemId(sourceContract.ID, RiskListIdEnum.HazardRegister);
        }

        private static int GetLookupItemID(AssetRegisterContract sourceContract)
        {
            return GetClassificationItemId(sourceContract.ID, RiskListIdEnum.AssetRegister);
        }

        /// <summary>
        /// Loads the whole classification list for the given type and returns the ID of the first
        /// item whose ForeignID equals foreignId. For example, foreignId 42 matched by an item with
        /// ID 310 gives 310. With no match the result is -1, which callers must handle.
        /// </summary>
        private static int GetClassificationItemId(int foreignId, RiskListIdEnum classificationListType)
        {
            // get the risk in the classification first
            var classificationItem = ClassificationItemsList.GetClassificationItemsList((int)classificationListType).FirstOrDefault(ci => ci.ForeignID == foreignId);
            if (classificationItem != null)
                return classificationItem.ID;
            return -1;
        }

        /// <summary>
        /// Looks up the incident status whose ID equals the contract ID. Exactly one match gives
        /// its ID. Zero or several matches throw the exception built by InvalidResultException from
        /// the entity name and count.
        /// </summary>
        private static int GetLookupItemID(NonConformanceStatusContract sourceContract)
        {
            var statusLookup = IncidentStatusLookupList.GetIncidentStatusLookupList(new SimpleCondition("IncidentStatus.ID", Operator.Equals, sourceContract.ID));
            if (statusLookup.Count == 1)
                return statusLookup[0].ID;

            throw InvalidResultException("IncidentStatus", statusLookup.Count);
        }
        #endregion Classification Lists
    }
}
