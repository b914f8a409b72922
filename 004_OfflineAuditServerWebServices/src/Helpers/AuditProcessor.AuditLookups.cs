/*
 * Maps hierarchical lookup values carried in contract objects (departments, processes, areas of
 * standard, suppliers and two user-defined audit fields) to the IDs of matching server records,
 * and maps documents to existing records only. Each hierarchical GetLookupItemID overload tries
 * the contract's ID first. Next it tries the backslash-joined name path, built by walking ParentID
 * through the supplied references. Otherwise it calls the matching CreateItem. CreateItem resolves
 * the parent through GetLookupItemID first, so a missing chain is created from the root down and
 * each child stores its parent's server ID. The references collection is shared by both methods
 * and must hold every ancestor exactly once.
 */
namespace OfflineAudit.Server.WebServices.Helpers
{
	using System.Collections.Generic;
	using System.Linq;
	using OblaVo.Bacchus.BusinessObjects.Audits;
	using OblaVo.Bacchus.BusinessObjects.Common;
	using OblaVo.Bacchus.BusinessObjects.Suppliers;
	using OfflineAudit.DataContracts.BusinessObjects;

	public partial class AuditProcessor
    {
        private static int GetLookupItemID(DepartmentContract deptContract, IEnumerable<DepartmentContract> references)
        {
            // Get list matching ID first
            var list = DepartmentLookupList.GetDepartmentLookupList(new OblaVo.Filters.Conditions.SimpleCondition("Department.ID", OblaVo.Filters.Conditions.Operator.Equal, deptContract.ID));

            // Get list by full path description (using calculated path)
            if (list.Count == 0)
                list = DepartmentLookupList.GetDepartmentLookupList(new OblaVo.Filters.Conditions.SimpleCondition("Department.CalculatedPath", OblaVo.Filters.Conditions.Operator.Equal, GetDepartmentPath(deptContract, references)));

            // If no item exists already create a new one
            if (list.Count == 0)
            {
                // CreateItem and this method call each other, so every missing ancestor is saved
                // before this department and each existing ancestor is reused.
                var id = CreateItem(deptContract, references);
                var cond = new OblaVo.Filters.Conditions.Conjunction();
                // Reloading by the new ID puts created items through the same single-match check
                // as found ones.
                cond.Add("Department.ID", OblaVo.Filters.Conditions.Operator.Equal, id);
                list = DepartmentLookupList.GetDepartmentLookupList(cond);
            }

            // Throw exception if did not have one single list value
            if (list.Count == 1)
                return list[0].ID;
            else
                throw InvalidResultException("Department", list.Count);
        }

        /// <summary>
        /// Builds the name path from the root down by recursing on ParentID. Example: a contract
        /// named Bolts with ParentID 7, where reference 7 is Hardware with no parent, yields
        /// Hardware\Bolts, because the regular string literal writes one backslash.
        /// </summary>
        private static string GetDepartmentPath(DepartmentContract contract, IEnumerable<DepartmentContract> references)
        {
            // A root contract returns its name alone, so a root with a null name returns null as
            // the compared path.
            if (!contract.ParentID.HasValue)
                return contract.Name;

            // Single throws if the parent ID is absent from references or appears more than once;
            // a null name lower down becomes an empty segment.
            return string.Format("{0}\\{1}", GetDepartmentPath(references.Single(x => x.ID == contract.ParentID), references), contract.Name);
        }

        /// <summary>
        /// Saves a new department under its resolved parent and returns its ID. The returned int?
        /// always holds a value, since item.ID is assigned directly.
        /// </summary>
        private static int? CreateItem(DepartmentContract contract, IEnumerable<DepartmentContract> references)
        {
            // ParentID refers to an entry in references, so it is swapped below for that parent's
            // server ID before saving.
            int? parentId = contract.ParentID;
            if (parentId != null)
            {
                var parentContract = references.Single(x => x.ID == parentId);
                // Going through the full lookup means an existing parent is matched by ID or path,
                // and a missing one is created recursively up to the root.
                parentId = GetLookupItemID(parentContract, references);
            }
            var item = Department.NewDepartment();
            // A null name is stored as an empty string.
            item.Name = contract.Name ?? string.Empty;
            // Root items are saved with ParentID -1 rather than null.
            item.ParentID = parentId == null ? -1 : parentId.Value;
            // Save returns the persisted object, and it replaces the local one so that ID, IsNew
            // and IsValid below reflect the saved state.
            item = (Department)item.Save();

            // A negative ID, an item still marked new or a failed validation are each treated as a
            // failed save, reported by ThrowItemNotFound with the item name.
            if (item.ID < 0 || item.IsNew || !item.IsValid)
                ThrowItemNotFound("Department", item.Name);
            return item.ID;
        }

        /// <summary>
        /// Resolves a process contract by ID, then by calculated path, then by creating it,
        /// following the same steps as the department lookup. It returns the single matching server
        /// ID and throws on any other count.
        /// </summary>
        private static int GetLookupItemID(ProcessContract processContract, IEnumerable<ProcessContract> references)
        {
            // Get list matching ID first
            var list = ProcessLookupList.GetProcessLookupList(new OblaVo.Filters.Conditions.SimpleCondition("Process.ID", OblaVo.Filters.Conditions.Operator.Equal, processContract.ID));

            // Get list by full path description (using calculated path)
            if (list.Count == 0)
                list = ProcessLookupList.GetProcessLookupList(new OblaVo.Filters.Conditions.SimpleCondition("Process.CalculatedPath", OblaVo.Filters.Conditions.Operator.Equal, GetProcessPath(processContract, references)));

            // If no item exists already create a new one
            if (list.Count == 0)
            {
                // Missing parent processes are created first through CreateItem's recursion into
                // this method.
                var id = CreateItem(processContract, references);
                var cond = new OblaVo.Filters.Conditions.Conjunction();
                cond.Add("Process.ID", OblaVo.Filters.Conditions.Operator.Equal, id);
                list = ProcessLookupList.GetProcessLookupList(cond);
            }

            // Throw exception if did not have one single list value
            if (list.Count == 1)
                return list[0].ID;
            else
                throw InvalidResultException("Process", list.Count);
        }

        /// <summary>
        /// Joins process names from the root with a backslash; a process Weld under parent Assembly
        /// gives Assembly\Weld.
        /// </summary>
        private static string GetProcessPath(ProcessContract contract, IEnumerable<ProcessContract> references)
        {
            if (!contract.ParentID.HasValue)
                return contract.Name;

            return string.Format("{0}\\{1}", GetProcessPath(references.Single(x => x.ID == contract.ParentID), references), contract.Name);
        }

        /// <summary>
        /// Creates a process whose ParentID is the server ID of its resolved parent, or -1 at the
        /// root.
        /// </summary>
        private static int? CreateItem(ProcessContract contract, IEnumerable<ProcessContract> references)
        {
            int? parentId = contract.ParentID;
            if (parentId != null)
            {
                var parentContract = references.Single(x => x.ID == parentId);
                // The parent is looked up or created before this process is saved, so the saved
                // ParentID always points at an existing record.
                parentId = GetLookupItemID(parentContract, references);
            }
            var item = Process.NewProcess();
            item.Name = contract.Name ?? string.Empty;
            item.ParentID = parentId == null ? -1 : parentId.Value;
            item = (Process)item.Save();

            // Same failed-save test as for departments: negative ID, still new, or invalid.
            if (item.ID < 0 || item.IsNew || !item.IsValid)
                ThrowItemNotFound("Process", item.Name);
            return item.ID;
        }

        /// <summary>
        /// Resolves an area-of-standard contract by ID, then by name path, then by creating it and
        /// any missing ancestors. Exactly one final match is required.
        /// </summary>
        private static int GetLookupItemID(AreaOfStandardContract areaOfStandardContract, IEnumerable<AreaOfStandardContract> references)
        {
            // Get list matching ID first
            var list = AreaOfStandardLookupList.GetAreaOfStandardLookupList(new OblaVo.Filters.Conditions.SimpleCondition("AreaOfStandard.ID", OblaVo.Filters.Conditions.Operator.Equal, areaOfStandardContract.ID));

            // Get list by full path description (using calculated path)
            if (list.Count == 0)
                list = AreaOfStandardLookupList.GetAreaOfStandardLookupList(new OblaVo.Filters.Conditions.SimpleCondition("AreaOfStandard.CalculatedPath", OblaVo.Filters.Conditions.Operator.Equal, GetAreaOfStandardPath(areaOfStandardContract, references)));

            // If no item exists already create a new one
            if (list.Count == 0)
            {
                var id = CreateItem(areaOfStandardContract, references);
                var cond = new OblaVo.Filters.Conditions.Conjunction();
                cond.Add("AreaOfStandard.ID", OblaVo.Filters.Conditions.Operator.Equal, id);
                list = AreaOfStandardLookupList.GetAreaOfStandardLookupList(cond);
            }

            // Throw exception if did not have one single list value
            if (list.Count == 1)
                return list[0].ID;
            else
                throw InvalidResultException("AreaOfStandard", list.Count);
        }

        /// <summary>
        /// Same path form as the other hierarchies; a contract three levels deep gives A\B\C.
        /// </summary>
        private static string GetAreaOfStandardPath(AreaOfStandardContract contract, IEnumerable<AreaOfStandardContract> references)
        {
            if (!contract.ParentID.HasValue)
                return contract.Name;

            return string.Format("{0}\\{1}", GetAreaOfStandardPath(references.Single(x => x.ID == contract.ParentID), references), contract.Name);
        }

        /// <summary>
        /// Saves a new area of standard under the server ID of its resolved parent, or -1 for a
        /// root.
        /// </summary>
        private static int? CreateItem(AreaOfStandardContract contract, IEnumerable<AreaOfStandardContract> references)
        {
            int? parentId = contract.ParentID;
            if (parentId != null)
            {
                var parentContract = references.Single(x => x.ID == parentId);
                // Recursing through GetLookupItemID keeps parents created before children.
                parentId = GetLookupItemID(parentContract, references);
            }
            var item = AreaOfStandard.NewAreaOfStandard();
            item.Name = contract.Name ?? string.Empty;
            item.ParentID = parentId == null ? -1 : parentId.Value;
            item = (AreaOfStandard)item.Save();

            if (item.ID < 0 || item.IsNew || !item.IsValid)
                ThrowItemNotFound("AreaOfStandard", item.Name);
            return item.ID;
        }

        /// <summary>
        /// Resolves a document contract by matching its ID against Document.Revision.ID and returns
        /// the lookup row's ID. There is no path search and no creation, so a document unknown to
        /// the server ends in an exception.
        /// </summary>
        private static int GetLookupItemID(DocumentContract documentContract)
        {
            // Get list matching ID first
            var list = DocumentLookupList.GetDocumentLookupList(new OblaVo.Filters.Conditions.SimpleCondition("Document.Revision.ID", OblaVo.Filters.Conditions.Operator.Equal, documentContract.ID));

            // An empty result is reported with the document number and revision rather than an ID.
            if (list.Count == 0)
            {
                // The message value joins number and revision with a hyphen, so number 4711 with
                // revision 3 gives 4711-3. If ThrowItemNotFound returns instead of throwing, the
                // count check below still throws for zero.
                ThrowItemNotFound("Document", string.Format("{0}-{1}", documentContract.Number, documentContract.Revision));
            }

            // Throw exception if did not have one single list value
            if (list.Count == 1)
                return list[0].ID;
            else
                throw InvalidResultException("Document", list.Count);
        }

        /// <summary>
        /// Resolves a supplier contract by ID, then by calculated path, then by creating it. A
        /// supplier is created only when neither query finds a record.
        /// </summary>
        private static int GetLookupItemID(SupplierContract supplierContract, IEnumerable<SupplierContract> references)
        {
            // Get list matching ID first
            var list = SupplierLookupList.GetSupplierLookupList(new OblaVo.Filters.Conditions.SimpleCondition("Supplier.ID", OblaVo.Filters.Conditions.Operator.Equal, supplierContract.ID));

            // Get list by full path description (using calculated path)
            if (list.Count == 0)
                list = SupplierLookupList.GetSupplierLookupList(new OblaVo.Filters.Conditions.SimpleCondition("Supplier.CalculatedPath", OblaVo.Filters.Conditions.Operator.Equal, GetSupplierPath(supplierContract, references)));

            // If no item exists already create a new one
            if (list.Count == 0)
            {
                // Any missing parent suppliers are created first, starting from the root.
                var id = CreateItem(supplierContract, references);
                var cond = new OblaVo.Filters.Conditions.Conjunction();
                cond.Add("Supplier.ID", OblaVo.Filters.Conditions.Operator.Equal, id);
                list = SupplierLookupList.GetSupplierLookupList(cond);
            }

            // Throw exception if did not have one single list value
            if (list.Count == 1)
                return list[0].ID;
            else
                throw InvalidResultException("Supplier", list.Count);
        }

        /// <summary>
        /// Builds the backslash-joined supplier path; Single fails if an ancestor is missing from
        /// references.
        /// </summary>
        private static string GetSupplierPath(SupplierContract contract, IEnumerable<SupplierContract> references)
        {
            if (!contract.ParentID.HasValue)
                return contract.Name;

            return string.Format("{0}\\{1}", GetSupplierPath(references.Single(x => x.ID == contract.ParentID), references), contract.Name);
        }

        /// <summary>
        /// Saves a new supplier under its resolved parent and returns the saved ID.
        /// </summary>
        private static int? CreateItem(SupplierContract contract, IEnumerable<SupplierContract> references)
        {
            int? parentId = contract.ParentID;
            if (parentId != null)
            {
                var parentContract = references.Single(x => x.ID == parentId);
                // The contract's ParentID is replaced by the parent's server ID, found or newly
                // created.
                parentId = GetLookupItemID(parentContract, references);
            }
            var item = Supplier.NewSupplier();
            item.Name = contract.Name ?? string.Empty;
            // A root supplier is stored with ParentID -1.
            item.ParentID = parentId == null ? -1 : parentId.Value;
            item = (Supplier)item.Save();

            if (item.ID < 0 || item.IsNew || !item.IsValid)
                ThrowItemNotFound("Supplier", item.Name);
            return item.ID;
        }

        /// <summary>
        /// Resolves a value of the first user-defined audit field by ID, then by name path, then by
        /// creating it with its missing ancestors. Exactly one final match is required.
        /// </summary>
        private static int GetLookupItemID(AuditUserDefinedField1Contract userDefinedField1Contract, IEnumerable<AuditUserDefinedField1Contract> references)
        {
            // Get list matching ID first
            var list = AuditUserDefinedField1LookupList.GetAuditUserDefinedField1LookupList(new OblaVo.Filters.Conditions.SimpleCondition("AuditUserDefinedField1.ID", OblaVo.Filters.Conditions.Operator.Equal, userDefinedField1Contract.ID));

            // Get list by full path description (using calculated path)
            if (list.Count == 0)
                list = AuditUserDefinedField1LookupList.GetAuditUserDefinedField1LookupList(new OblaVo.Filters.Conditions.SimpleCondition("AuditUserDefinedField1.CalculatedPath", OblaVo.Filters.Conditions.Operator.Equal, GetAuditUserDefinedField1Path(userDefinedField1Contract, references)));

            // If no item exists already create a new one
            if (list.Count == 0)
            {
                // Creation recurses through parents before saving this value.
                var id = CreateItem(userDefinedField1Contract, references);
                var cond = new OblaVo.Filters.Conditions.Conjunction();
                cond.Add("AuditUserDefinedField1.ID", OblaVo.Filters.Conditions.Operator.Equal, id);
                list = AuditUserDefinedField1LookupList.GetAuditUserDefinedField1LookupList(cond);
            }

            // Throw exception if did not have one single list value
            if (list.Count == 1)
                return list[0].ID;
            else
                throw InvalidResultException("AuditUserDefinedField1", list.Count);
        }

        /// <summary>
        /// Joins value names from the root down with one backslash between levels.
        /// </summary>
        private static string GetAuditUserDefinedField1Path(AuditUserDefinedField1Contract contract, IEnumerable<AuditUserDefinedField1Contract> references)
        {
            if (!contract.ParentID.HasValue)
                return contract.Name;

            return string.Format("{0}\\{1}", GetAuditUserDefinedField1Path(references.Single(x => x.ID == contract.ParentID), references), contract.Name);
        }

        /// <summary>
        /// Saves a new value of the first user-defined field under its resolved parent, or -1 at
        /// the root, and returns its ID.
        /// </summary>
        private static int? CreateItem(AuditUserDefinedField1Contract contract, IEnumerable<AuditUserDefinedField1Contract> references)
        {
            int? parentId = contract.ParentID;
            if (parentId != null)
            {
                var parentContract = references.Single(x => x.ID == parentId);
                // The parent is resolved with the same lookup, so an existing parent is reused
                // rather than duplicated.
                parentId = GetLookupItemID(parentContract, references);
            }
            var item = AuditUserDefinedField1.NewAuditUserDefinedField1();
            item.Name = contract.Name ?? string.Empty;
            item.ParentID = parentId == null ? -1 : parentId.Value;
            item = (AuditUserDefinedField1)item.Save();

            if (item.ID < 0 || item.IsNew || !item.IsValid)
                ThrowItemNotFound("AuditUserDefinedField1", item.Name);
            return item.ID;
        }

        /// <summary>
        /// Resolves a value of the second user-defined audit field by ID, then by name path, then
        /// by creating it. Any count other than one at the end throws.
        /// </summary>
        private static int GetLookupItemID(AuditUserDefinedField2Contract userDefinedField2Contract, IEnumerable<AuditUserDefinedField2Contract> references)
        {
            // Get list matching ID first
            var list = AuditUserDefinedField2LookupList.GetAuditUserDefinedField2LookupList(new OblaVo.Filters.Conditions.SimpleCondition("AuditUserDefinedField2.ID", OblaVo.Filters.Conditions.Operator.Equal, userDefinedField2Contract.ID));

            // Get list by full path description (using calculated path)
            if (list.Count == 0)
                list = AuditUserDefinedField2LookupList.GetAuditUserDefinedField2LookupList(new OblaVo.Filters.Conditions.SimpleCondition("AuditUserDefinedField2.CalculatedPath", OblaVo.Filters.Conditions.Operator.Equal, GetAuditUserDefinedField2Path(userDefinedField2Contract, references)));

            // If no item exists already create a new one
            if (list.Count == 0)
            {
                // Missing ancestors of this value are created first through CreateItem.
                var id = CreateItem(userDefinedField2Contract, references);
                var cond = new OblaVo.Filters.Conditions.Conjunction();
                cond.Add("AuditUserDefinedField2.ID", OblaVo.Filters.Conditions.Operator.Equal, id);
                list = AuditUserDefinedField2LookupList.GetAuditUserDefinedField2LookupList(cond);
            }

            // Throw exception if did not have one single list value
            if (list.Count == 1)
                return list[0].ID;
            else
                throw InvalidResultException("AuditUserDefinedField2", list.Count);
        }

        /// <summary>
        /// Builds the name path for the second user-defined field the same way as for the first.
        /// </summary>
        private static string GetAuditUserDefinedField2Path(AuditUserDefinedField2Contract contract, IEnumerable<AuditUserDefinedField2Contract> references)
        {
            if (!contract.ParentID.HasValue)
                return contract.Name;

            return string.Format("{0}\\{1}", GetAuditUserDefinedField2Path(references.Single(x => x.ID == contract.ParentID), references), contract.Name);
        }

        /// <summary>
        /// Saves a new value of the second user-defined field under the server ID of its resolved
        /// parent.
        /// </summary>
        private static int? CreateItem(AuditUserDefinedField2Contract contract, IEnumerable<AuditUserDefinedField2Contract> references)
        {
            int? parentId = contract.ParentID;
            if (parentId != null)
            {
                var parentContract = references.Single(x => x.ID == parentId);
                // Resolving the parent before saving means a chain is created root-first.
                parentId = GetLookupItemID(parentContract, references);
            }
            var item = AuditUserDefinedField2.NewAuditUserDefinedField2();
            item.Name = contract.Name ?? string.Empty;
            item.ParentID = parentId == null ? -1 : parentId.Value;
            item = (AuditUserDefinedField2)item.Save();

            // A save that leaves a negative ID, a new item or an invalid item is reported by
            // ThrowItemNotFound.
            if (item.ID < 0 || item.IsNew || !item.IsValid)
                ThrowItemNotFound("AuditUserDefinedField2", item.Name);
            return item.ID;
        }

    }
}
