-- Stand-in for the host database's common tables (users, people, lookups, documents, attachment items) and a small seed.
CREATE TABLE SecurityUser (ID INTEGER PRIMARY KEY, UserName TEXT NOT NULL, Password TEXT, PersonID INTEGER, LoginFailuresRemaining INTEGER, Permissions TEXT);
CREATE TABLE Person (ID INTEGER PRIMARY KEY, FirstName TEXT, MiddleName TEXT, LastName TEXT, DepartmentID INTEGER, CustomerID INTEGER, SupplierID INTEGER, Number TEXT, JobTitle TEXT, TelephoneNumber TEXT, Email1 TEXT);
CREATE TABLE Customer (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER);
CREATE TABLE Supplier (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER);
CREATE TABLE Department (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER);
CREATE TABLE AreaOfStandard (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER);
CREATE TABLE Process (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER);
CREATE TABLE ProductService (ID INTEGER PRIMARY KEY, Name TEXT, ParentID INTEGER);
CREATE TABLE DurationUnit (ID INTEGER PRIMARY KEY, Name TEXT);
CREATE TABLE CustomLabel (ID INTEGER PRIMARY KEY, FieldName TEXT, Label TEXT);
CREATE TABLE DocumentType (ID INTEGER PRIMARY KEY, Description TEXT, OfficePluginTagsEnabled BOOLEAN);
CREATE TABLE Document (ID INTEGER PRIMARY KEY, Title TEXT, Number TEXT, RevisionReference TEXT, DocumentTypeID INTEGER);
CREATE VIEW DocumentView AS SELECT d.ID, d.Title, d.Number, d.RevisionReference, t.Description AS DocumentTypeDescription
	FROM Document d LEFT JOIN DocumentType t ON t.ID = d.DocumentTypeID;
CREATE TABLE DocumentAttachment (ID INTEGER PRIMARY KEY, RevisionID INTEGER, Name TEXT, StorageType INTEGER);
CREATE TABLE RevisionAttachmentItem (ID INTEGER PRIMARY KEY, RevisionID INTEGER, DisplayFileName TEXT, AbsolutePath TEXT, FileData BLOB, FileSize BIGINT,
	Extension TEXT, ReadOnlyFileData BLOB, ReadOnlyFileSize BIGINT, ReadOnlyFileExtension TEXT, IsEmbedded BOOLEAN, IsURL BOOLEAN, IsIndex BOOLEAN, ModifiedDateTime DATETIME);
CREATE TABLE AuditAttachmentItem (ID INTEGER PRIMARY KEY, AuditAttachmentID INTEGER, DisplayFileName TEXT, AbsolutePath TEXT, FileData BLOB, FileSize BIGINT,
	IsEmbedded BOOLEAN, IsURL BOOLEAN, IsIndex BOOLEAN, ModifiedDateTime DATETIME);

INSERT INTO Department (ID, Name, ParentID) VALUES (1, 'Quality', -1), (2, 'Production', -1), (3, 'Assembly', 2), (4, 'Welding', 3);
INSERT INTO Customer (ID, Name, ParentID) VALUES (1, 'Northwind Group', -1), (2, 'Northwind Rail', 1), (3, 'Contoso Foods', -1);
INSERT INTO Supplier (ID, Name, ParentID) VALUES (1, 'Fabrikam Metals', -1), (2, 'Fabrikam Castings', 1), (3, 'Litware Labs', -1);
INSERT INTO AreaOfStandard (ID, Name, ParentID) VALUES (1, 'ISO 9001', -1), (2, '7 Support', 1), (3, '7.1.5 Monitoring and measuring resources', 2), (4, '8 Operation', 1);
INSERT INTO Process (ID, Name, ParentID) VALUES (1, 'Purchasing', -1), (2, 'Supplier evaluation', 1), (3, 'Calibration', -1);
INSERT INTO ProductService (ID, Name, ParentID) VALUES (1, 'Hardware', -1), (2, 'Electrical', 1), (3, 'Wiring', 2), (4, 'Field service', -1);
INSERT INTO DurationUnit (ID, Name) VALUES (1, 'Minutes'), (2, 'Hours'), (3, 'Days'), (4, 'Weeks');
INSERT INTO Person (ID, FirstName, MiddleName, LastName, DepartmentID, CustomerID, SupplierID, Number, JobTitle, TelephoneNumber, Email1) VALUES
	(1, 'Alice', NULL, 'Archer', 1, NULL, NULL, 'P001', 'Quality Manager', '0100 000001', 'alice@example.com'),
	(2, 'Bob', 'James', 'Baker', 3, NULL, NULL, 'P002', 'Auditor', '0100 000002', 'bob@example.com'),
	(3, 'Carol', NULL, 'Cole', NULL, 2, NULL, 'C001', 'Buyer', NULL, 'carol@example.com'),
	(4, 'Dan', NULL, 'Dale', NULL, NULL, 1, 'S001', 'Sales', NULL, 'dan@example.com');
INSERT INTO SecurityUser (ID, UserName, Password, PersonID, LoginFailuresRemaining, Permissions) VALUES
	(1, 'alice', 'alice-pw', 1, 5, 'AuditsModuleAccess,FullAuditWrite,FullAuditRead,OfflineAuditExport,DocumentCanChangeTags,DocumentCanChangeContractTags,DocumentCanChangePublicTags,DocumentCanChangeConfidentialTags'),
	(2, 'bob', 'bob-pw', 2, 5, 'AuditsModuleAccess,FullAuditRead'),
	(3, 'carol', 'carol-pw', 3, 0, 'AuditsModuleAccess');
INSERT INTO CustomLabel (ID, FieldName, Label) VALUES (1, 'Audit.UserDefinedField1', 'Site'), (2, 'Audit.UserDefinedField2', 'Programme'),
	(3, 'Incident.FaultCategory', 'Defect type'), (4, 'AuditTrail.Date', 'Trail date');
INSERT INTO DocumentType (ID, Description, OfficePluginTagsEnabled) VALUES (1, 'Procedure', 1), (2, 'Form', 0);
INSERT INTO Document (ID, Title, Number, RevisionReference, DocumentTypeID) VALUES (1, 'Quality Manual', 'QM-001', 'B', 1), (2, 'Calibration Record', 'F-010', 'A', 2);
INSERT INTO DocumentAttachment (ID, RevisionID, Name, StorageType) VALUES (1, 1, 'Quality Manual', 1), (2, 2, 'Calibration Record', 1);
INSERT INTO RevisionAttachmentItem (ID, RevisionID, DisplayFileName, AbsolutePath, FileData, FileSize, Extension, IsEmbedded, IsURL, IsIndex, ModifiedDateTime) VALUES
	(1, 1, 'QM-001.doc', NULL, X'5175616C697479204D616E75616C207B7B4E756D6265727D7D207265766973696F6E207B7B5265766973696F6E7D7D0A53636F70653A20616C6C2073697465732E0A', 66, '.doc', 1, 0, 1, '2026-01-15 09:00:00'),
	(2, 2, 'F-010.txt', NULL, X'43616C6962726174696F6E207265636F72640A496E737472756D656E742C20646174652C20726573756C740A', 44, '.txt', 1, 0, 1, '2026-02-01 10:30:00'),
	(3, 2, 'Calibration guide', 'http://127.0.0.1/calibration', NULL, 0, NULL, 0, 1, 0, '2026-02-01 10:30:00');
