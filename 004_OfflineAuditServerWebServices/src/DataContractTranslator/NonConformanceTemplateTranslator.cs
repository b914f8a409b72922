#region Using Directives

using System.Collections.Generic;
using System.Linq;
using OblaVo.Bacchus.BusinessObjects.Incidents;
using OblaVo.Bacchus.BusinessObjects.Occurrences;
using OblaVo.Bacchus.BusinessObjects.Occurrences.Classification;
using OfflineAudit.DataContracts.AuditService;

#endregion // Using Directives

namespace OfflineAudit.Server.WebServices.DataContractTranslator
{
    /// <summary>
    /// Maps incident templates to nonconformance finding template contracts and picks which
    /// templates to send.
    /// </summary>
    public class NonConformanceTemplateTranslator
    {
        /// <summary>
        /// Converts a business object to a DataContract
        /// </summary>
        /// <param name="template">The object to convert from</param>
        /// <returns>A populated data contract</returns>
        public static NonConformanceFindingTemplateContract FromBusinessObject(IncidentTemplate template)
        {
            // Manually map between non-related properties
            NonConformanceFindingTemplateContract contract = new NonConformanceFindingTemplateContract
                                         {
                                             ID = template.ID,
                                             OwnerPersonID = template.OwnerPersonID,
                                             StatusID = GetValidStatusIDForTemplate(template.StatusID),
                                             IsDefaultTemplate = template.IsDefaultTemplate,
                                             Title = template.Name,
                                             TargetDateOffsetDays = template.TargetDuration != -1 ? template.TargetDuration : (int?) null,
                                             IsAuditFindingTemplate = ((int) template.TemplateModule & (int) OccurrenceTemplateModules.Audit) ==
                                                                  (int) OccurrenceTemplateModules.Audit
                                         };
            

            // Find the source-values associated with this template
            contract = AssignSourceValues(contract, template);

            // StatusID has already been normalised, and TargetDuration -1 has been sent as null,
            // meaning no target offset.
            return contract;
        }

        // Updates old (pre-3.6) incident types, converting them to the supported "Requested 
        // Action" enumeration.
        private static int GetValidStatusIDForTemplate(int templateStatusID)
        {
            // Both of these statuses are replaced by Default, and every other status is passed
            // through unchanged.
            if(templateStatusID == (int) ClassificationTypeStatus.WithProposalID ||
                templateStatusID == (int) ClassificationTypeStatus.All)
            {
                // If it's 2 ("Withdraw Proposal") or -1 ("All"), change it to default
                return (int) ClassificationTypeStatus.Default;
            }

            // If we got here, the status ID is fine!
            return templateStatusID;
        } // private static int GetValidStatusIDForTemplate(int templateStatusID)

        /// <summary>
        /// Assigns the source values to a NonConformanceFindingTemplateContract based on the given template.
        /// </summary>
        /// <param name="contract">The contract to assign the source values to.</param>
        /// <param name="template">The incident template</param>
        /// <returns>A NonConformanceFindingTemplateContract complete with source values.</returns>
        private static NonConformanceFindingTemplateContract AssignSourceValues(NonConformanceFindingTemplateContract contract, IncidentTemplate template)
        {
            // Get a source IDs
            IEnumerable<IncidentTemplateAssignedSource> associatedSources = template.IncidentTemplateAssignedSourcesCollection.Cast<IncidentTemplateAssignedSource>();
            // These are the IDs of the assigned source types, and an empty collection gives an
            // empty list rather than null.
            List<int> sourceIDs = associatedSources.Select(source => source.IncidentSourceTypeID).ToList();
            contract.AssociatedSourceValues = sourceIDs;
            return contract;
        } // private static NonConformanceFindingTemplateContract AssignSourceValues(NonConformanceFindingTemplateContract contract, IncidentTemplate template)

        /// <summary>
        /// Converts a collection of IncidentTemplates towards their contracts
        /// </summary>
        /// <param name="list">The list of business objects</param>
        /// <returns>A list of data contracts</returns>
        public static IEnumerable<NonConformanceFindingTemplateContract> FromList(IncidentTemplateList list)
        {
            // A template is kept if it has the Audit module flag, has at least one assigned
            // source, or is the default template; all other templates are dropped. The result is
            // lazy, so the filter runs again each time it is enumerated.
            return list.Cast<IncidentTemplate>().Where(item =>
                // Keep audit finding templates
                ((int)item.TemplateModule & (int)OccurrenceTemplateModules.Audit) == (int)OccurrenceTemplateModules.Audit ||
                // or templates that have assigned sources
                item.IncidentTemplateAssignedSourcesCollection.Count > 0
                // OR if it's a default proposal template
                || item.IsDefaultTemplate).Select(FromBusinessObject);
        }
    } // public class NonConformanceTemplateTranslator
} // namespace
