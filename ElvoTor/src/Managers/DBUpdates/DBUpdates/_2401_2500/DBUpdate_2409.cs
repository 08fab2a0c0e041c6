namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Lets [persons].[CreatePerson] and [persons].[UpdatePerson] write the Suffix (1039) and Photo
    /// (1046) fields and the widened phone and fax (2406).
    /// </summary>
    [DBUpdateInformation(2409, "Change the stored procedures [persons].[CreatePerson] and [persons].[UpdatePerson] to handle Suffix and Photo")]
    public class DBUpdate_2409 : DBUpdateBase
    {
        public DBUpdate_2409()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string CREATE_PERSON =
@"ALTER PROCEDURE [persons].[CreatePerson]
    @IDSystem INT, @ID INT, @Title VARCHAR(25), @FirstName NVARCHAR(50), @MiddleName NVARCHAR(50), @LastName NVARCHAR(50),
    @Suffix VARCHAR(20), @Type TINYINT, @Number NVARCHAR(20), @Status TINYINT, @Phone NVARCHAR(100), @WorkFax NVARCHAR(100),
    @Email NVARCHAR(100), @Organization NVARCHAR(50), @WorkPlace NVARCHAR(50), @Profession NVARCHAR(50), @Department NVARCHAR(50),
    @Office NVARCHAR(50), @Notes NVARCHAR(MAX), @CreationDateTime DATETIME, @EmployeeValidDateTime DATETIME, @IDUser INT,
    @VisitorInDateTime DATETIME, @VisitorOutDateTime DATETIME, @AddressStreet NVARCHAR(50), @AddressCity NVARCHAR(30),
    @AddressZipCode NVARCHAR(10), @AddressState NVARCHAR(30), @AddressCountry NVARCHAR(30), @Photo IMAGE
AS
    INSERT INTO [dbo].[Persons] ([IDSystem], [ID], [Title], [FirstName], [MiddleName], [LastName], [Suffix], [Type], [Number], [Status], [Phone], [WorkFax], [Email], [Organization], [WorkPlace], [Profession], [Department], [Office], [Notes], [CreationDateTime], [EmployeeValidDateTime], [IDUser], [VisitorInDateTime], [VisitorOutDateTime], [AddressStreet], [AddressCity], [AddressZipCode], [AddressState], [AddressCountry], [Photo])
    VALUES (@IDSystem, @ID, @Title, @FirstName, @MiddleName, @LastName, @Suffix, @Type, @Number, @Status, @Phone, @WorkFax, @Email, @Organization, @WorkPlace, @Profession, @Department, @Office, @Notes, @CreationDateTime, @EmployeeValidDateTime, @IDUser, @VisitorInDateTime, @VisitorOutDateTime, @AddressStreet, @AddressCity, @AddressZipCode, @AddressState, @AddressCountry, @Photo)";

            const string UPDATE_PERSON =
@"ALTER PROCEDURE [persons].[UpdatePerson]
    @ID INT, @IDSystem INT, @Title VARCHAR(25), @FirstName NVARCHAR(50), @MiddleName NVARCHAR(50), @LastName NVARCHAR(50),
    @Suffix VARCHAR(20), @Number NVARCHAR(20), @Status TINYINT, @Phone NVARCHAR(100), @WorkFax NVARCHAR(100), @Email NVARCHAR(100),
    @Organization NVARCHAR(50), @WorkPlace NVARCHAR(50), @Profession NVARCHAR(50), @Department NVARCHAR(50), @Office NVARCHAR(50),
    @Notes NVARCHAR(MAX), @CreationDateTime DATETIME, @EmployeeValidDateTime DATETIME, @IDUser INT, @VisitorInDateTime DATETIME,
    @VisitorOutDateTime DATETIME, @AddressStreet NVARCHAR(50), @AddressCity NVARCHAR(30), @AddressZipCode NVARCHAR(10),
    @AddressState NVARCHAR(30), @AddressCountry NVARCHAR(30), @Photo IMAGE
AS
    UPDATE [dbo].[Persons] SET [Title] = @Title, [FirstName] = @FirstName, [MiddleName] = @MiddleName, [LastName] = @LastName, [Suffix] = @Suffix,
        [Number] = @Number, [Status] = @Status, [Phone] = @Phone, [WorkFax] = @WorkFax, [Email] = @Email, [Organization] = @Organization,
        [WorkPlace] = @WorkPlace, [Profession] = @Profession, [Department] = @Department, [Office] = @Office, [Notes] = @Notes,
        [CreationDateTime] = @CreationDateTime, [EmployeeValidDateTime] = @EmployeeValidDateTime, [IDUser] = @IDUser,
        [VisitorInDateTime] = @VisitorInDateTime, [VisitorOutDateTime] = @VisitorOutDateTime, [AddressStreet] = @AddressStreet,
        [AddressCity] = @AddressCity, [AddressZipCode] = @AddressZipCode, [AddressState] = @AddressState, [AddressCountry] = @AddressCountry,
        [Photo] = @Photo
    WHERE [IDSystem] = @IDSystem AND [ID] = @ID";

            connection.CreateQuery(CREATE_PERSON).Execute();
            connection.CreateQuery(UPDATE_PERSON).Execute();
        }
    }
}
