/*
 * Maps server-side business and reference objects to the data contracts returned by the audit web
 * services. Most methods copy ID and Name into a new contract and turn a negative ParentID into
 * null, so top-level items carry no parent. The document overloads are layered: the id overload
 * loads a Document, rejects it when its ID is negative, then hands it to the Document overload.
 * That overload adds attachment items only for document-stored attachments. The classification
 * builder loads a list by type ID, converts each item, and names the list after its first item.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Common;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.DataContracts.BusinessObjects;
using IReferenceItem = OblaVo.Bacchus.BusinessObjects.Common.IReferenceItem;
using OfflineAudit.Server.WebServices.Helpers;
using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Occurrences.Classification;
using Bacchus.BusinessObjects.Risk;
using OfflineAudit.Server.WebServices.Exceptions;
using OblaVo.Bacchus.BusinessObjects.Documents;

#endregion // Using Directives

namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    /// <summary>
    /// Every method is static and stateless, so calls need no order and share nothing; each builds
    /// a fresh contract per call.
    /// </summary>
    public static class ManagedListTranslator
    {
        #region AreaOfStandard

        /// <summary>
        /// Used for the area-of-standard reference list; reads only ID, Name and ParentID from the
        /// reference item.
        /// </summary>
        public static AreaOfStandardContract GetAreaOfStandardContract(IReferenceItem areaOfStandard)
        {
            // ParentID uses zero as a valid parent, so only negative values mean no parent:
            // ParentID 7 gives 7, 0 gives 0, and -1 gives null.
            var contract = new AreaOfStandardContract
            {
                ID = areaOfStandard.ID,
                Name = areaOfStandard.Name,
                ParentID = (areaOfStandard.ParentID >= 0) ? areaOfStandard.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // AreaOfStandard

        #region Customer
        
        /// <summary>
        /// Takes the read-only customer type rather than IReferenceItem, but applies the same ID,
        /// Name and nullable ParentID mapping.
        /// </summary>
        public static CustomerContract GetCustomerContract(ROCustomer customer)
        {
            var contract = new CustomerContract
                               {
                                   ID = customer.ID,
                                   Name = customer.Name,
                                   ParentID = (customer.ParentID >= 0) ? customer.ParentID : (int?)null
                               };

            return contract;
        }

        #endregion // Customer

        #region Department


        /// <summary>
        /// Same shape as the area-of-standard mapping, with a negative ParentID becoming null.
        /// </summary>
        public static DepartmentContract GetDepartmentContract(IReferenceItem department)
        {
            var contract = new DepartmentContract
            {
                ID = department.ID,
                Name = department.Name,
                ParentID = (department.ParentID >= 0) ? department.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // Department

        #region Document

        /// <summary>
        /// Gets the Document Business Object from the cached Reference object.
        /// </summary>
        /// <param name="document">RODocument object.</param>
        /// <returns>DocumentContract object.</returns>
        public static DocumentContract GetDocumentContract(RODocument document)
        {
            // This overload fills only the descriptive fields; unlike the Document overload it
            // never sets Attachment, so that property keeps its default.
            var contract = new DocumentContract
                               {
                                   ID = document.ID,
                                   Title = document.Title,
                                   Number = document.Number,
                                   Revision = document.RevisionReference,
                                   Type = document.DocumentTypeDescription
                               };
            
            return contract;
        }

        /// <summary>
        /// Gets Document Contract from document id.
        /// </summary>
        /// <param name="id">ID of document.</param>
        /// <returns>DocumentContract object of the given document's ID.</returns>
        /// <exception cref="ItemNotFoundException">Could not find document</exception>
        public static DocumentContract GetDocumentContract(int id)
        {
            // The loaded object is checked by ID instead of by null, so this code counts a
            // negative ID as the sign that no document was found.
            var document = Document.GetDocument(id);
            // Throwing here keeps a not-found document from reaching the caller as a contract with
            // a negative ID.
            if (document.ID < 0) throw new ItemNotFoundException("Could not find document");
            // Passes the loaded Document to the Document overload, so attachment handling is the
            // same as for a document passed in directly.
            return GetDocumentContract(document);
        } // public static DocumentContract GetDocumentContract(int id)

        /// <summary>
        /// Gets the document business object from the cached document list.
        /// </summary>
        /// <param name="document">Document object.</param>
        /// <returns>DocumentContract of the give document object.</returns>
        public static DocumentContract GetDocumentContract(Document document)
        {
            // The first five fields match the RODocument overload; the attachment block below is
            // what this overload adds.
            DocumentContract documentContract = new DocumentContract()
            {
                ID = document.ID,
                Title = document.Title,
                Number = document.Number,
                Revision = document.RevisionReference,
                Type = document.DocumentTypeDescription
            };

            // Attachments are mapped only for the Document storage type; with any other storage
            // type, Attachment stays unset on the contract.
            if (document.DocumentAttachment.StorageType == FileStorageType.Document)
            {
                // Each item is cast to DocumentAttachmentItem, so every entry in AttachmentItems
                // must be that type or the cast throws while the list is built; ToList turns the
                // items into contracts right away.
                var attachItems = document.DocumentAttachment.AttachmentItems.Cast<DocumentAttachmentItem>().Select(GetDocumentAttachmentItem).ToList();
                documentContract.Attachment = new DocumentAttachmentContract
                                                  {
                                                      ID = document.DocumentAttachment.ID, 
                                                      Name = document.DocumentAttachment.Name,
                                                      Items = attachItems
                                                  };
            }

            return documentContract;
        }


        /// <summary>
        /// Turns one attachment item into a contract, filling either URL fields or file fields
        /// depending on IsURL.
        /// </summary>
        public static DocumentAttachmentItemContract GetDocumentAttachmentItem(DocumentAttachmentItem docAttachmentItem)
        {
            var item = new DocumentAttachmentItemContract();
            item.ID = docAttachmentItem.ID;
            // ModifiedDate goes through a helper that yields a nullable date, so the contract's
            // ModifiedDate is nullable rather than a plain DateTime.
            item.ModifiedDate = docAttachmentItem.ModifiedDateTime.DateTimeToNullableDateTime();
            // A URL item gets only Url and Type, so DisplayFileName, FileSize and IsIndex keep
            // their defaults on URL contracts.
            if (docAttachmentItem.IsURL)
            {
                item.Url = docAttachmentItem.AbsolutePath;
                item.Type = AttachmentTypeContract.Url;
            }
            else
            {
                // A file item gets its display name, size and index flag, but Url is left unset.
                item.Type = AttachmentTypeContract.File;
                item.DisplayFileName = docAttachmentItem.DisplayFileName;
                item.FileSize = docAttachmentItem.FileSize;
                item.IsIndex = docAttachmentItem.IsIndex;
            }

            return item;
        }

        #endregion // Document

        #region FaultCategory

        /// <summary>
        /// Same ID, Name and nullable ParentID mapping as the other hierarchical reference lists.
        /// </summary>
        public static FaultCategoryContract GetFaultCategoryContract(IReferenceItem faultCategory)
        {
            var contract = new FaultCategoryContract
            {
                ID = faultCategory.ID,
                Name = faultCategory.Name,
                ParentID = (faultCategory.ParentID >= 0) ? faultCategory.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // FaultCategory

        #region OtherSubject

        /// <summary>
        /// Same mapping pattern; negative ParentID becomes null.
        /// </summary>
        public static OtherSubjectContract GetOtherSubjectContract(IReferenceItem otherSubject)
        {
            var contract = new OtherSubjectContract
            {
                ID = otherSubject.ID,
                Name = otherSubject.Name,
                ParentID = (otherSubject.ParentID >= 0) ? otherSubject.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // OtherSubject

        #region NonConformanceSourceType

        /// <summary>
        /// Same mapping pattern; negative ParentID becomes null.
        /// </summary>
        public static NonConformanceSourceTypeContract GetNonConformanceSourceTypeContract(IReferenceItem sourceType)
        {
            var contract = new NonConformanceSourceTypeContract
            {
                ID = sourceType.ID,
                Name = sourceType.Name,
                ParentID = (sourceType.ParentID >= 0) ? sourceType.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // NonConformanceSourceType

        #region NonConformanceStatus

        /// <summary>
        /// Statuses are mapped without ParentID, so the contract carries only ID and Name.
        /// </summary>
        public static NonConformanceStatusContract GetNonConformanceStatusContract(IReferenceItem status)
        {
            var contract = new NonConformanceStatusContract
            {
                ID = status.ID,
                Name = status.Name
            };

            return contract;
        }

        #endregion // NonConformanceStatus

        #region RootCause

        /// <summary>
        /// Same mapping pattern; negative ParentID becomes null.
        /// </summary>
        public static RootCauseContract GetRootCauseContract(IReferenceItem rootCause)
        {
            var contract = new RootCauseContract
            {
                ID = rootCause.ID,
                Name = rootCause.Name,
                ParentID = (rootCause.ParentID >= 0) ? rootCause.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // RootCause

        #region Resolution

        /// <summary>
        /// Same mapping pattern; negative ParentID becomes null.
        /// </summary>
        public static ResolutionContract GetResolutionContract(IReferenceItem resolution)
        {
            var contract = new ResolutionContract
            {
                ID = resolution.ID,
                Name = resolution.Name,
                ParentID = (resolution.ParentID >= 0) ? resolution.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // Resolution

        #region Process

        /// <summary>
        /// Same mapping pattern; negative ParentID becomes null.
        /// </summary>
        public static ProcessContract GetProcessContract(IReferenceItem process)
        {
            var contract = new ProcessContract
            {
                ID = process.ID,
                Name = process.Name,
                ParentID = (process.ParentID >= 0) ? process.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // Process

        #region ProductService

        /// <summary>
        /// Same mapping pattern; negative ParentID becomes null.
        /// </summary>
        public static ProductServiceContract GetProductServiceContract(IReferenceItem productService)
        {
            var contract = new ProductServiceContract
            {
                ID = productService.ID,
                Name = productService.Name,
                ParentID = (productService.ParentID >= 0) ? productService.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // ProductService

        #region Supplier

        /// <summary>
        /// Takes the read-only supplier type but keeps the same nullable ParentID rule.
        /// </summary>
        public static SupplierContract GetSupplierContract(ROSupplier supplier)
        {
            var contract = new SupplierContract
                               {
                                   ID = supplier.ID,
                                   Name = supplier.Name,
                                   ParentID = (supplier.ParentID >= 0) ? supplier.ParentID : (int?)null
                               };

            return contract;
        }

        #endregion // Supplier

        #region UserDefinedField2

        /// <summary>
        /// Maps audit user-defined field 2 values with the same ParentID rule as the reference
        /// lists.
        /// </summary>
        public static AuditUserDefinedField2Contract GetUserDefinedField2Contract(AuditUserDefinedField2 udf)
        {
            var contract = new AuditUserDefinedField2Contract
            {
                ID = udf.ID,
                Name = udf.Name,
                ParentID = (udf.ParentID >= 0) ? udf.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // UserDefinedField2

        #region UserDefinedField1

        /// <summary>
        /// Maps audit user-defined field 1 values with the same ParentID rule.
        /// </summary>
        public static AuditUserDefinedField1Contract GetUserDefinedField1Contract(AuditUserDefinedField1 udf)
        {
            var contract = new AuditUserDefinedField1Contract
            {
                ID = udf.ID,
                Name = udf.Name,
                ParentID = (udf.ParentID >= 0) ? udf.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // UserDefinedField1

        #region DurationUnit

        /// <summary>
        /// Duration units are flat: only ID and Name are copied.
        /// </summary>
        public static DurationUnitContract GetDurationUnitContract(RODurationUnit durationUnit)
        {
            var contract = new DurationUnitContract
                               {
                                   ID = durationUnit.ID,
                                   Name = durationUnit.Name
                               };

            return contract;
        }

        #endregion // DurationUnit

        #region Severity

        /// <summary>
        /// Severities are flat: only ID and Name are copied, with no ParentID.
        /// </summary>
        public static SeverityContract GetSeverityContract(IReferenceItem severity)
        {
            var contract = new SeverityContract
                               {
                                   ID = severity.ID,
                                   Name = severity.Name
                               };

            return contract;
        }

        #endregion // Severity

        #region risk

        /// <summary>
        /// Declared as an extension method, so it can be called as risk.GetRiskContract(); the
        /// risk's Id and Title fill the contract's ID and Name.
        /// </summary>
        public static RiskContract GetRiskContract(this Risk risk)
        {
            var contract = new RiskContract
            {
                ID = risk.Id,
                Name = risk.Title
            };

            return contract;
        }


        #endregion // risk

        #region hazard registers

        /// <summary>
        /// Extension method; ObjectType is set so a client can tell a hazard register from an asset
        /// register once both are in register contracts.
        /// </summary>
        public static HazardRegisterContract GetHazardRegisterContract(this HazardRegister register)
        {
            var contract = new HazardRegisterContract
            {
                ID = register.HazardRegisterId,
                Name = register.Name,
                ObjectType = RiskRegisterObjectTypeContract.HazardRegister
            };

            return contract;
        }

        /// <summary>
        /// Extension method for asset registers; it matches the hazard register mapping but sets
        /// the AssetRegister object type.
        /// </summary>
        public static AssetRegisterContract GetAssetRegisterContract(this AssetRegister register)
        {
            var contract = new AssetRegisterContract
            {
                ID = register.AssetRegisterId,
                Name = register.Name,
                ObjectType = RiskRegisterObjectTypeContract.AssetRegister

            };

            return contract;
        }


        #endregion // hazard registers



        #region Classifications of Occurrences

        /// <summary>
        /// Gets the classifications of occurrence.
        /// </summary>
        /// <param name="listTypeID">The list type ID.</param>
        /// <returns>ClassificationBase object.</returns>
        public static ClassificationListContract GetClassificationListContract(int listTypeID)
        {
            // The list is attached to the contract before it is filled. The contract holds this
            // same List object, so items added in the loop below show up in Items.
            var itemsContractList = new List<ClassificationListItemContract>();
            
            ClassificationListContract classificationListContract = new ClassificationListContract
            {
                TypeID = listTypeID,
                Items = itemsContractList
            };

            // Loads the classification items for the requested list type; the contract's TypeID
            // echoes listTypeID whether or not any items are found.
            ClassificationItemsList classificationItemsList = ClassificationItemsList.GetClassificationItemsList(listTypeID);

            // Items are added in the order the loaded list enumerates them, so the contract keeps
            // that order.
            foreach (ClassificationItem classificationItem in classificationItemsList)
            {
                itemsContractList.Add(GetClassificationListItemContract(classificationItem));
            }

            // The list name is read from the items, not from the list, so it comes from the first
            // item's ListName.
            ClassificationItem ci = classificationItemsList.FirstOrDefault();

            // For an empty list, Name is left unset while TypeID is set and Items is an empty
            // list.
            if (ci != null)
                classificationListContract.Name = ci.ListName;

            return classificationListContract;
        } // public static ClassificationListContract GetClassificationListContract(int listTypeID)

        /// <summary>
        /// Gets the Classification of Occurrence List item object.
        /// </summary>
        /// <param name="item">ClassificationItem object.</param>
        /// <returns>ClassificationListItemContract object.</returns>
        public static ClassificationListItemContract GetClassificationListItemContract(ClassificationItem item)
        {
            // Assign properties from ClassificationList (ReferenceListBase) to the ClassificationListItem (ReferenceItemBase).
            var itemContract = new ClassificationListItemContract()
            {
                ID = item.ID,
                Name = item.Name,
                ClassificationPath = item.ClassificationPath
            };
            return itemContract;
        }
        #endregion // Classifications of Occurrences


        #region Secondary Response

        /// <summary>
        /// Same ID, Name and nullable ParentID mapping as the other hierarchical reference lists.
        /// </summary>
        public static SecondaryResponseContract GetSecondaryResponseContract(IReferenceItem secondaryResponse)
        {
            var contract = new SecondaryResponseContract
            {
                ID = secondaryResponse.ID,
                Name = secondaryResponse.Name,
                ParentID = (secondaryResponse.ParentID >= 0) ? secondaryResponse.ParentID : (int?)null
            };

            return contract;
        }

        #endregion // Secondary Response
    } // public static class ManagedListTranslator
} // namespace
