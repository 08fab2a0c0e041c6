namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the persons schema, the [dbo].[Persons] table and the person procedures that steps
    /// 406-415 change or drop. Suffix (1039) and Photo (1046) are added later.
    /// </summary>
    [DBUpdateInformation(5, "Create schema persons, table [dbo].[Persons] and its stored procedures")]
    public class DBUpdate_005 : DBUpdateBase
    {
        public DBUpdate_005()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string TABLE =
@"CREATE TABLE [dbo].[Persons](
	[IDSystem] INT NOT NULL,
	[ID] INT NOT NULL,
	[Title] NVARCHAR(25) NOT NULL,
	[FirstName] NVARCHAR(50) NULL,
	[MiddleName] NVARCHAR(50) NULL,
	[LastName] NVARCHAR(50) NULL,
	[Type] TINYINT NOT NULL,
	[Number] NVARCHAR(20) NULL,
	[Status] TINYINT NOT NULL,
	[Phone] NVARCHAR(35) NULL,
	[WorkFax] NVARCHAR(35) NULL,
	[Email] NVARCHAR(100) NULL,
	[Organization] NVARCHAR(50) NULL,
	[WorkPlace] NVARCHAR(50) NULL,
	[Profession] NVARCHAR(50) NULL,
	[Department] NVARCHAR(50) NULL,
	[Office] NVARCHAR(50) NULL,
	[Notes] NVARCHAR(MAX) NULL,
	[CreationDateTime] DATETIME NULL,
	[EmployeeValidDateTime] DATETIME NULL,
	[IDUser] INT NOT NULL DEFAULT(0),
	[VisitorInDateTime] DATETIME NULL,
	[VisitorOutDateTime] DATETIME NULL,
	[AddressStreet] NVARCHAR(50) NULL,
	[AddressCity] NVARCHAR(30) NULL,
	[AddressZipCode] NVARCHAR(10) NULL,
	[AddressState] NVARCHAR(30) NULL,
	[AddressCountry] NVARCHAR(30) NULL,
	CONSTRAINT [PK_Persons] PRIMARY KEY ([IDSystem], [ID])
)";

            const string COLUMNS = "[IDSystem], [ID], [Title], [FirstName], [MiddleName], [LastName], [Type], [Number], [Status], [Phone], [WorkFax], [Email], [Organization], [WorkPlace], [Profession], [Department], [Office], [Notes], [CreationDateTime], [EmployeeValidDateTime], [IDUser], [VisitorInDateTime], [VisitorOutDateTime], [AddressStreet], [AddressCity], [AddressZipCode], [AddressState], [AddressCountry]";

            const string CREATE_PERSON =
@"CREATE PROCEDURE [persons].[CreatePerson]
    @IDSystem INT, @ID INT, @Title NVARCHAR(25), @FirstName NVARCHAR(50), @MiddleName NVARCHAR(50), @LastName NVARCHAR(50),
    @Type TINYINT, @Number NVARCHAR(20), @Status TINYINT, @Phone NVARCHAR(35), @WorkFax NVARCHAR(35), @Email NVARCHAR(100),
    @Organization NVARCHAR(50), @WorkPlace NVARCHAR(50), @Profession NVARCHAR(50), @Department NVARCHAR(50), @Office NVARCHAR(50),
    @Notes NVARCHAR(MAX), @CreationDateTime DATETIME, @EmployeeValidDateTime DATETIME, @IDUser INT, @VisitorInDateTime DATETIME,
    @VisitorOutDateTime DATETIME, @AddressStreet NVARCHAR(50), @AddressCity NVARCHAR(30), @AddressZipCode NVARCHAR(10),
    @AddressState NVARCHAR(30), @AddressCountry NVARCHAR(30)
AS
    INSERT INTO [dbo].[Persons] (" + COLUMNS + @")
    VALUES (@IDSystem, @ID, @Title, @FirstName, @MiddleName, @LastName, @Type, @Number, @Status, @Phone, @WorkFax, @Email, @Organization, @WorkPlace, @Profession, @Department, @Office, @Notes, @CreationDateTime, @EmployeeValidDateTime, @IDUser, @VisitorInDateTime, @VisitorOutDateTime, @AddressStreet, @AddressCity, @AddressZipCode, @AddressState, @AddressCountry)";

            const string UPDATE_PERSON =
@"CREATE PROCEDURE [persons].[UpdatePerson]
    @ID INT, @IDSystem INT, @Title NVARCHAR(25), @FirstName NVARCHAR(50), @MiddleName NVARCHAR(50), @LastName NVARCHAR(50),
    @Number NVARCHAR(20), @Status TINYINT
AS
    UPDATE [dbo].[Persons] SET [Title] = @Title, [FirstName] = @FirstName, [MiddleName] = @MiddleName, [LastName] = @LastName, [Number] = @Number, [Status] = @Status
    WHERE [IDSystem] = @IDSystem AND [ID] = @ID";

            const string DELETE_PERSON_BY_ID =
@"CREATE PROCEDURE [persons].[DeletePersonByID]
    @ID INT
AS
    DELETE FROM [dbo].[Persons] WHERE [ID] = @ID";

            const string GET_PERSONS =
@"CREATE PROCEDURE [persons].[GetPersons]
AS
    SELECT * FROM [dbo].[Persons]";

            const string GET_EMPLOYEES =
@"CREATE PROCEDURE [persons].[GetEmployees]
AS
    SELECT * FROM [dbo].[Persons] WHERE [Type] = 1";

            const string GET_VISITORS =
@"CREATE PROCEDURE [persons].[GetVisitors]
AS
    SELECT * FROM [dbo].[Persons] WHERE [Type] = 2";

            this.CreateSchema(connection, "persons");
            connection.CreateQuery(TABLE).Execute();
            connection.CreateQuery(CREATE_PERSON).Execute();
            connection.CreateQuery(UPDATE_PERSON).Execute();
            connection.CreateQuery(DELETE_PERSON_BY_ID).Execute();
            connection.CreateQuery(GET_PERSONS).Execute();
            connection.CreateQuery(GET_EMPLOYEES).Execute();
            connection.CreateQuery(GET_VISITORS).Execute();
        }
    }
}
