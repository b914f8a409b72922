/*
 * Registers AutoMapper mappings from business objects to security DTOs for administration,
 * occurrences, documents and incidents, all through the static Mapper configuration. Map is the
 * single entry point and calls one private method per area; each method only calls CreateMap. Most
 * of the custom member rules wrap a source collection in Cast<T>, so that AutoMapper sees a typed
 * element sequence and can apply the element map that is also registered here. Members with no
 * ForMember rule are matched by AutoMapper's name conventions.
 */
using System.Linq;
using AutoMapper;
using OblaVo.Bacchus.BusinessObjects.Incidents;
using OblaVo.Bacchus.Security.DTO.Incidents;
using OblaVo.Bacchus.Security.DTO.NonConformance;
using OblaVo.Bacchus.Security.DTO.Occurrences;
using OblaVo.Bacchus.Security.DTO.Admin;

namespace OfflineAudit.Server.WebServices.Helpers
{
    /// <summary>
    /// The class holds no state; everything it does goes into AutoMapper's static configuration.
    /// </summary>
    public class SecurityUnitOfWorkMappings
    {
        /// <summary>
        /// Must run before any Mapper.Map call for these types, because the static API cannot map a
        /// type pair that has no registered map.
        /// </summary>
        public static void Map()
        {

            MapAdmin();
            MapIncidents();
            MapOccurrences();
            MapDocuments();
            MapNonConformances();
        }


        /// <summary>
        /// Maps permissions, static and dynamic roles, user accounts, their link objects,
        /// departments and deputies.
        /// </summary>
        private static void MapAdmin()
        {
            // Condition and StateDef have different names, so convention cannot pair them and the
            // explicit MapFrom supplies the value.
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.Permission, PermissionDTO>()
                .ForMember(dest => dest.Condition, opt => opt.MapFrom(src => src.StateDef));

            // Each Cast<T> is deferred and only runs when AutoMapper enumerates the collection. If
            // an element is not of the named type, enumeration throws InvalidCastException. The
            // resulting element types are covered by the StaticRoleUserAccount, Permission and
            // StaticRoleStaticRole maps below and above.
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.StaticRole, StaticRoleDTO>()
              .ForMember(dest => dest.UserAccounts, opt => opt.MapFrom(src => src.UserAccounts.Cast<OblaVo.Bacchus.BusinessObjects.Administration.StaticRoleUserAccount>()))
              .ForMember(dest => dest.Permissions, opt => opt.MapFrom(src => src.Permissions.Cast<OblaVo.Bacchus.BusinessObjects.Administration.Permission>()))
              .ForMember(dest => dest.ParentStaticRoles, opt => opt.MapFrom(src => src.StaticRoles.Cast<OblaVo.Bacchus.BusinessObjects.Administration.StaticRoleStaticRole>()));

            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.StaticRoleUserAccount, StaticRoleUserDTO>();

            // Deputies is filled from the source member spelled Deputys. Without this rule the
            // name mismatch would leave Deputies unmapped.
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.UserAccount, UserAccountDTO>()
                .ForMember(dest => dest.StaticRoles, opt => opt.MapFrom(src => src.StaticRoles.Cast<OblaVo.Bacchus.BusinessObjects.Administration.UserStaticRole>()))
                .ForMember(dest => dest.Permissions, opt => opt.MapFrom(src => src.Permissions.Cast<OblaVo.Bacchus.BusinessObjects.Administration.Permission>()))
                .ForMember(dest => dest.Deputies, opt => opt.MapFrom(src => src.Deputys.Cast<OblaVo.Bacchus.BusinessObjects.Administration.Deputy>()));
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.UserStaticRole, UserStaticRoleDTO>();

            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.StaticRoleStaticRole, ParentStaticRoleDTO>();

            // SecurableObjectType is converted by a direct cast to the Security.Common enum, so
            // the underlying value carries over unchanged, whatever enum member it matches.
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.DynamicRole, DynamicRoleDTO>()
                          .ForMember(dest => dest.Permissions, opt => opt.MapFrom(src => src.Permissions.Cast<OblaVo.Bacchus.BusinessObjects.Administration.Permission>()))
                          .ForMember(dest => dest.ObjectType, opt => opt.MapFrom(src => (OblaVo.Bacchus.Security.Common.SecurableObjectType)src.SecurableObjectType));

            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.UserStaticRole, UserStaticRoleDTO>();

            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Common.Department, DepartmentDTO>();

            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Administration.Deputy, DeputyDTO>();
        }


        /// <summary>
        /// These maps use the Occurrences business types, while the Incident types in the imported
        /// namespace are mapped in MapNonConformances.
        /// </summary>
        private static void MapIncidents()
        {
           Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Occurrences.OccurrenceIncident, OccurrenceIncidentDTO>();
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Occurrences.OccurrenceIncidentStage, OccurrenceIncidentStageDTO>();
           Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Occurrences.OccurrenceIncidentNote, OccurrenceIncidentNoteDTO>();
           Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Occurrences.OccurrenceIncidentRiskAssessment, OccurrenceIncidentRiskAssessmentDTO>();
           Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Occurrences.OccurrenceIncidentAction, OccurrenceIncidentActionDTO>();
        }

        /// <summary>
        /// Only the top-level Occurrence map is declared here, and all of its members are resolved
        /// by convention.
        /// </summary>
        private static void MapOccurrences()
        {
           Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Occurrences.Occurrence, OccurrenceDTO>();
        }

        /// <summary>
        /// Document types are fully qualified both ways because neither the business nor the DTO
        /// Documents namespace is imported.
        /// </summary>
        private static void MapDocuments()
        {
           // Each of the seven child collections is renamed from its ...Collection source and cast
           // to its element type. The element maps follow in this method.
           Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.Document, OblaVo.Bacchus.Security.DTO.Documents.DocumentDTO>()
               .ForMember(dest => dest.Actions, opt => opt.MapFrom(src => src.DocumentActionsCollection.Cast<OblaVo.Bacchus.BusinessObjects.Documents.DocumentAction>()))
               .ForMember(dest => dest.Notes, opt => opt.MapFrom(src => src.DocumentNotesCollection.Cast<OblaVo.Bacchus.BusinessObjects.Documents.DocumentNote>()))
               .ForMember(dest => dest.ChangeRequests, opt => opt.MapFrom(src => src.ChangeRequestsCollection.Cast<OblaVo.Bacchus.BusinessObjects.Documents.ChangeRequest>()))
               .ForMember(dest => dest.Reviews, opt => opt.MapFrom(src => src.DocumentReviewsCollection.Cast<OblaVo.Bacchus.BusinessObjects.Documents.DocumentReview>()))
               .ForMember(dest => dest.ApprovalCycles, opt => opt.MapFrom(src => src.ApprovalCyclesCollection.Cast<OblaVo.Bacchus.BusinessObjects.Documents.ApprovalCycle>()))
               .ForMember(dest => dest.CopyHolders, opt => opt.MapFrom(src => src.CopyHoldersCollection.Cast<OblaVo.Bacchus.BusinessObjects.Documents.CopyHolder>()))
               .ForMember(dest => dest.DocumentDepartments, opt => opt.MapFrom(src => src.DocumentRelatedDepartmentsCollection.Cast<OblaVo.Bacchus.BusinessObjects.Documents.DocumentRelatedDepartment>()));

            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.DocumentAction, OblaVo.Bacchus.Security.DTO.Documents.DocumentActionDTO>();
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.DocumentNote, OblaVo.Bacchus.Security.DTO.Documents.DocumentNoteDTO>();
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.DocumentReview, OblaVo.Bacchus.Security.DTO.Documents.DocumentReviewDTO>();

            // Unlike the other collection rules, this one materialises the cast with ToList. The
            // sequence is therefore enumerated, and any bad element throws, while the member is
            // being resolved.
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.ApprovalCycle, OblaVo.Bacchus.Security.DTO.Documents.ApprovalCycleDTO>()
                .ForMember(dest => dest.ApprovalItems, opt => opt.MapFrom(src => src.ApprovalItemsCollection.Cast<OblaVo.Bacchus.BusinessObjects.Documents.ApprovalItem>().ToList()));
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.ApprovalItem, OblaVo.Bacchus.Security.DTO.Documents.ApprovalItemDTO>();

            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.ChangeRequest, OblaVo.Bacchus.Security.DTO.Documents.ChangeRequestDTO>();
            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.CopyHolder, OblaVo.Bacchus.Security.DTO.Documents.CopyHolderDTO>();

            Mapper.CreateMap<OblaVo.Bacchus.BusinessObjects.Documents.DocumentRelatedDepartment, OblaVo.Bacchus.Security.DTO.Documents.DocumentDepartmentDTO>();
        }

        /// <summary>
        /// Maps Incident from the imported BusinessObjects.Incidents namespace, together with its
        /// notes, its stages and the actions of each stage.
        /// </summary>
        private static void MapNonConformances()
        {
            // Notes and Stages come from differently named collection members, so both need
            // explicit rules.
            Mapper.CreateMap<Incident, IncidentDTO>()
                .ForMember(dest => dest.Notes, opt => opt.MapFrom(src => src.IncidentNotesCollection.Cast<IncidentNote>()))
                .ForMember(dest => dest.Stages, opt => opt.MapFrom(src => src.IncidentStagesCollection.Cast<IncidentStage>()));

            Mapper.CreateMap<IncidentNote, IncidentNoteDTO>();

            // Stage actions form a third level of nesting. The IncidentStageAction map is needed
            // for these elements to be converted.
            Mapper.CreateMap<IncidentStage, IncidentStageDTO>()
                .ForMember(dest => dest.Actions, opt => opt.MapFrom(src => src.IncidentStageActionsCollection.Cast<IncidentStageAction>()));

            Mapper.CreateMap<IncidentStageAction, IncidentStageActionDTO>();
        }


    }
}
