/*
 * Maps lookup contracts sent by the offline audit client to the IDs of server-side lookup rows,
 * and creates rows that have no match. The kinds covered are incident source types, severities,
 * root causes, resolutions, fault categories, other subjects and product/services. Each kind has a
 * GetLookupItemID that searches its lookup list by the contract's ID, then by name or by
 * hierarchical path, and only then calls CreateItem and searches again by the new ID. For
 * tree-shaped kinds, CreateItem first resolves the parent through GetLookupItemID, so missing
 * ancestors are created from the root down before the child. Every resolver returns an ID only
 * when exactly one row matches, and otherwise throws the exception built by
 * InvalidResultException.
 */
namespace OfflineAudit.Server.WebServices.Helpers
{
	using System.Collections.Generic;
	using System.Linq;

	using OblaVo.Filters.Conditions;
	using OblaVo.Bacchus.BusinessObjects.Audits;
	using OblaVo.Bacchus.BusinessObjects.Common;
	using OblaVo.Bacchus.BusinessObjects.Incidents;
	using OfflineAudit.DataContracts.BusinessObjects;

	using IncidentResolution = OblaVo.Bacchus.BusinessObjects.Incidents.Resolution;
	using IncidentResolutionLookupList = OblaVo.Bacchus.BusinessObjects.Incidents.ResolutionLookupList;

	public partial class AuditProcessor
	{
		/// <summary>
		/// Source types have no name or path step: when the ID finds nothing, the item is created
		/// at once. The references collection supplies the parent contracts that CreateItem walks
		/// up through.
		/// </summary>
		private static int GetLookupItemID(NonConformanceSourceTypeContract sourceContract, IEnumerable<NonConformanceSourceTypeContract> references)
		{
			var results = IncidentSourceTypeLookupList.GetIncidentSourceTypeLookupList(new SimpleCondition("IncidentSourceType.ID", Operator.Equal, sourceContract.ID));
			if (results.Count == 0)
			{
				var itemID = CreateItem(sourceContract, references);
				// Searching again by the saved ID checks that the new row can be read back through
				// the lookup list before its ID is used.
				results = IncidentSourceTypeLookupList.GetIncidentSourceTypeLookupList(new Conjunction { { "IncidentSourceType.ID", Operator.Equal, itemID } });
			}
			// Zero matches after creation and more than one match both reach the throw below.
			if (results.Count == 1)
				return results[0].ID;
			throw InvalidResultException("Severity", results.Count);
		}

		private static int? CreateItem(NonConformanceSourceTypeContract contract, IEnumerable<NonConformanceSourceTypeContract> references)
		{
			var parentID = contract.ParentID;
			if (parentID != null)
			{
				// Single throws when the parent is missing from references or is listed twice, so
				// references must hold each ancestor exactly once.
				var parentContract = references.Single(o => o.ID == parentID);
				// The parent's contract ID is replaced by its server ID, and the parent is created
				// first if needed. For a chain A → B → C where only A exists, resolving C creates
				// B, then C.
				parentID = GetLookupItemID(parentContract, references);
			}
			var newItem = IncidentSourceType.NewIncidentSourceType();
			newItem.Name = contract.Name ?? string.Empty;
			// A root item is saved with ParentID -1.
			newItem.ParentID = parentID ?? -1;
			// Save hands back an object that is cast to the entity type, and later checks read the
			// returned instance.
			newItem = (IncidentSourceType)newItem.Save();
			// A negative ID, an item still marked new or an item that fails validation means the
			// save gave no usable row; ThrowItemNotFound is then called with the kind and the
			// name.
			if (newItem.ID < 0 || newItem.IsNew || !newItem.IsValid)
				ThrowItemNotFound("IncidentSourceType", newItem.Name);
			return newItem.ID;
		}

		/// <summary>
		/// Severities are flat, so the second search matches on the exact Name instead of on a
		/// path.
		/// </summary>
		private static int GetLookupItemID(SeverityContract severityContract)
		{
			var results = SeverityLookupList.GetSeverityLookupList(new SimpleCondition("Severity.ID", Operator.Equal, severityContract.ID));
			if (results.Count == 0)
			{
				results = SeverityLookupList.GetSeverityLookupList(new SimpleCondition("Severity.Name", Operator.Equal, severityContract.Name));
				if (results.Count == 0)
				{
					// Creation happens only when neither the ID nor the name matched, so an
					// existing severity with the same name is reused.
					var itemID = CreateItem(severityContract);
					results = SeverityLookupList.GetSeverityLookupList(new Conjunction { { "Severity.ID", Operator.Equal, itemID } });
				}
			}
			if (results.Count == 1)
				return results[0].ID;
			throw InvalidResultException("Severity", results.Count);
		}

		private static int? CreateItem(SeverityContract contract)
		{
			var newItem = Severity.NewSeverity();
			newItem.Name = contract.Name ?? string.Empty;
			// The item is saved with only its Name set, which is empty when the contract has none.
			newItem = (Severity)newItem.Save();
			if (newItem.ID < 0 || newItem.IsNew || !newItem.IsValid)
				ThrowItemNotFound("Severity", newItem.Name);
			return newItem.ID;
		}

		/// <summary>
		/// Lookup order is ID, then CalculatedPath, then create. Matching by path lets a client
		/// item whose ID differs from the server's map onto the row at the same place in the tree.
		/// </summary>
		private static int GetLookupItemID(RootCauseContract rootCauseContract, IEnumerable<RootCauseContract> references)
		{
			var results = RootCauseLookupList.GetRootCauseLookupList(new SimpleCondition("RootCause.ID", Operator.Equal, rootCauseContract.ID));
			if (results.Count == 0)
			{
				// The path is built from the contract and its ancestors in references, so every
				// ancestor must be present even when the ID search would have been enough.
				results = RootCauseLookupList.GetRootCauseLookupList(new SimpleCondition("RootCause.CalculatedPath", Operator.Equal, GetRootCausePath(rootCauseContract, references)));
				if (results.Count == 0)
				{
					var itemID = CreateItem(rootCauseContract, references);
					results = RootCauseLookupList.GetRootCauseLookupList(new Conjunction { { "RootCause.ID", Operator.Equal, itemID } });
				}
			}
			if (results.Count == 1)
				return results[0].ID;
			throw InvalidResultException("RootCause", results.Count);
		}

		/// <summary>
		/// Builds the path by recursing to the root and joining names with a backslash: root "X",
		/// child "Y", grandchild "Z" gives "X\Y\Z". Every ParentID chain must end at a contract
		/// whose ParentID is null.
		/// </summary>
		private static string GetRootCausePath(RootCauseContract contract, IEnumerable<RootCauseContract> references)
		{
			return contract.ParentID == null
				? contract.Name
				: string.Format("{0}\\{1}", GetRootCausePath(references.Single(f => f.ID == contract.ParentID), references), contract.Name);
		}

		/// <summary>
		/// A parent ID that is set is resolved before the child is saved, so the child's ParentID
		/// always refers to a server row.
		/// </summary>
		private static int? CreateItem(RootCauseContract contract, IEnumerable<RootCauseContract> references)
		{
			var parentID = contract.ParentID;
			if (parentID != null)
			{
				var parentContract = references.Single(o => o.ID == parentID);
				parentID = GetLookupItemID(parentContract, references);
			}
			var newItem = RootCause.NewRootCause();
			newItem.Name = contract.Name ?? string.Empty;
			newItem.ParentID = parentID ?? -1;
			newItem = (RootCause)newItem.Save();
			if (newItem.ID < 0 || newItem.IsNew || !newItem.IsValid)
				ThrowItemNotFound("RootCause", newItem.Name);
			return newItem.ID;
		}

		/// <summary>
		/// Uses the same ID, then path, then create order as root causes, against the resolution
		/// lookup list.
		/// </summary>
		private static int GetLookupItemID(ResolutionContract resolutionContract, IEnumerable<ResolutionContract> references)
		{
			var results = IncidentResolutionLookupList.GetResolutionLookupList(new SimpleCondition("Resolution.ID", Operator.Equal, resolutionContract.ID));
			if (results.Count == 0)
			{
				// The path is compared against Resolution.CalculatedPath and is built with
				// GetResolutionPath.
				results = IncidentResolutionLookupList.GetResolutionLookupList(new SimpleCondition("Resolution.CalculatedPath", Operator.Equal, GetResolutionPath(resolutionContract, references)));
				if (results.Count == 0)
				{
					var itemID = CreateItem(resolutionContract, references);
					results = IncidentResolutionLookupList.GetResolutionLookupList(new Conjunction { { "Resolution.ID", Operator.Equal, itemID } });
				}
			}
			if (results.Count == 1)
				return results[0].ID;
			throw InvalidResultException("Resolution", results.Count);
		}

		/// <summary>
		/// Same backslash join as GetRootCausePath, walking the resolution references.
		/// </summary>
		private static string GetResolutionPath(ResolutionContract contract, IEnumerable<ResolutionContract> references)
		{
			return contract.ParentID == null
				? contract.Name
				: string.Format("{0}\\{1}", GetResolutionPath(references.Single(f => f.ID == contract.ParentID), references), contract.Name);
		}

		/// <summary>
		/// Recursion through GetLookupItemID means a parent found by path is reused and is not
		/// created again.
		/// </summary>
		private static int? CreateItem(ResolutionContract contract, IEnumerable<ResolutionContract> references)
		{
			var parentID = contract.ParentID;
			if (parentID != null)
			{
				var parentContract = references.Single(o => o.ID == parentID);
				parentID = GetLookupItemID(parentContract, references);
			}
			var newItem = IncidentResolution.NewResolution();
			newItem.Name = contract.Name ?? string.Empty;
			newItem.ParentID = parentID ?? -1;
			newItem = (IncidentResolution)newItem.Save();
			if (newItem.ID < 0 || newItem.IsNew || !newItem.IsValid)
				ThrowItemNotFound("Resolution", newItem.Name);
			return newItem.ID;
		}

		/// <summary>
		/// Same ID, then path, then create order, applied to fault categories.
		/// </summary>
		private static int GetLookupItemID(FaultCategoryContract faultCategoryContract, IEnumerable<FaultCategoryContract> references)
		{
			var results = FaultCategoryLookupList.GetFaultCategoryLookupList(new SimpleCondition("FaultCategory.ID", Operator.Equal, faultCategoryContract.ID));
			if (results.Count == 0)
			{
				results = FaultCategoryLookupList.GetFaultCategoryLookupList(new SimpleCondition("FaultCategory.CalculatedPath", Operator.Equal, GetFaultCategoryPath(faultCategoryContract, references)));
				if (results.Count == 0)
				{
					var itemID = CreateItem(faultCategoryContract, references);
					results = FaultCategoryLookupList.GetFaultCategoryLookupList(new Conjunction { { "FaultCategory.ID", Operator.Equal, itemID } });
				}
			}
			if (results.Count == 1)
				return results[0].ID;
			throw InvalidResultException("OtherSubject", results.Count);
		}

		/// <summary>
		/// Joins fault category names from the root down with backslashes.
		/// </summary>
		private static string GetFaultCategoryPath(FaultCategoryContract contract, IEnumerable<FaultCategoryContract> references)
		{
			return contract.ParentID == null
				? contract.Name
				: string.Format("{0}\\{1}", GetFaultCategoryPath(references.Single(f => f.ID == contract.ParentID), references), contract.Name);
		}

		/// <summary>
		/// The parent is resolved first, then the new fault category is saved with the parent's
		/// server ID, or -1 when it is a root.
		/// </summary>
		private static int? CreateItem(FaultCategoryContract contract, IEnumerable<FaultCategoryContract> references)
		{
			var parentID = contract.ParentID;
			if (parentID != null)
			{
				var parentContract = references.Single(o => o.ID == parentID);
				parentID = GetLookupItemID(parentContract, references);
			}
			var newItem = FaultCategory.NewFaultCategory();
			newItem.Name = contract.Name ?? string.Empty;
			newItem.ParentID = parentID ?? -1;
			newItem = (FaultCategory)newItem.Save();
			if (newItem.ID < 0 || newItem.IsNew || !newItem.IsValid)
				ThrowItemNotFound("FaultFategory", newItem.Name);
			return newItem.ID;
		}

		/// <summary>
		/// Same resolution order, applied to other subjects.
		/// </summary>
		private static int GetLookupItemID(OtherSubjectContract otherSubjectContract, IEnumerable<OtherSubjectContract> references)
		{
			var results = OtherSubjectLookupList.GetOtherSubjectLookupList(new SimpleCondition("OtherSubject.ID", Operator.Equal, otherSubjectContract.ID));
			if (results.Count == 0)
			{
				results = OtherSubjectLookupList.GetOtherSubjectLookupList(new SimpleCondition("OtherSubject.CalculatedPath", Operator.Equal, GetOtherSubjectPath(otherSubjectContract, references)));
				if (results.Count == 0)
				{
					var itemID = CreateItem(otherSubjectContract, references);
					results = OtherSubjectLookupList.GetOtherSubjectLookupList(new Conjunction { { "OtherSubject.ID", Operator.Equal, itemID } });
				}
			}
			if (results.Count == 1)
				return results[0].ID;
			throw InvalidResultException("OtherSubject", results.Count);
		}

		/// <summary>
		/// Joins other subject names from the root down with backslashes.
		/// </summary>
		private static string GetOtherSubjectPath(OtherSubjectContract contract, IEnumerable<OtherSubjectContract> references)
		{
			return contract.ParentID == null
				? contract.Name
				: string.Format("{0}\\{1}", GetOtherSubjectPath(references.Single(f => f.ID == contract.ParentID), references), contract.Name);
		}

		/// <summary>
		/// The parent is resolved first, and the item is then saved and checked in the same way as
		/// the other kinds.
		/// </summary>
		private static int? CreateItem(OtherSubjectContract contract, IEnumerable<OtherSubjectContract> references)
		{
			var parentID = contract.ParentID;
			if (parentID != null)
			{
				var parentContract = references.Single(o => o.ID == parentID);
				parentID = GetLookupItemID(parentContract, references);
			}
			var newItem = OtherSubject.NewOtherSubject();
			newItem.Name = contract.Name ?? string.Empty;
			newItem.ParentID = parentID ?? -1;
			newItem = (OtherSubject)newItem.Save();
			if (newItem.ID < 0 || newItem.IsNew || !newItem.IsValid)
				ThrowItemNotFound("OtherSubject", newItem.Name);
			return newItem.ID;
		}

		/// <summary>
		/// Searches ProductServiceView fields, not a table named after the entity type. The
		/// resolution order is the same as for the other tree-shaped kinds.
		/// </summary>
		private static int GetLookupItemID(ProductServiceContract productServiceContract, IEnumerable<ProductServiceContract> references)
		{
			var results = ProductServiceLookupList.GetProductServiceLookupList(new SimpleCondition("ProductServiceView.ID", Operator.Equal, productServiceContract.ID));
			if (results.Count == 0)
			{
				results = ProductServiceLookupList.GetProductServiceLookupList(new SimpleCondition("ProductServiceView.CalculatedPath", Operator.Equal, GetProductServicePath(productServiceContract, references)));
				if (results.Count == 0)
				{
					var itemID = CreateItem(productServiceContract, references);
					// The re-read also goes through ProductServiceView, so a newly saved
					// product/service must appear in that view to be returned.
					results = ProductServiceLookupList.GetProductServiceLookupList(new Conjunction { { "ProductServiceView.ID", Operator.Equal, itemID } });
				}
			}
			if (results.Count == 1)
				return results[0].ID;
			throw InvalidResultException("ProductService", results.Count);
		}

		/// <summary>
		/// Joins product/service names from the root down with backslashes, for comparison with
		/// ProductServiceView.CalculatedPath.
		/// </summary>
		private static string GetProductServicePath(ProductServiceContract contract, IEnumerable<ProductServiceContract> references)
		{
			return contract.ParentID == null
				? contract.Name
				: string.Format("{0}\\{1}", GetProductServicePath(references.Single(f => f.ID == contract.ParentID), references), contract.Name);
		}

		/// <summary>
		/// The parent is resolved or created before the child, and roots are saved with ParentID
		/// -1.
		/// </summary>
		private static int? CreateItem(ProductServiceContract contract, IEnumerable<ProductServiceContract> references)
		{
			var parentID = contract.ParentID;
			if (parentID != null)
			{
				var parentContract = references.Single(o => o.ID == parentID);
				parentID = GetLookupItemID(parentContract, references);
			}
			var newItem = ProductService.NewProductService();
			newItem.Name = contract.Name ?? string.Empty;
			newItem.ParentID = parentID ?? -1;
			newItem = (ProductService)newItem.Save();
			// The error passes "Product / Service" as the kind, along with the item's name.
			if (newItem.ID < 0 || newItem.IsNew || !newItem.IsValid)
				ThrowItemNotFound("Product / Service", newItem.Name);
			return newItem.ID;
		}
	}
}
