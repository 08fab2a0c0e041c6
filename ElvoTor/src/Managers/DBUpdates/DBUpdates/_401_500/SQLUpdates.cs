// SQL scripts of the DB updates 401-424, 457 and 458 (users, persons, columns, texts to RTF, systems).
namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    internal static class SQLUpdate401
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [users].[DeleteUserByID]
    @IDSystem INT,
    @ID INT
AS
    DELETE FROM [dbo].[Users] WHERE [IDSystem] = @IDSystem AND [ID] = @ID";
        }
    }

    internal static class SQLUpdate402
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [users].[GetUserByID]
    @IDSystem INT,
    @ID INT
AS
    SELECT * FROM [dbo].[Users] WHERE [IDSystem] = @IDSystem AND [ID] = @ID";
        }
    }

    internal static class SQLUpdate403
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [users].[GetUsers]
AS
    SELECT * FROM [dbo].[Users]";
        }
    }

    internal static class SQLUpdate404
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [users].[UpdateUser]
    @IDSystem INT,
    @ID INT,
    @Name NVARCHAR(50),
    @Status TINYINT,
    @Role TINYINT,
    @Notes NVARCHAR(MAX),
    @Language NVARCHAR(MAX)
AS
    UPDATE [dbo].[Users] SET [Name] = @Name, [Status] = @Status, [Role] = @Role, [Notes] = @Notes, [Language] = @Language
    WHERE [IDSystem] = @IDSystem AND [ID] = @ID";
        }
    }

    internal static class SQLUpdate405
    {
        internal static class res
        {
            internal const string Query = @"CREATE PROCEDURE [users].[DeleteUsersBySystem]
    @IDSystem INT
AS
    DELETE FROM [dbo].[Users] WHERE [IDSystem] = @IDSystem";
        }
    }

    internal static class SQLUpdate406
    {
        internal static class res
        {
            internal const string Query = @"CREATE PROCEDURE [persons].[DeletePersonsBySystem]
    @IDSystem INT
AS
    DELETE FROM [dbo].[Persons] WHERE [IDSystem] = @IDSystem";
        }
    }

    internal static class SQLUpdate407
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [persons].[CreatePerson]
    @IDSystem INT,
    @ID INT,
    @Title NVARCHAR(25),
    @FirstName NVARCHAR(50),
    @MiddleName NVARCHAR(50),
    @LastName NVARCHAR(50),
    @Type TINYINT,
    @Number NVARCHAR(20),
    @Status TINYINT,
    @Phone NVARCHAR(35),
    @WorkFax NVARCHAR(35),
    @Email NVARCHAR(100),
    @Organization NVARCHAR(50),
    @WorkPlace NVARCHAR(50),
    @Profession NVARCHAR(50),
    @Department NVARCHAR(50),
    @Office NVARCHAR(50),
    @Notes NVARCHAR(MAX),
    @CreationDateTime DATETIME,
    @EmployeeValidDateTime DATETIME,
    @IDUser INT,
    @VisitorInDateTime DATETIME,
    @VisitorOutDateTime DATETIME,
    @AddressStreet NVARCHAR(50),
    @AddressCity NVARCHAR(30),
    @AddressZipCode NVARCHAR(10),
    @AddressState NVARCHAR(30),
    @AddressCountry NVARCHAR(30)
AS
    INSERT INTO [dbo].[Persons] ([IDSystem], [ID], [Title], [FirstName], [MiddleName], [LastName], [Type], [Number], [Status], [Phone], [WorkFax], [Email], [Organization], [WorkPlace], [Profession], [Department], [Office], [Notes], [CreationDateTime], [EmployeeValidDateTime], [IDUser], [VisitorInDateTime], [VisitorOutDateTime], [AddressStreet], [AddressCity], [AddressZipCode], [AddressState], [AddressCountry])
    VALUES (@IDSystem, @ID, @Title, @FirstName, @MiddleName, @LastName, @Type, @Number, @Status, @Phone, @WorkFax, @Email, @Organization, @WorkPlace, @Profession, @Department, @Office, @Notes, @CreationDateTime, @EmployeeValidDateTime, @IDUser, @VisitorInDateTime, @VisitorOutDateTime, @AddressStreet, @AddressCity, @AddressZipCode, @AddressState, @AddressCountry)";
        }
    }

    internal static class SQLUpdate408
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [persons].[DeletePersonByID]
    @IDSystem INT,
    @ID INT
AS
    DELETE FROM [dbo].[Persons] WHERE [IDSystem] = @IDSystem AND [ID] = @ID";
        }
    }

    internal static class SQLUpdate409
    {
        internal static class res
        {
            internal const string Query = @"CREATE PROCEDURE [persons].[GetEmployeesBySystem]
    @IDSystem INT
AS
    SELECT * FROM [dbo].[Persons] WHERE [IDSystem] = @IDSystem AND [Type] = 1";
        }
    }

    internal static class SQLUpdate410
    {
        internal static class res
        {
            internal const string Query = @"DROP PROCEDURE [persons].[GetEmployees]";
        }
    }

    internal static class SQLUpdate411
    {
        internal static class res
        {
            internal const string Query = @"CREATE PROCEDURE [persons].[GetPersonsBySystem]
    @IDSystem INT
AS
    SELECT * FROM [dbo].[Persons] WHERE [IDSystem] = @IDSystem";
        }
    }

    internal static class SQLUpdate412
    {
        internal static class res
        {
            internal const string Query = @"CREATE PROCEDURE [persons].[GetVisitorsBySystem]
    @IDSystem INT
AS
    SELECT * FROM [dbo].[Persons] WHERE [IDSystem] = @IDSystem AND [Type] = 2";
        }
    }

    internal static class SQLUpdate413
    {
        internal static class res
        {
            internal const string Query = @"DROP PROCEDURE [persons].[GetVisitors]";
        }
    }

    internal static class SQLUpdate414
    {
        internal static class res
        {
            internal const string Query = @"DROP PROCEDURE [persons].[GetPersons]";
        }
    }

    internal static class SQLUpdate415
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [persons].[UpdatePerson]
    @ID INT,
    @IDSystem INT,
    @Title NVARCHAR(25),
    @FirstName NVARCHAR(50),
    @MiddleName NVARCHAR(50),
    @LastName NVARCHAR(50),
    @Number NVARCHAR(20),
    @Status TINYINT,
    @Phone NVARCHAR(35),
    @WorkFax NVARCHAR(35),
    @Email NVARCHAR(100),
    @Organization NVARCHAR(50),
    @WorkPlace NVARCHAR(50),
    @Profession NVARCHAR(50),
    @Department NVARCHAR(50),
    @Office NVARCHAR(50),
    @Notes NVARCHAR(MAX),
    @CreationDateTime DATETIME,
    @EmployeeValidDateTime DATETIME,
    @IDUser INT,
    @VisitorInDateTime DATETIME,
    @VisitorOutDateTime DATETIME,
    @AddressStreet NVARCHAR(50),
    @AddressCity NVARCHAR(30),
    @AddressZipCode NVARCHAR(10),
    @AddressState NVARCHAR(30),
    @AddressCountry NVARCHAR(30)
AS
    UPDATE [dbo].[Persons] SET [Title] = @Title, [FirstName] = @FirstName, [MiddleName] = @MiddleName, [LastName] = @LastName, [Number] = @Number, [Status] = @Status,
        [Phone] = @Phone, [WorkFax] = @WorkFax, [Email] = @Email, [Organization] = @Organization, [WorkPlace] = @WorkPlace, [Profession] = @Profession,
        [Department] = @Department, [Office] = @Office, [Notes] = @Notes, [CreationDateTime] = @CreationDateTime, [EmployeeValidDateTime] = @EmployeeValidDateTime,
        [IDUser] = @IDUser, [VisitorInDateTime] = @VisitorInDateTime, [VisitorOutDateTime] = @VisitorOutDateTime, [AddressStreet] = @AddressStreet,
        [AddressCity] = @AddressCity, [AddressZipCode] = @AddressZipCode, [AddressState] = @AddressState, [AddressCountry] = @AddressCountry
    WHERE [IDSystem] = @IDSystem AND [ID] = @ID";
        }
    }

    internal static class SQLUpdate416
    {
        internal static class res
        {
            internal const string Query = @"CREATE PROCEDURE [users].[GetUsersBySystem]
    @IDSystem INT
AS
    SELECT * FROM [dbo].[Users] WHERE [IDSystem] = @IDSystem";
        }
    }

    internal static class SQLUpdate417
    {
        internal static class res
        {
            internal const string Query = @"DROP PROCEDURE [users].[GetUsers]";
        }
    }

    internal static class SQLUpdate418
    {
        internal static class res
        {
            internal const string Query = @"ALTER TABLE [dbo].[Users] ADD [IDCKey] INT NOT NULL DEFAULT(0)";
        }
    }

    internal static class SQLUpdate419
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [users].[CreateUser]
    @IDSystem INT,
    @ID INT,
    @Name NVARCHAR(50),
    @Status TINYINT,
    @Role TINYINT,
    @IDEmployee INT,
    @Notes NVARCHAR(MAX),
    @Language NVARCHAR(MAX),
    @IDCKey INT
AS
    INSERT INTO [dbo].[Users] ([IDSystem], [ID], [Name], [Status], [Role], [IDEmployee], [Notes], [Language], [IDCKey])
    VALUES (@IDSystem, @ID, @Name, @Status, @Role, @IDEmployee, @Notes, @Language, @IDCKey)";
        }
    }

    internal static class SQLUpdate420
    {
        internal static class res
        {
            internal const string Query = @"ALTER PROCEDURE [users].[UpdateUser]
    @IDSystem INT,
    @ID INT,
    @Name NVARCHAR(50),
    @Status TINYINT,
    @Role TINYINT,
    @Notes NVARCHAR(MAX),
    @Language NVARCHAR(MAX),
    @IDCKey INT
AS
    UPDATE [dbo].[Users] SET [Name] = @Name, [Status] = @Status, [Role] = @Role, [Notes] = @Notes, [Language] = @Language, [IDCKey] = @IDCKey
    WHERE [IDSystem] = @IDSystem AND [ID] = @ID";
        }
    }

    internal static class SQLUpdate421
    {
        internal static class res
        {
            internal const string SelectUsers = @"SELECT u.[ID], u.[IDSystem], ISNULL(MIN(k.[ID]), 0)
FROM [dbo].[Users] u LEFT JOIN [cKeys].[CKeys] k ON k.[IDSystem] = u.[IDSystem] AND k.[IDUser] = u.[ID]
GROUP BY u.[ID], u.[IDSystem]";

            internal const string UpdateUser = @"UPDATE [dbo].[Users] SET [IDCKey] = @IDCKey WHERE [IDSystem] = @IDSystem AND [ID] = @ID";
        }
    }

    internal static class SQLUpdate422
    {
        internal static class res
        {
            internal const string Query = @"DELETE FROM [columns].[Columns]";
        }
    }

    internal static class SQLUpdate423
    {
        internal static class res
        {
            internal const string Query = @"ALTER TABLE [columns].[Columns] ADD [IDSystem] INT NOT NULL DEFAULT(0)";
        }
    }

    internal static class SQLUpdate424
    {
        internal static class res
        {
            internal const string Query = @"DROP INDEX IF EXISTS [IX_Columns_Main] ON [columns].[Columns]";
        }
    }

    internal static class SQLUpdate457
    {
        internal static class res
        {
            internal const string SelectTemplates = @"SELECT * FROM [handOutTextTemplates].[HandOutTextTemplates]";
            internal const string SelectHandOuts = @"SELECT * FROM [handOuts].[HandOuts]";
            internal const string SelectHandIns = @"SELECT * FROM [handIns].[HandIns]";
            internal const string UpdateTemplate = @"UPDATE [handOutTextTemplates].[HandOutTextTemplates] SET [TemplateText] = @TemplateText WHERE [ID] = @ID";
            internal const string UpdateHandOut = @"UPDATE [handOuts].[HandOuts] SET [HandOutText] = @HandOutText WHERE [ID] = @ID";
            internal const string UpdateHandIn = @"UPDATE [handIns].[HandIns] SET [HandInText] = @HandInText WHERE [ID] = @ID";
        }
    }

    internal static class SQLUpdate458
    {
        internal static class res
        {
            internal const string Query = @"SELECT [ID], [SystemNumber] FROM [systems].[Systems]";
        }
    }
}
