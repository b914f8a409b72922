using OblaVo.Bacchus.BusinessObjects.Audits;
using OblaVo.Bacchus.BusinessObjects.Common;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.Server.Resources;
using OfflineAudit.Server.WebServices.Exceptions;
using System.Collections.Generic;
using System.Linq;

namespace OfflineAudit.Server.WebServices.Helpers
{
  public partial class AuditProcessor
  {
    #region Declarations

    private const string RaisedFromQuestionIDKey = @"RaisedFromQuestionID";

    private readonly AuthenticatedServiceSession mSession;

    private Audit mResultantAudit;
    /// <summary>
    /// These lists are returned directly by the properties and the result contract, so they keep
    /// growing if one processor handles more than one upload.
    /// </summary>
    private readonly List<string> mNewIncidents = new List<string>();
    private readonly List<string> mNewOccurrenceIncidents = new List<string>();
    private readonly List<string> mBrokenRules = new List<string>();

    private Dictionary<int, int> mChecklistIDs = new Dictionary<int, int>();   // maps Audit Checklist line ids to OccurrenceIncidentTemplateIDs (Key:AuditChecklistID, Value:OccurrenceIncidentTemplateID
    private Dictionary<int, int> mQuestionIDs = new Dictionary<int, int>();   // maps Audit Checklist Question line ids to QuestionIDs (Key:AuditChecklistQuestionID, Value:QuestionID
    private Dictionary<int, string> mOldQuestionNumbers = new Dictionary<int, string>(); // maps Questions to their Question numbers   (Key:AuditChecklistQuestionID, Value:QuestionNumber
    private Dictionary<int, string> mChecklistTitle = new Dictionary<int, string>(); // (Key:AuditChecklistID, Value:Checklist Name
    #endregion

    public AuditProcessor(AuthenticatedServiceSession session)
    {
      mSession = session;
    }

    public IEnumerable<string> CreatedIncidents
    {
      get { return mNewIncidents; }
    }

    public IEnumerable<string> CreatedOccurrenceIncidents
    {
      get { return mNewOccurrenceIncidents; }
    }

    public IEnumerable<string> BrokenRules
    {
      get
      {
        return mBrokenRules;
      }
    }

    public Audit ResultantAudit
    {
      get { return mResultantAudit; }
      private set { mResultantAudit = value; }
    }

    private void CheckAuditPermissionsAndStatus(Audit audit, AuditContract auditContract)
    {
      // A negative ID marks an audit that could not be loaded. Return early so that the
      // permission, status and checkout checks never run against it.
      if (((BacchusBusinessBase)audit).ID < 0)
      {
        mBrokenRules.Add(@"The audit no longer exists in QPulse");
        return;
      }

      if (!IdentityHelper.UserHasPermission(SecurableCommandID.AuditsModuleAccess))
      {
        mBrokenRules.Add(string.Format(AuthenticationErrorMessages.UploadFailedAuditModuleAccessRequired, audit.Title));
      }

      // Write and read rights may come from the user's role or from the audit's own extended
      // security; either one is enough.
      if (!IdentityHelper.UserHasPermission(SecurableCommandID.FullAuditWrite) 
        && !audit.ExtendedSecurityInfo.Contains(SecurableCommandID.FullAuditWrite))
      {
         mBrokenRules.Add(string.Format(AuthenticationErrorMessages.UploadFailedAuditEditRequired, audit.Title));
      }

      if (!IdentityHelper.UserHasPermission(SecurableCommandID.FullAuditRead)
        && !audit.ExtendedSecurityInfo.Contains(SecurableCommandID.FullAuditRead))
      {
        mBrokenRules.Add(string.Format(AuthenticationErrorMessages.UploadFailedAuditReadRequired, audit.Title));
      }

      if (audit.StatusID == AuditStatus.Closed)
        mBrokenRules.Add(string.Format(AuthenticationErrorMessages.UploadFailedAuditClosed, audit.Title));

      if (audit.StatusID == AuditStatus.FindingsComplete)
        mBrokenRules.Add(string.Format(AuthenticationErrorMessages.UploadFailedFindingsComplete, audit.Title));

      // SingleOrDefault throws if more than one checkout has this key for the current user. Only
      // the uploader's own checkout counts, so a checkout held by another user is reported as not
      // checked out.
      var auditCheckout = audit.AuditCheckoutsCollection.Cast<AuditCheckout>()
        .SingleOrDefault(c => c.CheckoutKey == auditContract.CheckoutIdentifier && c.SecurityID == mSession.UserID);

      // Check-in happens on the business object even when earlier checks have already failed;
      // nothing here saves it, because ProcessAudit only continues when no rules are broken.
      if (auditCheckout != null)
        audit.CheckInAudit(auditCheckout.CheckoutKey);
      else
        mBrokenRules.Add(string.Format(AuthenticationErrorMessages.UploadFailedAuditNotCheckedOut, audit.Title));
    }

    public UploadAuditResultContract ProcessAudit(AuditContract auditContract, bool save, List<Mapping.AuditChecklistQuestionMapping> checklistQuestionMapping)
    {
      var existingAuditBO = Audit.GetAudit(auditContract.ID);

      CheckAuditPermissionsAndStatus(existingAuditBO, auditContract);

      var result = new UploadAuditResultContract();

      // Merging starts only when every permission, status and checkout rule passed; otherwise the
      // result carries just those messages and Successful stays false.
      if (mBrokenRules.Count == 0)
      {
        var auditBO = ProcessAudit(existingAuditBO, auditContract, save, checklistQuestionMapping);

        if (save)
        {
          // Save returns a new instance, so the mapping must be updated from the saved object,
          // whose question IDs are now set.
          auditBO = (Audit)auditBO.Save();
          UpdateChecklistMappingId(checklistQuestionMapping, auditBO);
        }
        else
        {
          // Without a save, rules are checked explicitly so that IsValid and the broken rules
          // reflect the merged data.
          auditBO.CheckAllRules();
        }

        if (!auditBO.IsValid)
        {
          var brokenRules = auditBO.GetAllBrokenRules();

          foreach (CSLA.BrokenRules.Rule rule in brokenRules)
          {
            mBrokenRules.Add(rule.Description);
          }
        }

        // Findings are raised from the contract against the audit as it was loaded, and only when
        // the merged audit is valid.
        if (auditBO.IsValid)
        {
          // nonconformances
          ProcessIncidentFindings(auditContract, existingAuditBO, save);
          ProcessOccurrenceIncidentFindings(auditContract, existingAuditBO, save);
          result.Successful = true;
        }

        ResultantAudit = auditBO;
      }

      result.BrokenRules = mBrokenRules;
      result.NCsCreated = mNewIncidents;
      result.OccurrenceIncidentsCreated = mNewOccurrenceIncidents;

      return result;
    }

    /// <summary>
    /// Update the checklistQuestionMapping list to indicate the new AuditChecklistQuestion Id added to the AuditChecklist in the Audit Business object.
    /// </summary>
    /// <param name="checklistQuestionMapping"></param>
    /// <param name="audit"></param>
    private void UpdateChecklistMappingId(List<Mapping.AuditChecklistQuestionMapping> checklistQuestionMapping, Audit audit)
    {
      if (checklistQuestionMapping != null && audit.AuditChecklistsCollection != null)
      {
        foreach (var checklistQuestionMap in checklistQuestionMapping)
        {
          IEnumerable<AuditChecklist> checklists;

          // Look for a checklist that has the id that was assigned to the checklist when it was processed (and added to Audit Business Object).
          checklists = audit.AuditChecklistsCollection.Cast<AuditChecklist>().Where(cl => ((CSLA.Core.BusinessListBase)audit.AuditChecklistsCollection).IndexOf(cl) == checklistQuestionMap.NewChecklistIdIndex);

          if (checklists.Any())
          {
            var checklist = checklists.First();
            IEnumerable<AuditChecklistQuestion> questions;

            // Look for a question that has the id that was assigned to the question when it was processed (and added to Audit Business Object).
            questions =
              checklist.AuditChecklistQuestionsCollection.Cast<AuditChecklistQuestion>()
                .Where(q => ((CSLA.Core.BusinessListBase)checklist.AuditChecklistQuestionsCollection).IndexOf(q) == checklistQuestionMap.NewChecklistQuestionIdIndex);

            if (questions.Any())
            {
              var question = questions.First();
              checklistQuestionMap.NewChecklistQuestionId = question.ID;
            }
          }
        }
      }
    }

    private Audit ProcessAudit(Audit auditBusinessObject, AuditContract auditContract, bool save, List<Mapping.AuditChecklistQuestionMapping> checklistQuestionMapping)
    {
      // Each step returns the audit it was given. The order matters: checklists are merged before
      // findings, which may refer to checklist questions.
      auditBusinessObject = ProcessSimpleFields(auditContract, auditBusinessObject);
      auditBusinessObject = ProcessAuditors(auditContract, auditBusinessObject);
      auditBusinessObject = ProcessAuditees(auditContract, auditBusinessObject);
      auditBusinessObject = ProcessChecklists(auditContract, auditBusinessObject, checklistQuestionMapping);
      auditBusinessObject = ProcessNotes(auditContract, auditBusinessObject);
      auditBusinessObject = ProcessScopeItems(auditContract, auditBusinessObject);
      auditBusinessObject = ProcessFindings(auditContract, auditBusinessObject, save);
      auditBusinessObject = ProcessAttachments(auditContract, auditBusinessObject);
      return auditBusinessObject;
    }

    private static Audit ProcessAuditees(AuditContract auditContract, Audit auditBusinessObject)
    {
      // Get all the auditees
      var auditees =
        auditBusinessObject.AuditeesCollection.Cast<Auditee>();

      foreach (var theAuditee in auditContract.Auditees)
      {
        // Get the associated person.
        var personContract = auditContract.PersonReferences.FirstOrDefault(p => p.ID == theAuditee.PersonID);

        if (personContract == null)
          throw new ItemNotFoundException(string.Format("Person {0} was not present in the audit person references", theAuditee.PersonID));

        // Work out what the QPulse ID (may be different from the mobile id
        var personID = GetLookupItemID(personContract, auditContract.CustomerReferences, auditContract.SupplierReferences);
        
        // Have not encountered this person before.
        if (auditees.SingleOrDefault(p => p.PersonID == personID) == null)
        {
          var newAuditee = auditBusinessObject.AuditeesCollection.AddNewAuditee(personID);
          newAuditee.Note = theAuditee.Note ?? string.Empty;
        }
      }
      return auditBusinessObject;
    }

    private static Audit ProcessAuditors(AuditContract auditContract, Audit auditBusinessObject)
    {
      var auditors = auditBusinessObject.AuditorsCollection.Cast<Auditor>();

      foreach (var theAuditor in auditContract.Auditors)
      {
        // Get the associated person.
        var personContract = auditContract.PersonReferences.FirstOrDefault(p => p.ID == theAuditor.PersonID);

        if (personContract == null)
          throw new ItemNotFoundException(string.Format("Person {0} was not present in the audit person references", theAuditor.PersonID));

        // Work out what the QPulse ID (may be different from the mobile id
        var personID = GetLookupItemID(personContract, auditContract.CustomerReferences, auditContract.SupplierReferences);

        // Have not encountered this person before.
        if (auditors.SingleOrDefault(p => p.PersonID == personID) == null)
        {
          // The lead flag is set when this auditor is the contract's lead auditor; both are
          // client-side person IDs.
          var newAuditor = auditBusinessObject.AuditorsCollection.AddNewAuditor(personID, theAuditor.PersonID == auditContract.LeadAuditorPersonID);
          newAuditor.Note = theAuditor.Note ?? string.Empty;
        }
      }

      // Check to see if it's in QPulse Too.
      if (auditContract.LeadAuditorPersonID != null)
      {
        // When the lead auditor has no entry in PersonReferences this yields null and is still
        // passed to GetLookupItemID; only an unmatched auditor or auditee throws
        // ItemNotFoundException.
        var leadAuditorPersonContract = auditContract.PersonReferences.SingleOrDefault(cp => cp.ID == auditContract.LeadAuditorPersonID);

        var leadAuditorID = GetLookupItemID(leadAuditorPersonContract, auditContract.CustomerReferences, auditContract.SupplierReferences);
        var incomingAuditors = auditBusinessObject.AuditorsCollection.Cast<Auditor>();

        // Like the loop above, this matches the resolved person id on PersonID; if none matches,
        // the lead auditor is added.
        if (incomingAuditors.Select(p => p.PersonID).Contains(leadAuditorID)) // The lead auditor is already in the list.
        {
          incomingAuditors.Single(p => p.PersonID == leadAuditorID).IsLeadAuditor = true;  // Set the flag.
          return auditBusinessObject;
        }

        auditBusinessObject.AuditorsCollection.AddNewAuditor(leadAuditorID, true); // Add the lead auditor to the audit
      }

      return auditBusinessObject;
    }
  }
}
