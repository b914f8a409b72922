-- Stand-in for the host's incident, occurrence and risk tables: schema, then a small seed.
CREATE TABLE IncidentStatus (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE IncidentSourceType (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE Severity (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE RootCause (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE Resolution (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE FaultCategory (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE Incident (ID INTEGER PRIMARY KEY, Number TEXT, Details TEXT, Keywords TEXT, RaisedBy TEXT,
	AssociatedDocumentID INTEGER, FaultCategoryID INTEGER, OwnerPersonID INTEGER, RaisedAgainstProcessID INTEGER,
	RaisedAgainstProductServiceID INTEGER, ResolutionID INTEGER, RootCauseID INTEGER, SeverityID INTEGER,
	IncidentSourceTypeID INTEGER, StatusID INTEGER, RaisedAgainstDepartmentID INTEGER, RaisedAgainstSupplierID INTEGER,
	RaisedAgainstPersonID INTEGER, RaisingPersonID INTEGER, RaisingCustomerID INTEGER, RaisingContactID INTEGER,
	RaisedFromQuestionID INTEGER, RaisedAgainstAreaOfStandardID INTEGER, AuditID INTEGER, ClosedByPersonID INTEGER,
	RaisedDateTime TEXT, TargetDateTime TEXT, ClosedDateTime TEXT);
CREATE TABLE IncidentAreaOfStandard (ID INTEGER PRIMARY KEY, IncidentID INTEGER, AreaOfStandardID INTEGER);
CREATE TABLE IncidentTemplate (ID INTEGER PRIMARY KEY, Name TEXT, OwnerPersonID INTEGER, StatusID INTEGER,
	IsDefaultTemplate INTEGER, TargetDuration INTEGER, TemplateModule INTEGER);
CREATE TABLE IncidentTemplateAssignedSource (ID INTEGER PRIMARY KEY, IncidentTemplateID INTEGER, IncidentSourceTypeID INTEGER);

CREATE TABLE ReportType (ID INTEGER PRIMARY KEY, Name TEXT, IsVisible INTEGER);
CREATE TABLE ClassificationItem (ID INTEGER PRIMARY KEY, ListTypeID INTEGER, ListName TEXT, ForeignID INTEGER,
	Name TEXT, ParentID INTEGER NOT NULL DEFAULT -1);
CREATE TABLE OccurrenceIncident (ID INTEGER PRIMARY KEY, Number TEXT, Title TEXT, SourceLink TEXT, ReportTypeID INTEGER,
	OccurrenceTypeName TEXT, OwnerPersonID INTEGER, StatusID INTEGER, AuditID INTEGER, RaisedFromQuestionID INTEGER,
	RiskAssessmentMatrixID INTEGER, SelectedCellID INTEGER, RiskValue TEXT, RiskColour TEXT,
	EventDate TEXT, TargetDate TEXT);
CREATE TABLE OccurrenceIncidentClassification (ID INTEGER PRIMARY KEY, OccurrenceIncidentID INTEGER, ClassificationItemID INTEGER);
CREATE TABLE OccurrenceIncidentTemplate (ID INTEGER PRIMARY KEY, Name TEXT, IsDefault INTEGER, StatusID INTEGER,
	OwnerPersonID INTEGER, ReportTypeID INTEGER, TargetDuration INTEGER);
CREATE TABLE OccurrenceIncidentWizardPublishedModule (ID INTEGER PRIMARY KEY, Name TEXT);
CREATE TABLE PublishedModuleRiskMatrix (ID INTEGER PRIMARY KEY, PublishedModuleID INTEGER, RiskAssessmentMatrixID INTEGER,
	IsEnabled INTEGER);
CREATE TABLE RiskAssessmentMatrix (ID INTEGER PRIMARY KEY, Name TEXT, Description TEXT, Revision INTEGER, Status INTEGER,
	XAxisTitle TEXT, YAxisTitle TEXT, RangeXHighToLow INTEGER, XHighToLow INTEGER, RangeYHighToLow INTEGER, YHighToLow INTEGER);
CREATE TABLE MatrixXValue (ID INTEGER PRIMARY KEY, RiskAssessmentMatrixID INTEGER, Name TEXT, Description TEXT, SortOrder INTEGER);
CREATE TABLE MatrixYValue (ID INTEGER PRIMARY KEY, RiskAssessmentMatrixID INTEGER, Name TEXT, Description TEXT, SortOrder INTEGER);
CREATE TABLE MatrixPerspective (ID INTEGER PRIMARY KEY, RiskAssessmentMatrixID INTEGER, Name TEXT, Description TEXT, SortOrder INTEGER);
CREATE TABLE MatrixResult (ID INTEGER PRIMARY KEY, RiskAssessmentMatrixID INTEGER, Name TEXT, Description TEXT, SortOrder INTEGER,
	DefaultActionID INTEGER, DefaultActionName TEXT, Colour TEXT, IsDefaultBanding INTEGER);
CREATE TABLE MatrixCell (ID INTEGER PRIMARY KEY, RiskAssessmentMatrixID INTEGER, MatrixXValueID INTEGER, MatrixYValueID INTEGER,
	MatrixResultID INTEGER, CellValue INTEGER, DisplayValue TEXT);
CREATE TABLE MatrixPerspectiveCell (ID INTEGER PRIMARY KEY, RiskAssessmentMatrixID INTEGER, MatrixPerspectiveID INTEGER,
	MatrixYValueID INTEGER, Value TEXT);
CREATE VIEW MatrixCellView AS SELECT c.*, x.Name AS MatrixXValueName, x.Description AS MatrixXValueDescription,
	y.Name AS MatrixYValueName, y.Description AS MatrixYValueDescription, r.Name AS MatrixResultName, r.Colour AS MatrixResultColour
	FROM MatrixCell c JOIN MatrixXValue x ON x.ID = c.MatrixXValueID JOIN MatrixYValue y ON y.ID = c.MatrixYValueID
	JOIN MatrixResult r ON r.ID = c.MatrixResultID;
CREATE VIEW MatrixPerspectiveCellView AS SELECT c.*, p.Name AS MatrixPerspectiveName, p.Description AS MatrixPerspectiveDescription,
	y.Name AS MatrixYValueName FROM MatrixPerspectiveCell c JOIN MatrixPerspective p ON p.ID = c.MatrixPerspectiveID
	JOIN MatrixYValue y ON y.ID = c.MatrixYValueID;
CREATE TABLE QuestionRiskAssessment (ID INTEGER PRIMARY KEY, RiskAssessmentMatrixID INTEGER, SelectedCellID INTEGER);

CREATE TABLE Risk (Id INTEGER PRIMARY KEY, Title TEXT);
CREATE TABLE HazardRegister (HazardRegisterId INTEGER PRIMARY KEY, Name TEXT);
CREATE TABLE AssetRegister (AssetRegisterId INTEGER PRIMARY KEY, Name TEXT);

INSERT INTO IncidentStatus (ID, Name) VALUES (1, 'Open'), (2, 'Withdrawn'), (3, 'Closed');
INSERT INTO IncidentSourceType (ID, Name, ParentID) VALUES (1, 'Audit', -1), (2, 'Customer', -1), (3, 'Complaint', 2);
INSERT INTO Severity (ID, Name) VALUES (1, 'Minor'), (2, 'Major'), (3, 'Critical');
INSERT INTO RootCause (ID, Name, ParentID) VALUES (1, 'Hardware', -1), (2, 'Electrical', 1), (3, 'Wiring', 2), (4, 'People', -1), (5, 'Training', 4);
INSERT INTO Resolution (ID, Name, ParentID) VALUES (1, 'Rework', -1), (2, 'Replace', -1), (3, 'Supplier part', 2);
INSERT INTO FaultCategory (ID, Name, ParentID) VALUES (1, 'Product', -1), (2, 'Labelling', 1), (3, 'Process', -1), (4, 'Documentation', 3);
INSERT INTO IncidentTemplate (ID, Name, OwnerPersonID, StatusID, IsDefaultTemplate, TargetDuration, TemplateModule)
	VALUES (1, 'Audit non-conformance', 1, 1, 0, 14, 2), (2, 'General non-conformance', 1, 1, 1, -1, 0);
INSERT INTO IncidentTemplateAssignedSource (ID, IncidentTemplateID, IncidentSourceTypeID) VALUES (7, 1, 1);

INSERT INTO ReportType (ID, Name, IsVisible) VALUES (1, 'Audit finding', 1), (2, 'Near miss', 1), (3, 'Legacy report', 0);
INSERT INTO ClassificationItem (ID, ListTypeID, ListName, ForeignID, Name, ParentID) VALUES
	(1, 1, 'Location', -1, 'Site A', -1), (2, 1, 'Location', -1, 'Workshop', 1),
	(101, 2147480101, 'Risks', 101, 'Fire in workshop', -1), (102, 2147480101, 'Risks', 102, 'Data loss', -1),
	(201, 2147480100, 'Hazard registers', 201, 'Workshop hazards', -1), (202, 2147480100, 'Hazard registers', 202, 'Office hazards', -1),
	(301, 2147480099, 'Asset registers', 301, 'Forklift FL-1', -1), (302, 2147480099, 'Asset registers', 302, 'Server room', -1);
INSERT INTO OccurrenceIncidentTemplate (ID, Name, IsDefault, StatusID, OwnerPersonID, ReportTypeID, TargetDuration)
	VALUES (1, 'Near miss report', 0, 1, 1, 2, 7), (2, 'Audit occurrence', 1, 1, 1, 1, 28);
INSERT INTO OccurrenceIncidentWizardPublishedModule (ID, Name) VALUES (1, 'Audits');
INSERT INTO RiskAssessmentMatrix (ID, Name, Description, Revision, Status, XAxisTitle, YAxisTitle, RangeXHighToLow, XHighToLow, RangeYHighToLow, YHighToLow)
	VALUES (1, 'Likelihood and consequence', 'Two by two risk matrix', 1, 2, 'Likelihood', 'Consequence', 0, 0, 1, 0);
INSERT INTO PublishedModuleRiskMatrix (ID, PublishedModuleID, RiskAssessmentMatrixID, IsEnabled) VALUES (1, 1, 1, 1);
INSERT INTO MatrixXValue (ID, RiskAssessmentMatrixID, Name, Description, SortOrder) VALUES (1, 1, 'Unlikely', 'Less than once a year', 1), (2, 1, 'Likely', 'Monthly', 2);
INSERT INTO MatrixYValue (ID, RiskAssessmentMatrixID, Name, Description, SortOrder) VALUES (1, 1, 'Minor', 'First aid', 1), (2, 1, 'Major', 'Lost time', 2);
INSERT INTO MatrixPerspective (ID, RiskAssessmentMatrixID, Name, Description, SortOrder) VALUES (1, 1, 'People', 'Harm to people', 1);
INSERT INTO MatrixResult (ID, RiskAssessmentMatrixID, Name, Description, SortOrder, DefaultActionID, DefaultActionName, Colour, IsDefaultBanding)
	VALUES (1, 1, 'Low', 'Accept', 1, -1, NULL, 'Green', 1), (2, 1, 'Medium', 'Reduce', 2, -1, NULL, 'Amber', 0),
	(3, 1, 'High', 'Stop work', 3, -1, NULL, 'Red', 0);
INSERT INTO MatrixCell (ID, RiskAssessmentMatrixID, MatrixXValueID, MatrixYValueID, MatrixResultID, CellValue, DisplayValue)
	VALUES (1, 1, 1, 1, 1, 1, '1'), (2, 1, 2, 1, 2, 2, '2'), (3, 1, 1, 2, 2, 2, '2'), (4, 1, 2, 2, 3, 4, '4');
INSERT INTO MatrixPerspectiveCell (ID, RiskAssessmentMatrixID, MatrixPerspectiveID, MatrixYValueID, Value)
	VALUES (1, 1, 1, 1, 'Cuts and bruises'), (2, 1, 1, 2, 'Injury with time off work');
-- Question risk assessments 1 (No response: High) and 2 (Partial response: Medium) serve the questions of 02.
INSERT INTO QuestionRiskAssessment (ID, RiskAssessmentMatrixID, SelectedCellID) VALUES (1, 1, 4), (2, 1, 2);

INSERT INTO Risk (Id, Title) VALUES (101, 'Fire in workshop'), (102, 'Data loss');
INSERT INTO HazardRegister (HazardRegisterId, Name) VALUES (201, 'Workshop hazards'), (202, 'Office hazards');
INSERT INTO AssetRegister (AssetRegisterId, Name) VALUES (301, 'Forklift FL-1'), (302, 'Server room');
