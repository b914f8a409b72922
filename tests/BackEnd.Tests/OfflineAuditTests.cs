/*
 * Integration tests for the audit back end's authentication, audit, attachment and managed-list
 * services, checking each answer against rows read straight from the host and staging SQLite
 * databases. Most tests create the services as plain objects and call them in process. Two tests
 * go through SOAP channels to hosts that HostFixture opens the first time a channel is asked for.
 * HostFixture deletes both database files once for the whole "Host" collection, so every test sees
 * the changes of the tests that ran before it. Rows are compared as pipe-joined strings, built by
 * the same rule from SQL results and from contract objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using AppAwareTransporter;
using Mono.Data.Sqlite;
using OfflineAudit.Contracts.ServiceContracts;
using OfflineAudit.DataContracts.AttachmentService;
using OfflineAudit.DataContracts.AuditService;
using OfflineAudit.DataContracts.AuthenticationService;
using OfflineAudit.DataContracts.BusinessObjects;
using OfflineAudit.Server.WebServices;
using OfflineAudit.Server.WebServices.Helpers;
using OfflineAudit.Server.WebServices.Services;
using Xunit;

namespace BackEnd.Tests {
    /// <summary>
    /// A fresh host and staging database (files named in App.config) per run; the services' hosts open on first use.
    /// </summary>
    public class HostFixture : IDisposable {
        /// <summary>
        /// Path.Combine returns the data source unchanged when it is already rooted, so a relative
        /// data source lands under the test output folder and an absolute one is used as is.
        /// </summary>
        public static readonly string HostDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            new SqliteConnectionStringBuilder(ConfigurationManager.ConnectionStrings["QPulse"].ConnectionString).DataSource);
        /// <summary>
        /// The staging database path is resolved the same way as HostDb, from an app setting
        /// instead of a connection string.
        /// </summary>
        public static readonly string StagingDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["StagingDatabase"]);
        /// <summary>
        /// The hosts are built only when Channel first reads Value, so tests that call the services
        /// in process never open any listeners. Lazy's default thread-safe mode opens the four
        /// hosts once even if two tests ask for a channel at the same moment.
        /// </summary>
        private readonly Lazy<List<ServiceHost>> mHosts = new Lazy<List<ServiceHost>>(() => {
            // BaseAddress builds a new Uri on every read, so it is read once here and the four
            // hosts share that one base address.
            Uri baseAddress = BaseAddress;
            return new List<ServiceHost> {
                Program.Open(typeof(AuthenticationService), typeof(IAuthenticationService), baseAddress),
                Program.Open(typeof(AuditService), typeof(IAuditService), baseAddress),
                Program.Open(typeof(AttachmentService), typeof(IAttachmentService), baseAddress),
                Program.Open(typeof(ManagedListService), typeof(IManagedListService), baseAddress)
            };
        });

        /// <summary>
        /// Both files are deleted before anything else runs, so each run starts without the
        /// previous run's data. File.Delete does not throw when a file is already absent, so the
        /// first run works too.
        /// </summary>
        public HostFixture() {
            foreach (string file in new[] { HostDb, StagingDb })
                File.Delete(file);
            // The attachment processor is initialised only after the old database files have been
            // removed.
            AuditAttachmentProcessor.Init();
        }

        /// <summary>
        /// Channel resolves "&lt;service&gt;.svc" against this Uri with standard relative-URI
        /// rules, so the configured address needs a trailing slash to keep its last path segment.
        /// </summary>
        public static Uri BaseAddress => new Uri(ConfigurationManager.AppSettings["BaseAddress"]);

        public T Channel<T>(string service) {
            // Reading Value forces the lazy hosts open before the channel is created. GC.KeepAlive
            // is used only as a place to make that read.
            GC.KeepAlive(mHosts.Value);
            // Each call builds a new factory and channel with a default BasicHttpBinding, which
            // must match the binding the hosts expose.
            return new ChannelFactory<T>(new BasicHttpBinding(), new EndpointAddress(new Uri(BaseAddress, service + ".svc"))).CreateChannel();
        }

        public void Dispose() {
            // IsValueCreated is checked first so that disposing does not open the hosts just to
            // close them again.
            if (mHosts.IsValueCreated)
                mHosts.Value.ForEach(h => h.Close());
        }
    }

    /// <summary>
    /// xUnit creates a single HostFixture for every class in the "Host" collection and does not run
    /// those classes in parallel, which the shared database files rely on.
    /// </summary>
    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture> {
    }

    [Collection("Host")]
    public class OfflineAuditTests {
        /// <summary>
        /// Both tokens are built once, when the type is initialised, and are reused by every test.
        /// </summary>
        private static readonly string Alice = Token("alice", "alice-pw");
        private static readonly string Bob = Token("bob", "bob-pw");
        /// <summary>
        /// This column list is used for managed lists with a parent column.
        /// ManagedLists_ReturnTheHostItems rewrites its ParentID before querying.
        /// </summary>
        private const string Tree = "ID,Name,ParentID";
        private readonly HostFixture mFixture;

        public OfflineAuditTests(HostFixture fixture) {
            mFixture = fixture;
        }

        private static string Token(string user, string password) {
            // The token is built locally from the user, the password, the connection name and the
            // flag. Whether the service accepts it is decided only when a service method receives
            // it.
            return AuthenticationTokenTranslator.GetTokenFromAuthenticationInfo(user, password, "QPulse", true);
        }

        private static List<string> Rows(string sql, params object[] args) {
            return Query(HostFixture.HostDb, sql, args);
        }

        private static List<string> Staged(string sql, params object[] args) {
            return Query(HostFixture.StagingDb, sql, args);
        }

        private static List<string> Query(string database, string sql, object[] args) {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + database)) {
                connection.Open();
                using (SqliteCommand command = new SqliteCommand(sql, connection)) {
                    for (int i = 0; i < args.Length; i++)
                        command.Parameters.AddWithValue("@p" + i, args[i]);
                    List<string> rows = new List<string>();
                    using (SqliteDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                            rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i)))));
                    return rows;
                }
            }
        }

        /// <summary>
        /// Builds the same pipe-joined strings as Query, but from the named properties of contract
        /// objects, so service results can be compared with SQL rows. A null property becomes an
        /// empty string. A name that is not a property makes GetProperty return null, and the call
        /// then throws.
        /// </summary>
        private static List<string> Items(IEnumerable items, string properties) {
            return items.Cast<object>().Select(item => string.Join("|", properties.Split(',')
                .Select(p => Convert.ToString(item.GetType().GetProperty(p).GetValue(item))))).ToList();
        }

        private static AuditContract CheckOut(int auditID) {
            // The audit is always fetched with the Alice token. As
            // GetAudit_ChecksOutToTheCallerWithReferencesAndHistory asserts, this records a
            // checkout for that user, so later commits with the same token meet the checkout rule.
            return new AuditService().GetAudit(Alice, new AuditRequestContract { AuditID = auditID }).Audit;
        }

        private static T[] Add<T>(IEnumerable<T> items, params T[] more) {
            // A null sequence is treated as empty. A new array is always returned and the input is
            // left unchanged.
            return (items ?? new T[0]).Concat(more).ToArray();
        }

        private static T[] With<T>(IEnumerable<T> references, int id, T item) {
            // The ID property is read by reflection and unboxed to int, so T must have an int ID.
            // If the ID is already present, an unchanged copy is returned. Otherwise the item is
            // appended. For example, existing IDs {1} with id 1 give {1}, and null with id 2 gives
            // just the new item.
            return references != null && references.Any(r => (int)typeof(T).GetProperty("ID").GetValue(r) == id) ? references.ToArray() : Add(references, item);
        }

        /// <summary>Adds a new incident finding and, as a client does, the references it uses.</summary>
        private static AuditIncidentFindingContract Raise(AuditContract audit, int? raisedFromQuestionID) {
            // ID -1 marks the finding as new. Its status 1, severity 2 and source type 1 are the
            // IDs that the three reference lists below are made to contain.
            AuditIncidentFindingContract finding = new AuditIncidentFindingContract { ID = -1, RaisedFromQuestionID = raisedFromQuestionID, Details = "Records are missing\nfor two gauges",
                SourceTypeID = 1, SeverityID = 2, StatusID = 1, OwnerPersonID = 1, RaisedByPersonID = 1, RaisedDate = DateTime.Today };
            // Adding to any findings already on the audit keeps them in the commit.
            audit.IncidentFindings = Add(audit.IncidentFindings, finding);
            // With adds each reference only when its ID is missing, so a reference the checkout
            // already sent is not duplicated.
            audit.NonConformanceStatusReferences = With(audit.NonConformanceStatusReferences, 1, new NonConformanceStatusContract { ID = 1, Name = "Open" });
            audit.SeverityReferences = With(audit.SeverityReferences, 2, new SeverityContract { ID = 2, Name = "Major" });
            audit.NonConformanceSourceTypeReferences = With(audit.NonConformanceSourceTypeReferences, 1, new NonConformanceSourceTypeContract { ID = 1, Name = "Audit" });
            return finding;
        }

        private static AuditAttachmentItemContract FileItem(int id, string name, int size) {
            return new AuditAttachmentItemContract { ID = id, DisplayFileName = name, FileSize = size, Type = AttachmentTypeContract.File };
        }

        private static byte[] Data(int size, int seed) {
            // Each byte is (i × seed) truncated to 8 bits. With seed 7, index 40 gives 280, which
            // is stored as 24. The output is deterministic, so downloaded bytes can be compared
            // with uploaded ones.
            return Enumerable.Range(0, size).Select(i => (byte)(i * seed)).ToArray();
        }

        [Fact]
        public void GetConnectivityInfo_ListsConnectionsLicenceAndHolder() {
            ConnectivityInfoContract info = new AuthenticationService().GetConnectivityInfo();
            // In this setup the licence reads as expired and the offline audit feature as
            // disabled, and the other login tests depend on that state.
            Assert.Equal(new[] { "QPulse" }, info.Databases);
            Assert.True(info.LicenceExpired);
            Assert.False(info.OfflineAuditFeatureEnabled);
            Assert.Equal("Example Ltd", info.LicenceeName);
            Assert.Equal("G12345", info.GNumber);
        }

        [Theory]
        [InlineData("", "alice-pw", "QPulse", LoginResponseCodeContract.UsernameNotSpecified)]
        [InlineData("alice", "", "QPulse", LoginResponseCodeContract.PasswordNotSpecified)]
        [InlineData("alice", "alice-pw", "", LoginResponseCodeContract.DatabaseNotSpecified)]
        [InlineData("alice", "alice-pw", "Elsewhere", LoginResponseCodeContract.DatabaseInvalid)]
        [InlineData("alice", "alice-pw", "QPulse", null)]
        [InlineData("carol", "carol-pw", "QPulse", null)]
        public void LoginUser_AnswersValidationCodesElseTheLicenceRefusal(string user, string password, string database, LoginResponseCodeContract? code) {
            // UseQPulseAuthentication is set to true here. The hosted test leaves it at its
            // default and still expects the licence refusal.
            LoginResponseContract response = new AuthenticationService().LoginUser(new LoginRequestContract { Username = user, Password = password, DatabaseName = database, UseQPulseAuthentication = true });
            Assert.False(response.Successful);
            Assert.Null(response.AuthenticationToken);
            Assert.Equal(code, response.ResponseCode);
            // LicenceExpired is expected exactly when no validation code is returned. Complete
            // credentials, for either user, pass validation and are then refused because of the
            // licence.
            Assert.Equal(code == null, response.LicenceExpired);
        }

        [Fact]
        public void ChangeUserPassword_ChangesWithTheRightOldPasswordOnly() {
            AuthenticationService service = new AuthenticationService();
            PasswordChangeRequestContract request = new PasswordChangeRequestContract { Username = "bob", DatabaseName = "QPulse", OldPassword = "bob-pw", NewPassword = "bob-new" };
            Assert.True(service.ChangeUserPassword(request).Successful);
            // The stored column is expected to hold the new password text exactly as it was sent.
            Assert.Equal(new[] { "bob-new" }, Rows("SELECT Password FROM SecurityUser WHERE UserName = 'bob'"));
            // Sending the same request again now fails, because its old password no longer matches
            // the stored one.
            PasswordChangeResponseContract wrong = service.ChangeUserPassword(request);
            Assert.False(wrong.Successful);
            Assert.NotEmpty(wrong.Message);
            // The original password is put back because the database is shared with the tests that
            // run after this one.
            request.OldPassword = "bob-new";
            request.NewPassword = "bob-pw";
            Assert.True(service.ChangeUserPassword(request).Successful);
        }

        [Theory]
        [InlineData(null, null, null, "1")]
        [InlineData(1, null, null, "1")]
        [InlineData(2, null, null, "")]
        [InlineData(null, "2027-01-01", "2027-01-31", "1")]
        [InlineData(null, "2027-01-11 09:00", null, "1")]
        [InlineData(null, "2027-01-12", null, "")]
        [InlineData(null, null, "2027-01-10", "")]
        public void GetAuditSummaries_FiltersOpenSeriesAuditsByPersonAndDates(int? person, string start, string end, string ids) {
            // A null string maps to a null bound. The strings are in ISO form, so DateTime.Parse
            // reads them the same way in any culture.
            AuditSummaryRequestContract request = new AuditSummaryRequestContract { PersonID = person,
                StartDate = start == null ? (DateTime?)null : DateTime.Parse(start), EndDate = end == null ? (DateTime?)null : DateTime.Parse(end) };
            // The IDs are joined with commas, so an empty string means no audit matched.
            Assert.Equal(ids, string.Join(",", new AuditService().GetAuditSummaries(Alice, request).Select(a => a.ID)));
        }

        [Fact]
        public void GetAudit_ChecksOutToTheCallerWithReferencesAndHistory() {
            AuditService service = new AuditService();
            // Only this request asks for historical audits. The request further down leaves the
            // flag unset.
            AuditContract audit = service.GetAudit(Alice, new AuditRequestContract { AuditID = 1, IncludeHistoricalAudits = true }).Audit;
            Assert.Equal("Calibration control", audit.Title);
            // The checkout row is looked up by the identifier the contract returned and is
            // expected to carry security ID 1 and person ID 1.
            Assert.Contains("1|1", Rows("SELECT SecurityID, PersonID FROM AuditCheckout WHERE CheckoutKey = @p0", audit.CheckoutIdentifier));
            // An empty Except means both person IDs 1 and 2 appear among the references. Extra
            // people are allowed.
            Assert.Empty(new[] { 1, 2 }.Except(audit.PersonReferences.Select(p => p.ID)));
            Assert.Contains(audit.CheckLists.SelectMany(c => c.Questions), q => q.ID == 2 && q.UsePredefinedResponse && q.RaiseNCOnNoResponse);
            Assert.Contains(audit.Attachments, a => a.Name == "Calibration schedule");
            Assert.Equal(new[] { 2 }, audit.HistoricalAudits.Select(h => h.ID));
            // Without the flag, HistoricalAudits comes back empty, not null.
            Assert.Empty(service.GetAudit(Alice, new AuditRequestContract { AuditID = 1 }).Audit.HistoricalAudits);
            // A second user asking for the same audit gets a null Audit, and no checkout row is
            // written for security ID 2.
            Assert.Null(service.GetAudit(Bob, new AuditRequestContract { AuditID = 1 }).Audit);
            Assert.Empty(Rows("SELECT CheckoutKey FROM AuditCheckout WHERE SecurityID = 2"));
            // A question with no area of its own and one linked area sends that area.
            Assert.Equal(3, CheckOut(2).CheckLists.SelectMany(c => c.Questions).Single(q => q.ID == 5).AreaOfStandardID);
        }

        [Fact]
        public void GetChecklistTemplates_ReturnsTemplatesWithQuestions() {
            // Assert.Single both checks that exactly one template is returned and returns that
            // template.
            AuditChecklistTemplateContract template = Assert.Single(new AuditService().GetChecklistTemplates(Alice));
            Assert.Equal("Calibration checklist", template.Name);
            Assert.Equal(new[] { "1", "1.1", "1.2" }, template.Questions.Select(q => q.Number));
        }

        [Fact]
        public void GetAuditNonConformanceTemplates_ReturnsAuditSourcedAndDefaultTemplates() {
            // Sorting by ID makes the index checks below independent of the order the service
            // returns.
            List<NonConformanceFindingTemplateContract> templates = new AuditService().GetAuditNonConformanceTemplates(Alice).OrderBy(t => t.ID).ToList();
            Assert.Equal(new[] { "Audit non-conformance", "General non-conformance" }, templates.Select(t => t.Title));
            Assert.True(templates[0].IsAuditFindingTemplate);
            Assert.Equal(new[] { 1 }, templates[0].AssociatedSourceValues);
            Assert.Equal(14, templates[0].TargetDateOffsetDays);
            Assert.True(templates[1].IsDefaultTemplate);
        }

        [Fact]
        public void GetAuditNonConformanceWizards_ReturnsTheAuditWizardWithItsMatrices() {
            NonConformanceFindingWizardContract wizard = Assert.Single(new AuditService().GetAuditNonConformanceWizards(Alice));
            RiskAssessmentMatrixContract matrix = Assert.Single(wizard.RiskAssessmentMatrices);
            Assert.Equal("Likelihood and consequence", matrix.Name);
            // The five counts are compared as one array. The 2 × 2 grid of X and Y values gives
            // the 4 cells.
            Assert.Equal(new[] { 2, 2, 4, 3, 1 }, new[] { matrix.XValues.Count(), matrix.YValues.Count(), matrix.Cells.Count(), matrix.Results.Count(), matrix.Perspectives.Count() });
        }

        [Fact]
        public void CommitAudit_SavesTheChangedAuditAndAnswersTheNcNumbers() {
            // The Alice token checks out audit 1 here and commits it below, so the checkout rule
            // is met.
            AuditContract audit = CheckOut(1);
            List<AuditChecklistQuestionContract> questions = audit.CheckLists.SelectMany(c => c.Questions).ToList();
            AuditChecklistQuestionContract no = questions.Single(q => q.ID == 2);
            no.PredefinedResult = ChecklistQuestionPredefinedResponseContract.No;
            no.ResponseText = "Two gauges have no record";
            // The question number is cleared. The uploaded copy is found by its response and
            // result further down, not by its number.
            no.Number = null;
            questions.Single(q => q.ID == 3).ResponseText = "All labelled";
            // Raising from question 2 links the new NC to that question. The assertions then
            // expect the link to move to the uploaded copy.
            Raise(audit, 2);
            audit.ObservationFindings = Add(audit.ObservationFindings, new AuditObservationFindingContract { ID = -1, Details = "Labels fade in sunlight", RaisedByPersonID = 1, RaisedDate = DateTime.Today, RaisedFromQuestionID = 3 });
            audit.OccurrenceIncidentFindings = Add(audit.OccurrenceIncidentFindings, new AuditOccurrenceIncidentFindingContract { ID = -1, Details = "Gauge dropped near the press", RiskAssessmentMatrixID = 1, SelectedCellID = 4, Classifications = new int[0] });
            // A new person has a negative client ID. The auditee refers to the same -7, and the
            // test expects the commit to link the auditee to the Person row it creates.
            audit.PersonReferences = Add(audit.PersonReferences, new PersonContract { ID = -7, FirstName = "Erin", LastName = "Evans", JobTitle = "Technician" });
            audit.Auditees = Add(audit.Auditees, new AuditeeContract { PersonID = -7, Note = "Stores" });
            audit.Notes = Add(audit.Notes, new AuditNoteContract { ID = -1, Subject = "Closing meeting", Note = "Findings agreed" });
            AuditAttachmentContract schedule = audit.Attachments.Single(a => a.ID == 1);
            // A new URL item (ID -2) is added to an existing attachment, so the commit has to add
            // to attachment 1 and not only create new attachments.
            schedule.Items = Add(schedule.Items, new AuditAttachmentItemContract { ID = -2, Type = AttachmentTypeContract.Url, Url = "http://127.0.0.1/schedule" });
            audit.Attachments = Add(audit.Attachments, new AuditAttachmentContract { ID = -1, Name = "Procedure link", ChecklistQuestionID = -1,
                Items = new[] { new AuditAttachmentItemContract { ID = -1, Type = AttachmentTypeContract.Url, Url = "http://127.0.0.1/procedure" } } });

            // No file items are sent, only URLs. That is why the ticket is expected to be null
            // here, while the later upload test, whose commit includes files, gets a ticket.
            UploadAuditResultContract result = new AuditService().CommitAudit(Alice, audit);

            Assert.Empty(result.BrokenRules);
            Assert.True(result.Successful);
            Assert.Null(result.UploadTicket);
            // One incident finding was raised, so exactly one NC number is expected, and that
            // number is used to find the Incident row.
            string number = Assert.Single(result.NCsCreated);
            // The uploaded copy keeps the original question's AllowEdit setting, and the NC is raised from that copy.
            string copy = Assert.Single(Rows("SELECT q.ID FROM AuditChecklistQuestion q JOIN AuditChecklist c ON c.ID = q.AuditChecklistID " +
                "WHERE c.AuditID = 1 AND q.Response = 'Two gauges have no record' AND q.PredefinedResult = 2 AND q.AllowEditNoResponseText = 1"));
            Assert.Single(Rows("SELECT ID FROM Incident WHERE Number = @p0 AND AuditID = 1 AND SeverityID = 2 AND RaisedFromQuestionID = @p1", number, copy));
            Assert.Single(Rows("SELECT ID FROM AuditObservation WHERE AuditID = 1 AND Details = 'Labels fade in sunlight'"));
            Assert.Single(Rows("SELECT ID FROM OccurrenceIncident WHERE AuditID = 1 AND SelectedCellID = 4 AND Number = @p0", Assert.Single(result.OccurrenceIncidentsCreated)));
            Assert.Single(Rows("SELECT a.Note FROM Auditee a JOIN Person p ON p.ID = a.PersonID WHERE a.AuditID = 1 AND p.LastName = 'Evans'"));
            Assert.Single(Rows("SELECT ID FROM AuditNote WHERE AuditID = 1 AND NoteText = 'Findings agreed' AND CreatedByPersonID = 1"));
            Assert.Single(Rows("SELECT i.ID FROM AuditAttachmentItem i JOIN AuditAttachment a ON a.ID = i.AuditAttachmentID WHERE a.AuditID = 1 AND i.AbsolutePath = 'http://127.0.0.1/procedure'"));
            Assert.Single(Rows("SELECT ID FROM AuditAttachmentItem WHERE AuditAttachmentID = 1 AND AbsolutePath = 'http://127.0.0.1/schedule'"));
            // A successful commit removes the checkout row for this audit.
            Assert.Empty(Rows("SELECT ID FROM AuditCheckout WHERE CheckoutKey = @p0", audit.CheckoutIdentifier));
        }

        [Fact]
        public void CommitAudit_ResolvesLookupsByIdThenPathThenCreatesThem() {
            AuditContract audit = CheckOut(1);
            AuditIncidentFindingContract finding = Raise(audit, null);
            // Resolution 1 already exists under that ID. The root-cause and fault-category IDs are
            // negative, so they are known only through the parent chains in the reference lists
            // below.
            finding.ResolutionID = 1;
            finding.RootCauseID = -10;
            finding.FaultCategoryID = -20;
            audit.ResolutionReferences = new[] { new ResolutionContract { ID = 1, Name = "Rework" } };
            // This chain runs from Wiring to Electrical to Hardware. The test expects it to match
            // existing root cause 3, so no new root-cause row is written.
            audit.RootCauseReferences = new[] { new RootCauseContract { ID = -10, Name = "Wiring", ParentID = -11 },
                new RootCauseContract { ID = -11, Name = "Electrical", ParentID = -12 }, new RootCauseContract { ID = -12, Name = "Hardware" } };
            // The test expects "Product" to match existing fault category 1 and "Faded label" to
            // be created under it, so the incident's expected row is "1|3|" followed by the new
            // ID.
            audit.FaultCategoryReferences = new[] { new FaultCategoryContract { ID = -20, Name = "Faded label", ParentID = -21 }, new FaultCategoryContract { ID = -21, Name = "Product" } };

            string number = Assert.Single(new AuditService().CommitAudit(Alice, audit).NCsCreated);

            string faultCategory = Assert.Single(Rows("SELECT ID FROM FaultCategory WHERE Name = 'Faded label' AND ParentID = 1"));
            Assert.Equal(new[] { "1|3|" + faultCategory }, Rows("SELECT ResolutionID, RootCauseID, FaultCategoryID FROM Incident WHERE Number = @p0", number));
        }

        [Theory]
        [InlineData(2, "alice", false, "the audit is closed")]
        [InlineData(1, "bob", false, "not checked out to you")]
        [InlineData(2, "alice", true, "the audit is closed")]
        public void CommitAudit_AnswersBrokenRulesForAClosedAuditOrAnotherCheckout(int auditID, string user, bool withFile, string rule) {
            // The audit is always checked out with the Alice token. In the "bob" case, the commit
            // with the other user's token meets an audit that is checked out to someone else.
            AuditContract audit = CheckOut(auditID);
            string token = Token(user, user + "-pw");
            if (withFile)
                audit.Attachments = Add(audit.Attachments, new AuditAttachmentContract { ID = -1, Name = "Scan", ChecklistQuestionID = -1, Items = new[] { FileItem(-1, "scan.bin", 10) } });
            // The number of notes is taken before the commit, so the end of the test can show that
            // the refused commit saved nothing.
            int before = Rows("SELECT ID FROM AuditNote").Count;
            audit.Notes = Add(audit.Notes, new AuditNoteContract { ID = -1, Note = "Too late" });

            // For a commit that carries a file item, the commit only stages the audit and returns
            // a ticket. The broken rule is reported by the upload that completes it.
            UploadAuditResultContract result = new AuditService().CommitAudit(token, audit);
            IEnumerable<string> rules = result.BrokenRules;
            if (withFile) {
                Assert.True(result.Successful);
                AttachmentUploadResponseContract upload = new AttachmentService().PutAttachmentItemChunk(token, new AttachmentUploadRequestContract {
                    UploadTicket = result.UploadTicket.Value, AttachmentID = -1, AttachmentItemID = -1, ChunkSize = 10, ChunkData = Data(10, 3) });
                Assert.False(upload.Completed);
                Assert.False(upload.Successful);
                rules = upload.BrokenRules;
            } else {
                Assert.False(result.Successful);
            }
            Assert.Contains(rules, r => r.Contains(rule));
            Assert.Equal(before, Rows("SELECT ID FROM AuditNote").Count);
        }

        [Theory]
        [InlineData(AttachmentItemTypeContract.AuditAttachment, 1, "Calibration schedule 2027\n")]
        [InlineData(AttachmentItemTypeContract.RevisionAttachment, 1, "Quality Manual QM-001 revision B\n")]
        [InlineData(AttachmentItemTypeContract.RevisionAttachment, 2, "Calibration record\n")]
        [InlineData(AttachmentItemTypeContract.AuditAttachment, 999, null)]
        public void GetAttachmentItem_ReturnsTheStoredFileInChunks(AttachmentItemTypeContract type, int id, string start) {
            AttachmentService service = new AttachmentService();
            // The requested chunk size of 16 is raised to the 1 KB minimum. Each of these files is
            // smaller than that, so one chunk holds the whole file, and the assertion below checks
            // this.
            AttachmentRequestContract request = new AttachmentRequestContract { AttachmentType = type, AttachmentFileID = id, ChunkSize = 16 };
            AttachmentResponseContract bytes = service.GetAttachmentItem(Alice, request);
            AttachmentDataResponseContract text = service.GetAttachmentItemWithStringData(Alice, request);
            if (start == null) {
                Assert.Equal(AttachmentResponseCodeContract.Failure, bytes.ResponseCode);
                Assert.Equal(AttachmentResponseCodeContract.Failure, text.ResponseCode);
                return;
            }
            Assert.Equal(AttachmentResponseCodeContract.Success, bytes.ResponseCode);
            Assert.Equal(bytes.AttachmentFileSize, bytes.ChunkData.Length);
            Assert.StartsWith(start, System.Text.Encoding.ASCII.GetString(bytes.ChunkData));
            // The string variant is expected to carry the same bytes as Base64.
            Assert.Equal(Convert.ToBase64String(bytes.ChunkData), text.ChunkData);
        }

        [Fact]
        public void GetAttachmentItem_DeletesTheTaggedTempFileAfterItsLastChunk() {
            // Tagging lengthens the file from one 1 KB chunk to two.
            byte[] data = System.Text.Encoding.ASCII.GetBytes("{{Title}}" + new string('x', 1013));
            // Rows is used here to run an INSERT, which returns an empty list. @p0 binds the bytes
            // and @p1 their length, 9 + 1013 = 1022.
            Rows("INSERT INTO RevisionAttachmentItem (ID, RevisionID, DisplayFileName, FileData, FileSize, Extension) VALUES (9, 1, 'QM-002.doc', @p0, @p1, '.doc')", data, data.Length);
            // This is the temp file the test expects the service to write for this item.
            string temp = Path.Combine(Path.GetTempPath(), "DB_QPulse_USERID_1_9.doc");
            // The file is deleted first, so the existence check below can only be true because of
            // this request.
            File.Delete(temp);
            Func<long, AttachmentResponseContract> get = index => new AttachmentService().GetAttachmentItem(Alice,
                new AttachmentRequestContract { AttachmentType = AttachmentItemTypeContract.RevisionAttachment, AttachmentFileID = 9, ChunkIndex = index, ChunkSize = 1024 });
            AttachmentResponseContract first = get(0);
            // After tagging, the file is 1027 bytes, 5 more than the stored 1022. It now needs two
            // 1024-byte chunks.
            Assert.Equal(1027, first.AttachmentFileSize);
            // The start of the text shows that the tag was replaced before the chunk was served.
            Assert.StartsWith("Quality Manual", System.Text.Encoding.ASCII.GetString(first.ChunkData));
            Assert.True(File.Exists(temp));
            // The last chunk is 1027 − 1024 = 3 bytes. Serving it is expected to remove the temp
            // file.
            Assert.Equal(3, get(1).ChunkData.Length);
            Assert.False(File.Exists(temp));
        }

        [Fact]
        public void UploadedFiles_CompleteTheAuditWithTheLastChunkAndThenDownload() {
            AuditContract audit = CheckOut(1);
            // The photo takes three 1 KB chunks (1024, 1024 and 2500 − 2048 = 452 bytes). The
            // notes file fits in one chunk of 600 bytes.
            byte[] photo = Data(2500, 7), notes = Data(600, 11);
            Raise(audit, null);
            audit.Attachments = Add(audit.Attachments, new AuditAttachmentContract { ID = -5, Name = "Evidence", ChecklistQuestionID = 2,
                Items = new[] { FileItem(-6, "photo.bin", photo.Length), FileItem(-7, "notes.bin", notes.Length) } });
            AuditService auditService = new AuditService();
            AttachmentService service = new AttachmentService();

            UploadAuditResultContract staged = auditService.CommitAudit(Alice, audit);
            Assert.True(staged.Successful);
            Guid ticket = staged.UploadTicket.Value;
            // The raised NC is not yet created when the commit is only staged. Its number arrives
            // with the upload that completes the audit.
            Assert.Empty(staged.NCsCreated);
            Func<int, byte[], int, AttachmentUploadResponseContract> put = (item, data, index) => service.PutAttachmentItemChunk(Alice, new AttachmentUploadRequestContract {
                UploadTicket = ticket, AttachmentID = -5, AttachmentItemID = item, ChunkIndex = index, ChunkSize = 1024, ChunkData = data.Skip(index * 1024).Take(1024).ToArray() });
            // The chunks are sent interleaved and out of order. The notes file is already whole
            // after its single chunk but is not completed, because the photo is still missing its
            // last chunk.
            Assert.False(put(-6, photo, 0).Completed);
            Assert.False(put(-7, notes, 0).Completed);
            Assert.False(put(-6, photo, 1).Completed);
            const string keys = "SELECT i.AttachmentItemKey FROM StagedAttachmentItem i JOIN StagedAttachment a ON a.AttachmentKey = i.AttachmentKey WHERE a.UploadTicket = @p0";
            // Both staged item keys are saved now, so the test can later check that their item and
            // chunk rows were removed.
            List<string> items = Staged(keys, ticket.ToString());
            Assert.Equal(2, items.Count);
            // The last photo chunk goes through the Base64 variant, so the string and byte upload
            // paths are shown to feed the same staged file.
            AttachmentUploadResponseContract last = service.PutAttachmentItemChunkWithStringData(Alice, new AttachmentUploadDataRequestContract {
                UploadTicket = ticket, AttachmentID = -5, AttachmentItemID = -6, ChunkIndex = 2, ChunkSize = 1024, ChunkData = Convert.ToBase64String(photo.Skip(2048).ToArray()) });

            Assert.True(last.Successful);
            Assert.True(last.Completed);
            Assert.Empty(last.BrokenRules);
            Assert.Single(last.NCsCreated);
            const string stagedRows = "SELECT UploadTicket FROM StagedAudit WHERE UploadTicket = @p0 UNION ALL SELECT UploadTicket FROM StagedAttachment WHERE UploadTicket = @p0";
            // The staging rows are polled for up to 5 seconds (50 × 100 ms) instead of being
            // checked once, so their removal may finish after the response has returned.
            for (int i = 0; i < 50 && Staged(stagedRows, ticket.ToString()).Count > 0; i++)
                Thread.Sleep(100);
            Assert.Empty(Staged(stagedRows, ticket.ToString()));
            Assert.Empty(Staged("SELECT AttachmentItemKey FROM StagedAttachmentItem WHERE AttachmentItemKey IN (@p0, @p1) UNION ALL SELECT AttachmentItemKey FROM StagedChunk WHERE AttachmentItemKey IN (@p0, @p1)", items[0], items[1]));

            // The attachment follows its question to the uploaded copy of the checklist.
            Assert.Equal(new[] { "1.1|1" }, Rows("SELECT q.Number, c.Title LIKE 'Calibration records - Uploaded by (Alice Archer)%' FROM AuditAttachment a " +
                "JOIN AuditChecklistQuestion q ON q.ID = a.ChecklistQuestionID JOIN AuditChecklist c ON c.ID = q.AuditChecklistID WHERE a.Name = 'Evidence'"));
            int id = int.Parse(Assert.Single(Rows("SELECT i.ID FROM AuditAttachmentItem i JOIN AuditAttachment a ON a.ID = i.AuditAttachmentID WHERE a.AuditID = 1 AND i.DisplayFileName = 'photo.bin'")));
            Func<int, long, AttachmentResponseContract> get = (size, index) => service.GetAttachmentItem(Alice,
                new AttachmentRequestContract { AttachmentType = AttachmentItemTypeContract.AuditAttachment, AttachmentFileID = id, ChunkIndex = index, ChunkSize = size });
            // Chunk sizes are held between 1 KB and 10 MB.
            Assert.Equal(new[] { 1024, 1024, 452 }, Enumerable.Range(0, 3).Select(i => get(1, i).ChunkData.Length));
            // A size of 0 is also raised to the minimum. Its three chunks join back into exactly
            // the uploaded bytes.
            Assert.Equal(photo, Enumerable.Range(0, 3).SelectMany(i => get(0, i).ChunkData));
            // int.MaxValue is capped at the 10 MB maximum, which still holds all 2500 bytes in
            // chunk 0.
            Assert.Equal(photo, get(int.MaxValue, 0).ChunkData);
        }

        [Theory]
        [InlineData("GetAreaOfStandardList", Tree, "AreaOfStandard")]
        [InlineData("GetAuditUserDefinedField1List", Tree, "AuditUserDefinedField1")]
        [InlineData("GetAuditUserDefinedField2List", Tree, "AuditUserDefinedField2")]
        [InlineData("GetCustomerList", Tree, "Customer")]
        [InlineData("GetDepartmentList", Tree, "Department")]
        [InlineData("GetFaultCategoryList", Tree, "FaultCategory")]
        [InlineData("GetNonConformanceSourceTypeList", Tree, "IncidentSourceType")]
        [InlineData("GetOtherSubjectList", Tree, "OtherSubject")]
        [InlineData("GetProcessList", Tree, "Process")]
        [InlineData("GetProductServiceList", Tree, "ProductService")]
        [InlineData("GetSupplierList", Tree, "Supplier")]
        [InlineData("GetResolutionList", Tree, "Resolution")]
        [InlineData("GetRootCauseList", Tree, "RootCause")]
        [InlineData("GetSecondaryResponseList", Tree, "AuditQuestionSecondaryAssessment")]
        [InlineData("GetDurationUnitList", "ID,Name", "DurationUnit")]
        [InlineData("GetNonConformanceStatusList", "ID,Name", "IncidentStatus")]
        [InlineData("GetSeverityList", "ID,Name", "Severity")]
        [InlineData("GetDocumentList", "ID,Title,Number,Revision,Type", "SELECT ID, Title, Number, RevisionReference, DocumentTypeDescription FROM DocumentView")]
        [InlineData("GetPersonList", "ID,FirstName,LastName,CustomerID,SupplierName", "SELECT p.ID, FirstName, LastName, CustomerID, IFNULL(s.Name, '') FROM Person p LEFT JOIN Supplier s ON s.ID = p.SupplierID")]
        [InlineData("GetRiskList", "ID,Name", "SELECT Id, Title FROM Risk")]
        [InlineData("GetHazardRegisterList", "ID,Name,ObjectType", "SELECT HazardRegisterId, Name, 'HazardRegister' FROM HazardRegister")]
        [InlineData("GetAssetRegisterList", "ID,Name,ObjectType", "SELECT AssetRegisterId, Name, 'AssetRegister' FROM AssetRegister")]
        [InlineData("GetOccurrenceReportTypes", "ID,Name", "SELECT ID, Name FROM ReportType WHERE IsVisible = 1")]
        public void ManagedLists_ReturnTheHostItems(string operation, string properties, string sql) {
            // When the third argument is a table name, a query is built from the column list, and
            // a stored ParentID of -1 is read as NULL so that it compares as empty. For example,
            // Tree and "Department" give "SELECT ID,Name,NULLIF(ParentID, -1) FROM Department".
            if (!sql.StartsWith("SELECT"))
                sql = "SELECT " + properties.Replace("ParentID", "NULLIF(ParentID, -1)") + " FROM " + sql;
            // Every listed operation is invoked by name with the token as its only argument.
            IEnumerable items = (IEnumerable)typeof(ManagedListService).GetMethod(operation).Invoke(new ManagedListService(), new object[] { Alice });
            List<string> expected = Rows(sql);
            // The expected rows must not be empty, so two empty lists cannot pass the comparison.
            Assert.NotEmpty(expected);
            // Both sides are sorted because the service's order is not part of the check.
            Assert.Equal(expected.OrderBy(r => r), Items(items, properties).OrderBy(r => r));
        }

        [Fact]
        public void GetCustomFieldList_ReturnsIncidentAndAuditLabels() {
            // The results are sorted before comparing because the order the service returns them
            // in is not asserted.
            Assert.Equal(new[] { "Audit.UserDefinedField1=Site", "Audit.UserDefinedField2=Programme", "Incident.FaultCategory=Defect type" },
                new ManagedListService().GetCustomFieldList(Alice).Select(f => f.FieldName + "=" + f.CustomValue).OrderBy(f => f));
        }

        [Fact]
        public void ServiceHost_AnswersThroughTheContracts() {
            IAuthenticationService authentication = mFixture.Channel<IAuthenticationService>("AuthenticationService");
            Assert.Equal(new[] { "QPulse" }, authentication.GetConnectivityInfo().Databases);
            // UseQPulseAuthentication is left at its default here. The licence refusal is still
            // expected.
            LoginResponseContract login = authentication.LoginUser(new LoginRequestContract { Username = "alice", Password = "alice-pw", DatabaseName = "QPulse" });
            Assert.True(login.LicenceExpired);
            Assert.False(login.Successful);
            Assert.Equal("1", string.Join(",", mFixture.Channel<IAuditService>("AuditService").GetAuditSummaries(Alice, new AuditSummaryRequestContract()).Select(a => a.ID)));
            Assert.Equal(4, mFixture.Channel<IManagedListService>("ManagedListService").GetDepartmentList(Alice).Count());
            // No ChunkSize is set, so the default of 0 is raised to the minimum. The 84-byte file
            // then arrives as a single chunk.
            Assert.Equal(84, mFixture.Channel<IAttachmentService>("AttachmentService").GetAttachmentItem(Alice,
                new AttachmentRequestContract { AttachmentType = AttachmentItemTypeContract.AuditAttachment, AttachmentFileID = 1 }).AttachmentFileSize);
        }

        [Fact]
        public void ServiceHost_AnswersATokenThatDoesNotSignInWithASoapFault() {
            IAuditService service = mFixture.Channel<IAuditService>("AuditService");
            // ToList makes sure any deferred result is enumerated inside the lambda, so the fault
            // is raised where ThrowsAny can catch it.
            FaultException fault = Assert.ThrowsAny<FaultException>(() => service.GetChecklistTemplates(Token("mallory", "x")).ToList());
            // The fault text is passed as the assertion message, so a failure shows what the
            // service answered.
            Assert.True(fault.Message.Contains("mallory"), fault.Message);
        }
    }
}
