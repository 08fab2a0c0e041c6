namespace ElvoTor.Managers.DBUpdates.DBUpdates._201_300
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Makes the hand-out, hand-in and hand-out/in text template tables of steps 211, 218 and 247 hold
    /// the fields of the hand-outs, hand-ins and templates, and their procedures take and return them.
    /// </summary>
    [DBUpdateInformation(261, "Change the HandOuts, HandIns and HandOutTextTemplates tables and their stored procedures to the hand-out and hand-in fields")]
    public class DBUpdate_261 : DBUpdateBase
    {
        public DBUpdate_261()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string[] queries =
            {
                "DROP TABLE [handOutTextTemplates].[HandOutTextTemplates]",
                "DROP TABLE [handOuts].[HandOuts]",
                "DROP TABLE [handIns].[HandIns]",

@"CREATE TABLE [handOutTextTemplates].[HandOutTextTemplates](
	[ID] INT IDENTITY(1, 1) NOT NULL,
	[Name] NVARCHAR(50) NOT NULL,
	[TemplateText] NVARCHAR(MAX) NULL,
	[Type] TINYINT NOT NULL,
	CONSTRAINT [PK_HandOutTextTemplates] PRIMARY KEY ([ID])
)",

@"CREATE TABLE [handOuts].[HandOuts](
	[IDSystem] INT NOT NULL,
	[ID] INT NOT NULL,
	[KeyType] TINYINT NOT NULL,
	[IDKey] INT NOT NULL,
	[IDUser] INT NOT NULL,
	[IDPerson] INT NOT NULL,
	[PersonType] TINYINT NOT NULL,
	[HandOutDateTime] DATETIME NULL,
	[HandInDateTime] DATETIME NULL,
	[HandOutText] NVARCHAR(MAX) NULL,
	[CreationDateTime] DATETIME NULL,
	[IDHandIn] INT NOT NULL DEFAULT(0),
	CONSTRAINT [PK_HandOuts] PRIMARY KEY ([IDSystem], [ID])
)",

@"CREATE TABLE [handIns].[HandIns](
	[IDSystem] INT NOT NULL,
	[ID] INT NOT NULL,
	[IDHandOut] INT NOT NULL,
	[HandInText] NVARCHAR(MAX) NULL,
	[CreationDateTime] DATETIME NULL,
	CONSTRAINT [PK_HandIns] PRIMARY KEY ([IDSystem], [ID])
)",

@"ALTER PROCEDURE [handOutTextTemplates].[GetHandOutTextTemplates]
AS
	SELECT [ID], [Name], [TemplateText], [Type] FROM [handOutTextTemplates].[HandOutTextTemplates]",

@"ALTER PROCEDURE [handOutTextTemplates].[CreateHandOutTextTemplate]
	@name NVARCHAR(50),
	@templateText NVARCHAR(MAX),
	@templateType TINYINT
AS
BEGIN
	SET NOCOUNT ON;
	INSERT INTO [handOutTextTemplates].[HandOutTextTemplates]([Name], [TemplateText], [Type]) VALUES(@name, @templateText, @templateType);
	SELECT CAST(SCOPE_IDENTITY() AS INT) AS [ID];
END",

@"CREATE PROCEDURE [handOutTextTemplates].[CreateHandOutTextTemplateExtended]
	@id INT,
	@name NVARCHAR(50),
	@templateText NVARCHAR(MAX),
	@templateType TINYINT
AS
BEGIN
	SET IDENTITY_INSERT [handOutTextTemplates].[HandOutTextTemplates] ON;
	INSERT INTO [handOutTextTemplates].[HandOutTextTemplates]([ID], [Name], [TemplateText], [Type]) VALUES(@id, @name, @templateText, @templateType);
	SET IDENTITY_INSERT [handOutTextTemplates].[HandOutTextTemplates] OFF;
END",

@"ALTER PROCEDURE [handOutTextTemplates].[UpdateHandOutTextTemplate]
	@id INT,
	@name NVARCHAR(50),
	@templateText NVARCHAR(MAX)
AS
	UPDATE [handOutTextTemplates].[HandOutTextTemplates] SET [Name]=@name, [TemplateText]=@templateText WHERE [ID]=@id",

@"ALTER PROCEDURE [handOutTextTemplates].[DeleteHandOutTextTemplate]
	@id INT
AS
	DELETE FROM [handOutTextTemplates].[HandOutTextTemplates] WHERE [ID]=@id",

@"CREATE PROCEDURE [handOutTextTemplates].[DeleteHandOutTextTemplates]
AS
	DELETE FROM [handOutTextTemplates].[HandOutTextTemplates]",

@"ALTER PROCEDURE [handOuts].[GetHandOutsBySystem]
	@idSystem INT
AS
	SELECT * FROM [handOuts].[HandOuts] WHERE [IDSystem]=@idSystem",

@"ALTER PROCEDURE [handOuts].[GetHandOutByID]
	@idSystem INT,
	@id INT
AS
	SELECT * FROM [handOuts].[HandOuts] WHERE [IDSystem]=@idSystem AND [ID]=@id",

@"ALTER PROCEDURE [handOuts].[CreateHandOut]
	@idSystem INT,
	@id INT,
	@keyType TINYINT,
	@idKey INT,
	@idUser INT,
	@idPerson INT,
	@personType TINYINT,
	@handOutDateTime DATETIME,
	@handInDateTime DATETIME,
	@handOutText NVARCHAR(MAX),
	@creationDateTime DATETIME,
	@idHandIn INT
AS
	INSERT INTO [handOuts].[HandOuts]([IDSystem], [ID], [KeyType], [IDKey], [IDUser], [IDPerson], [PersonType], [HandOutDateTime], [HandInDateTime], [HandOutText], [CreationDateTime], [IDHandIn])
	VALUES(@idSystem, @id, @keyType, @idKey, @idUser, @idPerson, @personType, @handOutDateTime, @handInDateTime, @handOutText, @creationDateTime, @idHandIn)",

@"ALTER PROCEDURE [handOuts].[UpdateHandOut]
	@idSystem INT,
	@id INT,
	@handOutDateTime DATETIME,
	@handInDateTime DATETIME,
	@handOutText NVARCHAR(MAX),
	@idHandIn INT
AS
	UPDATE [handOuts].[HandOuts] SET [HandOutDateTime]=@handOutDateTime, [HandInDateTime]=@handInDateTime, [HandOutText]=@handOutText, [IDHandIn]=@idHandIn
	WHERE [IDSystem]=@idSystem AND [ID]=@id",

@"ALTER PROCEDURE [handOuts].[DeleteHandOutsBySystem]
	@idSystem INT
AS
	DELETE FROM [handOuts].[HandOuts] WHERE [IDSystem]=@idSystem",

@"ALTER PROCEDURE [handIns].[GetHandInsBySystem]
	@IDSystem INT
AS
	SELECT * FROM [handIns].[HandIns] WHERE [IDSystem]=@IDSystem",

@"ALTER PROCEDURE [handIns].[GetHandInByID]
	@IDSystem INT,
	@ID INT
AS
	SELECT * FROM [handIns].[HandIns] WHERE [IDSystem]=@IDSystem AND [ID]=@ID",

@"ALTER PROCEDURE [handIns].[CreateHandIn]
	@IDSystem INT,
	@ID INT,
	@IDHandOut INT,
	@HandInText NVARCHAR(MAX),
	@CreationDateTime DATETIME
AS
	INSERT INTO [handIns].[HandIns]([IDSystem], [ID], [IDHandOut], [HandInText], [CreationDateTime])
	VALUES(@IDSystem, @ID, @IDHandOut, @HandInText, @CreationDateTime)",

@"ALTER PROCEDURE [handIns].[DeleteHandInsBySystem]
	@IDSystem INT
AS
	DELETE FROM [handIns].[HandIns] WHERE [IDSystem]=@IDSystem",
            };

            foreach (string query in queries)
            {
                connection.CreateQuery(query).Execute();
            }
        }
    }
}
