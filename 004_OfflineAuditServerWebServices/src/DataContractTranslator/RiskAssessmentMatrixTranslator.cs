/*
 * Turns risk assessment matrix business objects into AuditService data contracts for the web
 * services. RiskAssessmentMatrixTranslator.FromBOList loads each matrix again by ID and hands it
 * to FromBO. FromBO copies the scalar fields, maps the status enum and derives UseMinPerspective.
 * It then passes each non-null child collection (X values, Y values, perspectives, cells,
 * perspective cells, results) to the matching translator class. Each child translator works the
 * same way: its public FromBOList walks the collection in enumeration order and builds a new list
 * through a private field-by-field FromBO. All members are static and share no state.
 */
using System.Collections.Generic;
using OblaVo.Bacchus.BusinessObjects.Occurrences;


namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    /// <summary>
    /// Maps matrix result bands, including their default action and colour, into result contracts.
    /// </summary>
    internal class RiskAssessmentMatrixResultTranslator
    {
        /// <summary>
        /// An empty collection gives an empty list. Items keep the collection's enumeration order.
        /// </summary>
        public static IEnumerable<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixResultContract> FromBOList(MatrixResultsCollection boResults)
        {
            List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixResultContract> results = new List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixResultContract>();

            foreach (MatrixResult boResult in boResults)
            {
                results.Add(FromBO(boResult));
            }

            return results;
        }
        private static OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixResultContract FromBO(MatrixResult boResult)
        {
            return new OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixResultContract()
            {
                ID = boResult.ID,
                Name = boResult.Name,
                Description = boResult.Description,
                SortOrder = boResult.SortOrder,
                DefaultActionID = boResult.DefaultActionID,
                DefaultActionName = boResult.DefaultActionName,
                Colour = boResult.Colour,
                IsDefaultBanding = boResult.IsDefaultBanding
            };
        }
    }
    /// <summary>
    /// Maps matrix perspectives into perspective contracts, copying ID, name, description and sort
    /// order.
    /// </summary>
    internal class RiskAssessmentMatrixPerspectiveTranslator
    {
        /// <summary>
        /// Produces one contract per perspective, in enumeration order.
        /// </summary>
        public static IEnumerable<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveContract> FromBOList(MatrixPerspectivesCollection boPerspectives)
        {
            List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveContract> perspectives = new List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveContract>();

            foreach (MatrixPerspective boPerspective in boPerspectives)
            {
                perspectives.Add(FromBO(boPerspective));
            }

            return perspectives;
        }
        private static OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveContract FromBO(MatrixPerspective boPerspective)
        {
            return new OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveContract()
            {
                ID = boPerspective.ID,
                Name = boPerspective.Name,
                Description = boPerspective.Description,
                SortOrder = boPerspective.SortOrder
            };
        }
    }
    /// <summary>
    /// Maps perspective cells, which link a perspective to a Y value, into perspective cell
    /// contracts.
    /// </summary>
    internal class RiskAssessmentMatrixPerspectiveCellTranslator
    {
        public static IEnumerable<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveCellContract> FromBOList(MatrixPerspectiveCellsCollection boPerspectiveCells)
        {
            List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveCellContract> perspectiveCells = new List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveCellContract>();

            foreach (MatrixPerspectiveCell boPerspectiveCell in boPerspectiveCells)
            {
                perspectiveCells.Add(FromBO(boPerspectiveCell));
            }

            return perspectiveCells;
        }
        private static OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveCellContract FromBO(MatrixPerspectiveCell boPerspectiveCell)
        {
            // The contract's MatrixYValueDescription is filled from the business object's Value
            // property, not from a description property.
            return new OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixPerspectiveCellContract()
            {
                ID = boPerspectiveCell.ID,
                MatrixPerspectiveID = boPerspectiveCell.MatrixPerspectiveID,
                MatrixPerspectiveName = boPerspectiveCell.MatrixPerspectiveName,
                MatrixPerspectiveDescription = boPerspectiveCell.MatrixPerspectiveDescription,
                MatrixYValueID = boPerspectiveCell.MatrixYValueID,
                MatrixYValueName = boPerspectiveCell.MatrixYValueName,
                MatrixYValueDescription = boPerspectiveCell.Value
            };
        }
    }
    /// <summary>
    /// Maps grid cells into cell contracts. Each cell carries its X value, its Y value, the result
    /// it resolves to, and both a CellValue and a DisplayValue.
    /// </summary>
    internal class RiskAssessmentMatrixCellTranslator
    {
        /// <summary>
        /// Produces one contract per cell, in enumeration order.
        /// </summary>
        public static IEnumerable<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixCellContract> FromBOList(MatrixCellsCollection boCells)
        {
            List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixCellContract> cells = new List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixCellContract>();

            foreach (MatrixCell boCell in boCells)
            {
                cells.Add(FromBO(boCell));
            }

            return cells;
        }
        private static OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixCellContract FromBO(MatrixCell boCell)
        {
            return new OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixCellContract()
            {
                ID = boCell.ID,
                MatrixXValueID = boCell.MatrixXValueID,
                MatrixXValueName = boCell.MatrixXValueName,
                MatrixXValueDescription = boCell.MatrixXValueDescription,
                MatrixYValueID = boCell.MatrixYValueID,
                MatrixYValueName = boCell.MatrixYValueName,
                MatrixYValueDescription = boCell.MatrixYValueDescription,
                MatrixResultID = boCell.MatrixResultID,
                MatrixResultName = boCell.MatrixResultName,
                CellValue = boCell.CellValue,
                DisplayValue = boCell.DisplayValue
            };
        }
    }
    /// <summary>
    /// Maps the Y axis values into Y value contracts, copying ID, name, description and sort order.
    /// </summary>
    internal class RiskAssessmentMatrixYValueTranslator
    {
        public static IEnumerable<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixYValueContract> FromBOList(MatrixYValuesCollection boYValues)
        {
            List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixYValueContract> yValues = new List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixYValueContract>();

            foreach (MatrixYValue boYValue in boYValues)
            {
                yValues.Add(FromBO(boYValue));
            }

            return yValues;
        }
        private static OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixYValueContract FromBO(MatrixYValue boYValue)
        {
            return new OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixYValueContract()
            {
                ID = boYValue.ID,
                Name = boYValue.Name,
                Description = boYValue.Description,
                SortOrder = boYValue.SortOrder
            };
        }
    }
    /// <summary>
    /// Maps the X axis values into X value contracts, copying ID, name, description and sort order.
    /// </summary>
    internal class RiskAssessmentMatrixXValueTranslator
    {
        public static IEnumerable<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixXValueContract> FromBOList(MatrixXValuesCollection boXValues)
        {
            List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixXValueContract> xValues = new List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixXValueContract>();

            foreach (MatrixXValue boXValue in boXValues)
            {
                xValues.Add(FromBO(boXValue));
            }

            return xValues;
        }
        private static OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixXValueContract FromBO(MatrixXValue boXValue)
        {
            return new OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixXValueContract()
            {
                ID = boXValue.ID,
                Name = boXValue.Name,
                Description = boXValue.Description,
                SortOrder = boXValue.SortOrder
            };
        }
    }
    /// <summary>
    /// Builds the top-level matrix contract, with its child collections converted by the
    /// translators above.
    /// </summary>
    internal class RiskAssessmentMatrixTranslator
    {
        /// <summary>
        /// Items in boMatrices supply only their ID. Each contract is built from the object that
        /// GetRiskAssessmentMatrix returns for that ID, so there is one load call per matrix in the
        /// list.
        /// </summary>
        public static IEnumerable<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixContract> FromBOList(RiskAssessmentMatrixList boMatrices)
        {
            List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixContract> matrices = new List<OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixContract>();
            foreach (RiskAssessmentMatrix boMatrix in boMatrices)
            {
                matrices.Add(FromBO(RiskAssessmentMatrix.GetRiskAssessmentMatrix((boMatrix as RiskAssessmentMatrix).ID)));
            }

            return matrices;
        }
        /// <summary>
        /// Public, so a single matrix that is already loaded can be converted directly without
        /// going through FromBOList.
        /// </summary>
        public static OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixContract FromBO(RiskAssessmentMatrix boMatrix)
        {
            OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixContract matrix = new OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixContract();
            matrix.ID = boMatrix.ID;
            matrix.Name = boMatrix.Name;
            matrix.Description = boMatrix.Description;
            matrix.Revision = boMatrix.Revision;
            matrix.Status = GetMatrixStatus(boMatrix.Status);
            matrix.XAxisTitle = boMatrix.XAxisTitle;
            matrix.YAxisTitle = boMatrix.YAxisTitle;
            // The names differ between the two sides. The contract's XRangeHighToLow comes from
            // RangeXHighToLow, and XBandingOrderHighToLow comes from XHighToLow. The Y pair below
            // follows the same pattern.
            matrix.XRangeHighToLow = boMatrix.RangeXHighToLow;
            matrix.XBandingOrderHighToLow = boMatrix.XHighToLow;
            matrix.YRangeHighToLow = boMatrix.RangeYHighToLow;
            matrix.YBandingOrderHighToLow = boMatrix.YHighToLow;
            // This is an exclusive-or of YHighToLow and RangeYHighToLow, true only when the two
            // flags differ. For example, YHighToLow false with RangeYHighToLow true gives true.
            // Both true, or both false, gives false.
            matrix.UseMinPerspective = ((!boMatrix.YHighToLow) && (boMatrix.RangeYHighToLow)) || ((boMatrix.YHighToLow) && (!boMatrix.RangeYHighToLow));
            // Each child collection is converted only when it is non-null. A null collection
            // leaves the matching contract property unassigned rather than set to an empty list.
            if (boMatrix.MatrixXValuesCollection != null)
                matrix.XValues = RiskAssessmentMatrixXValueTranslator.FromBOList(boMatrix.MatrixXValuesCollection);
            if (boMatrix.MatrixYValuesCollection != null)
                matrix.YValues = RiskAssessmentMatrixYValueTranslator.FromBOList(boMatrix.MatrixYValuesCollection);
            if (boMatrix.MatrixPerspectivesCollection != null)
                matrix.Perspectives = RiskAssessmentMatrixPerspectiveTranslator.FromBOList(boMatrix.MatrixPerspectivesCollection);
            if (boMatrix.MatrixCellsCollection != null)
                matrix.Cells= RiskAssessmentMatrixCellTranslator.FromBOList(boMatrix.MatrixCellsCollection);
            if (boMatrix.MatrixPerspectiveCellsCollection != null)
                matrix.PerspectiveCells = RiskAssessmentMatrixPerspectiveCellTranslator.FromBOList(boMatrix.MatrixPerspectiveCellsCollection);
            if (boMatrix.MatrixResultsCollection != null)
                matrix.Results = RiskAssessmentMatrixResultTranslator.FromBOList(boMatrix.MatrixResultsCollection);
            return matrix;
        }
        /// <summary>
        /// Converts the business status to the contract status. Active, Locked and Draft map by
        /// name.
        /// </summary>
        private static OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixStatusContract GetMatrixStatus(MatrixStatusEnum boStatus)
        {
            switch (boStatus)
            {
                case OblaVo.Bacchus.BusinessObjects.Occurrences.MatrixStatusEnum.Active:
                    return OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixStatusContract.Active;
                case OblaVo.Bacchus.BusinessObjects.Occurrences.MatrixStatusEnum.Locked:
                    return OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixStatusContract.Locked;
                case OblaVo.Bacchus.BusinessObjects.Occurrences.MatrixStatusEnum.Draft:
                    return OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixStatusContract.Draft;
                // Any other status value maps to New.
                default:
                    return OfflineAudit.DataContracts.AuditService.RiskAssessmentMatrixStatusContract.New;
            }
        }
    }
}
