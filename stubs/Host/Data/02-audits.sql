-- Stand-in for the host database's audit tables (audits, checklists, findings, templates, audit lookups) and a small seed.
CREATE TABLE AuditStatus (ID INTEGER PRIMARY KEY, Name TEXT);
CREATE TABLE AuditCategory (ID INTEGER PRIMARY KEY, Description TEXT, RaiseFindingsAsOccIncident INTEGER NOT NULL DEFAULT 0);
CREATE TABLE Audit (ID INTEGER PRIMARY KEY, Number TEXT, Title TEXT, TitleSource TEXT, StatusID INTEGER NOT NULL DEFAULT 1, SeriesInfo TEXT,
	AuditCategoryID INTEGER DEFAULT -1, Overview TEXT, ActualDuration INTEGER DEFAULT 0, ActualDurationUnitID INTEGER DEFAULT -1,
	ScheduledDuration INTEGER DEFAULT 0, ScheduledDurationUnitID INTEGER DEFAULT -1, ActualStartDateTime TEXT, ActualEndDateTime TEXT,
	ScheduledStartDateTime TEXT, ScheduledEndDateTime TEXT, UserDefinedField1ID INTEGER DEFAULT -1, UserDefinedField2ID INTEGER DEFAULT -1,
	ScheduleConfirmed INTEGER DEFAULT 0, FindingsCompleteDateTime TEXT, AgreedByPersonID INTEGER DEFAULT -1, AgreedOnDateTime TEXT, TargetDateTime TEXT);
CREATE VIEW AuditView AS SELECT a.*, c.Description AS AuditCategoryDescription, c.RaiseFindingsAsOccIncident
	FROM Audit a LEFT JOIN AuditCategory c ON c.ID = a.AuditCategoryID;
CREATE TABLE AuditChecklist (ID INTEGER PRIMARY KEY, AuditID INTEGER, Title TEXT, Description TEXT, CompletedDateTime TEXT,
	CompletedByPersonID INTEGER DEFAULT -1);
CREATE TABLE AuditChecklistQuestion (ID INTEGER PRIMARY KEY, AuditChecklistID INTEGER, QuestionText TEXT, Number TEXT, Score INTEGER DEFAULT 0,
	AreaOfStandardID INTEGER DEFAULT -1, Guidance TEXT, SortOrder INTEGER DEFAULT 0, Level INTEGER DEFAULT 0, IsCategory INTEGER DEFAULT 0,
	ActualScore INTEGER DEFAULT 0, UsePredefinedResponse INTEGER DEFAULT 0, PredefinedResult INTEGER DEFAULT 0, YesResponseText TEXT,
	NoResponseText TEXT, PartialResponseText TEXT, AllowEditYesResponseText INTEGER DEFAULT 0, AllowEditNoResponseText INTEGER DEFAULT 0,
	AllowEditPartialResponseText INTEGER DEFAULT 0, RaiseNcOnNoResponse INTEGER DEFAULT 0, NoResponseNCRaiseAsOccInc INTEGER DEFAULT 0,
	NoResponseNCRiskAssessmentID INTEGER DEFAULT -1, NoResponseNcSeverityID INTEGER DEFAULT -1, NoResponseNcSourceID INTEGER DEFAULT -1,
	RaiseNcOnPartialResponse INTEGER DEFAULT 0, PartialResponseNCRaiseAsOccInc INTEGER DEFAULT 0, PartialResponseNCRiskAssessmentID INTEGER DEFAULT -1,
	PartialResponseNcSeverityID INTEGER DEFAULT -1, PartialResponseNcSourceID INTEGER DEFAULT -1, SecondaryResponseID INTEGER DEFAULT -1,
	NoResponseSecondaryResponseRequired INTEGER DEFAULT 0, PartialResponseSecondaryResponseRequired INTEGER DEFAULT 0, Response TEXT,
	NotApplicable INTEGER DEFAULT 0, AdditionalDetails TEXT, ActionNotes TEXT);
CREATE VIEW AreaOfStandardStandard AS WITH RECURSIVE up(ID, StandardName) AS (
	SELECT ID, Name FROM AreaOfStandard WHERE ParentID IS NULL OR ParentID < 0
	UNION ALL SELECT a.ID, up.StandardName FROM AreaOfStandard a JOIN up ON a.ParentID = up.ID)
	SELECT up.ID, up.StandardName, a.Name AS StandardDescription FROM up JOIN AreaOfStandard a ON a.ID = up.ID;
CREATE TABLE AuditChecklistQuestionAreaOfStandard (AuditChecklistQuestionID INTEGER, AreaOfStandardID INTEGER);
CREATE VIEW AuditChecklistQuestionAreaOfStandardView AS SELECT l.*, s.StandardName, s.StandardDescription
	FROM AuditChecklistQuestionAreaOfStandard l LEFT JOIN AreaOfStandardStandard s ON s.ID = l.AreaOfStandardID;
CREATE TABLE AuditChecklistQuestionAuditorAction (ID INTEGER PRIMARY KEY, AuditChecklistQuestionID INTEGER, Reference TEXT, Action TEXT,
	IsChecked INTEGER DEFAULT 0);
CREATE TABLE AuditChecklistQuestionClassification (AuditChecklistQuestionID INTEGER, ClassificationItemID INTEGER);
CREATE TABLE Auditor (AuditID INTEGER, PersonID INTEGER, IsLeadAuditor INTEGER DEFAULT 0, Note TEXT);
CREATE TABLE Auditee (AuditID INTEGER, PersonID INTEGER, Note TEXT);
CREATE TABLE AuditNote (ID INTEGER PRIMARY KEY, AuditID INTEGER, NoteText TEXT, NoteSubject TEXT, CreatedByPersonID INTEGER DEFAULT -1,
	DateTimeCreated TEXT);
CREATE TABLE AuditScopeItem (AuditID INTEGER, LookupItemId INTEGER, ScopeItemType INTEGER, IsMainScopeItem INTEGER DEFAULT 0,
	IsPlanned INTEGER DEFAULT 0, IsActual INTEGER DEFAULT 0);
CREATE TABLE AuditObservation (ID INTEGER PRIMARY KEY, AuditID INTEGER, Number TEXT, RaisedByPersonID INTEGER DEFAULT -1,
	DateRaisedDateTime TEXT, Details TEXT, RaisedFromQuestionID INTEGER DEFAULT -1);
CREATE TABLE AuditAttachment (ID INTEGER PRIMARY KEY, AuditID INTEGER, Name TEXT, StorageType INTEGER DEFAULT 0,
	ChecklistQuestionID INTEGER DEFAULT -1);
CREATE TABLE AuditCheckout (ID INTEGER PRIMARY KEY, AuditID INTEGER, CheckoutKey TEXT, SecurityID INTEGER, PersonID INTEGER,
	CheckoutDateTime TEXT);
CREATE TABLE AuditChecklistTemplate (ID INTEGER PRIMARY KEY, FriendlyName TEXT, Description TEXT);
CREATE TABLE AuditChecklistTemplateQuestion (ID INTEGER PRIMARY KEY, AuditChecklistTemplateID INTEGER, QuestionText TEXT, Number TEXT,
	Level INTEGER DEFAULT 0, SortOrder INTEGER DEFAULT 0, Guidance TEXT, IsCategory INTEGER DEFAULT 0, AreaOfStandardID INTEGER DEFAULT -1,
	Score INTEGER DEFAULT 0, UsePredefinedResponse INTEGER DEFAULT 0, YesResponseText TEXT, AllowEditYesResponseText INTEGER DEFAULT 0,
	NoResponseText TEXT, AllowEditNoResponseText INTEGER DEFAULT 0, RaiseNcOnNoResponse INTEGER DEFAULT 0, NoResponseNcSeverityID INTEGER DEFAULT -1,
	NoResponseNcSourceID INTEGER DEFAULT -1, PartialResponseText TEXT, AllowEditPartialResponseText INTEGER DEFAULT 0,
	RaiseNcOnPartialResponse INTEGER DEFAULT 0, PartialResponseNcSeverityID INTEGER DEFAULT -1, PartialResponseNcSourceID INTEGER DEFAULT -1);
CREATE TABLE AuditChecklistTemplateQuestionAreaOfStandard (AuditChecklistTemplateQuestionID INTEGER, AreaOfStandardID INTEGER);
CREATE VIEW AuditChecklistTemplateQuestionAreaOfStandardView AS SELECT l.*, s.StandardName, s.StandardDescription
	FROM AuditChecklistTemplateQuestionAreaOfStandard l LEFT JOIN AreaOfStandardStandard s ON s.ID = l.AreaOfStandardID;
CREATE TABLE AuditUserDefinedField1 (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE AuditUserDefinedField2 (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE AuditQuestionSecondaryAssessment (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE OtherSubject (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);

INSERT INTO AuditStatus (ID, Name) VALUES (1, 'Scheduled'), (2, 'In progress'), (3, 'Findings complete'), (4, 'Closed');
INSERT INTO AuditCategory (ID, Description, RaiseFindingsAsOccIncident) VALUES (1, 'Internal audit', 0), (2, 'Supplier audit', 1);
INSERT INTO AuditUserDefinedField1 (ID, Name, ParentID) VALUES (1, 'North site', -1), (2, 'Building A', 1), (3, 'South site', -1);
INSERT INTO AuditUserDefinedField2 (ID, Name, ParentID) VALUES (1, '2027 programme', -1), (2, 'Quarter 1', 1);
INSERT INTO AuditQuestionSecondaryAssessment (ID, Name, ParentID) VALUES (1, 'Observation only', -1), (2, 'Follow-up needed', -1), (3, 'Within 30 days', 2);
INSERT INTO OtherSubject (ID, Name, ParentID) VALUES (1, 'Housekeeping', -1), (2, 'Waste handling', 1), (3, 'Site security', -1);

INSERT INTO Audit (ID, Number, Title, TitleSource, StatusID, SeriesInfo, AuditCategoryID, Overview, ScheduledDuration, ScheduledDurationUnitID,
	ScheduledStartDateTime, ScheduledEndDateTime, UserDefinedField1ID, UserDefinedField2ID, ScheduleConfirmed, TargetDateTime) VALUES
	(1, 'AUD-0001', 'Calibration control', 'Manual', 1, 'Internal audit programme 2027', 1, 'Check that measuring equipment is calibrated and labelled.',
	 2, 3, '2027-01-11 09:00:00', '2027-01-12 17:00:00', 2, 1, 1, '2027-02-12 00:00:00');
INSERT INTO Audit (ID, Number, Title, TitleSource, StatusID, SeriesInfo, AuditCategoryID, Overview, ActualDuration, ActualDurationUnitID,
	ScheduledDuration, ScheduledDurationUnitID, ActualStartDateTime, ActualEndDateTime, ScheduledStartDateTime, ScheduledEndDateTime,
	ScheduleConfirmed, FindingsCompleteDateTime, AgreedByPersonID, AgreedOnDateTime) VALUES
	(2, 'AUD-0002', 'Calibration control', 'Manual', 4, 'Internal audit programme 2026', 1, 'Last year''s calibration audit.', 1, 3,
	 1, 3, '2026-01-12 09:00:00', '2026-01-12 16:00:00', '2026-01-12 09:00:00', '2026-01-12 17:00:00', 1, '2026-01-13 12:00:00', 1, '2026-01-14 09:00:00');

INSERT INTO AuditChecklist (ID, AuditID, Title, Description) VALUES (1, 1, 'Calibration records', 'Records of every instrument'),
	(2, 1, 'Measuring equipment', 'Equipment on the workshop floor'), (3, 2, 'Calibration records', 'Records of every instrument');
INSERT INTO AuditChecklistQuestion (ID, AuditChecklistID, QuestionText, Number, SortOrder, Level, IsCategory) VALUES
	(1, 1, 'Records', '1', 1, 0, 1);
INSERT INTO AuditChecklistQuestion (ID, AuditChecklistID, QuestionText, Number, Score, AreaOfStandardID, Guidance, SortOrder, Level,
	UsePredefinedResponse, YesResponseText, NoResponseText, PartialResponseText, AllowEditNoResponseText, RaiseNcOnNoResponse,
	NoResponseNCRaiseAsOccInc, NoResponseNCRiskAssessmentID, NoResponseNcSeverityID, NoResponseNcSourceID, SecondaryResponseID,
	NoResponseSecondaryResponseRequired) VALUES
	(2, 1, 'Are calibration records kept for every instrument?', '1.1', 5, 3, 'Sample five instruments.', 2, 1,
	 1, 'Records are complete', 'Records are missing', 'Some records are missing', 1, 1, 0, 1, 2, 1, -1, 1);
INSERT INTO AuditChecklistQuestion (ID, AuditChecklistID, QuestionText, Number, Score, Guidance, SortOrder, Level) VALUES
	(3, 1, 'Are instruments labelled with their next calibration date?', '1.2', 3, 'Look at the labels.', 3, 1);
INSERT INTO AuditChecklistQuestion (ID, AuditChecklistID, QuestionText, Number, Score, AreaOfStandardID, SortOrder, Level,
	UsePredefinedResponse, YesResponseText, NoResponseText, PartialResponseText, AllowEditPartialResponseText, RaiseNcOnPartialResponse,
	PartialResponseNCRaiseAsOccInc, PartialResponseNCRiskAssessmentID, PartialResponseNcSeverityID, PartialResponseNcSourceID,
	SecondaryResponseID, PartialResponseSecondaryResponseRequired) VALUES
	(4, 2, 'Is out-of-tolerance equipment quarantined?', '2.1', 5, 4, 1, 1,
	 1, 'Yes, quarantined', 'No, still in use', 'Quarantined but not labelled', 1, 1, 1, 2, 1, 1, 2, 1);
INSERT INTO AuditChecklistQuestion (ID, AuditChecklistID, QuestionText, Number, Score, ActualScore, SortOrder, Level, Response) VALUES
	(5, 3, 'Are calibration records kept for every instrument?', '1.1', 5, 4, 1, 1, 'Two records were late.');
INSERT INTO AuditChecklistQuestionAreaOfStandard (AuditChecklistQuestionID, AreaOfStandardID) VALUES (2, 3), (3, 3), (3, 4), (4, 4), (5, 3);
INSERT INTO AuditChecklistQuestionAuditorAction (ID, AuditChecklistQuestionID, Reference, Action, IsChecked) VALUES
	(1, 3, 'A1', 'Check the labels of five instruments', 0);
INSERT INTO AuditChecklistQuestionClassification (AuditChecklistQuestionID, ClassificationItemID) VALUES (2, 2), (4, 2);
INSERT INTO Auditor (AuditID, PersonID, IsLeadAuditor, Note) VALUES (1, 1, 1, 'Lead auditor'), (2, 2, 1, NULL);
INSERT INTO Auditee (AuditID, PersonID, Note) VALUES (1, 2, 'Calibration technician');
INSERT INTO AuditNote (ID, AuditID, NoteText, NoteSubject, CreatedByPersonID, DateTimeCreated) VALUES
	(1, 1, 'Agree the scope with the workshop supervisor.', 'Opening meeting', 1, '2026-12-01 10:00:00');
INSERT INTO AuditScopeItem (AuditID, LookupItemId, ScopeItemType, IsMainScopeItem, IsPlanned, IsActual) VALUES
	(1, 3, 1, 1, 1, 0), (1, 3, 6, 0, 1, 0), (1, 2, 2, 0, 1, 0), (1, 1, 7, 0, 1, 0), (1, 101, 8, 0, 1, 0), (2, 3, 1, 1, 1, 1);
INSERT INTO AuditObservation (ID, AuditID, Number, RaisedByPersonID, DateRaisedDateTime, Details, RaisedFromQuestionID) VALUES
	(1, 2, 'OB1', 2, '2026-01-12 11:00:00', 'Two calibration records were signed late.', 5);
INSERT INTO AuditAttachment (ID, AuditID, Name, StorageType, ChecklistQuestionID) VALUES (1, 1, 'Calibration schedule', 0, -1);
INSERT INTO AuditAttachmentItem (ID, AuditAttachmentID, DisplayFileName, AbsolutePath, FileData, FileSize, IsEmbedded, IsURL, IsIndex, ModifiedDateTime) VALUES
	(1, 1, 'calibration-schedule.txt', NULL,
	 X'43616C6962726174696F6E207363686564756C6520323032370A42616C616E636520422D30313A2064756520323032372D30312D32300A43616C6970657220432D30373A2064756520323032372D30322D30330A',
	 84, 1, 0, 0, '2026-12-01 10:00:00'),
	(2, 1, 'http://127.0.0.1/calibration-procedure', 'http://127.0.0.1/calibration-procedure', NULL, 0, 0, 1, 0, '2026-12-01 10:00:00');

INSERT INTO AuditChecklistTemplate (ID, FriendlyName, Description) VALUES (1, 'Calibration checklist', 'Questions for a calibration control audit');
INSERT INTO AuditChecklistTemplateQuestion (ID, AuditChecklistTemplateID, QuestionText, Number, Level, SortOrder, IsCategory) VALUES
	(1, 1, 'Calibration', '1', 0, 1, 1);
INSERT INTO AuditChecklistTemplateQuestion (ID, AuditChecklistTemplateID, QuestionText, Number, Level, SortOrder, Guidance, AreaOfStandardID,
	Score, UsePredefinedResponse, YesResponseText, NoResponseText, AllowEditNoResponseText, RaiseNcOnNoResponse, NoResponseNcSeverityID,
	NoResponseNcSourceID, PartialResponseText) VALUES
	(2, 1, 'Are calibration records kept?', '1.1', 1, 2, 'Sample five instruments.', 3, 5, 1, 'Yes', 'No', 1, 1, 2, 1, 'Partly');
INSERT INTO AuditChecklistTemplateQuestion (ID, AuditChecklistTemplateID, QuestionText, Number, Level, SortOrder, AreaOfStandardID, Score) VALUES
	(3, 1, 'Is equipment labelled?', '1.2', 1, 3, 4, 3);
INSERT INTO AuditChecklistTemplateQuestionAreaOfStandard (AuditChecklistTemplateQuestionID, AreaOfStandardID) VALUES (2, 3), (3, 4);
