/*
 * Converts audit scope items from the business objects to the wire contract. GetScopeItemType maps
 * each scope type by name, and GetScopeItem copies the ID and the planned and actual flags.
 */
using OblaVo.Bacchus.BusinessObjects.Audits;
using OfflineAudit.DataContracts.BusinessObjects;

namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    public static class ScopeItemTranslator
    {
        /// <summary>
        /// Types with no contract value become None.
        /// </summary>
        public static ScopeItemTypeContract GetScopeItemType(ScopeItemType type)
        {
            // Ten business types map one to one onto contract values of the same name, e.g.
            // ScopeItemType.Risk gives ScopeItemTypeContract.Risk. A type added to ScopeItemType
            // needs its own case here, or the client receives it as None.
            switch (type)
            {
                case ScopeItemType.AreaOfStandard: return ScopeItemTypeContract.AreaOfStandard;
                case ScopeItemType.Department: return ScopeItemTypeContract.Department;
                case ScopeItemType.Document: return ScopeItemTypeContract.Document;
                case ScopeItemType.OtherSubject: return ScopeItemTypeContract.OtherSubject;
                case ScopeItemType.Process: return ScopeItemTypeContract.Process;
                case ScopeItemType.Supplier: return ScopeItemTypeContract.Supplier;
                case ScopeItemType.ProductService: return ScopeItemTypeContract.ProductService;
                case ScopeItemType.Risk: return ScopeItemTypeContract.Risk;
                case ScopeItemType.HazardRegister: return ScopeItemTypeContract.HazardRegister;
                case ScopeItemType.AssetRegister: return ScopeItemTypeContract.AssetRegister;
                default: return ScopeItemTypeContract.None;
            }
        }

        /// <summary>
        /// The item's Type goes through GetScopeItemType, so an unmapped type reaches the client as
        /// None while the ID and both flags still pass unchanged.
        /// </summary>
        public static AuditScopeItemContract GetScopeItem(AuditScopeItem item)
        {
            return new AuditScopeItemContract
            {
                ScopeItemID = item.ID,
                ScopeItemType = GetScopeItemType(item.Type),
                IsPlanned = item.IsPlanned,
                IsActual = item.IsActual
            };
        }
    }
}
