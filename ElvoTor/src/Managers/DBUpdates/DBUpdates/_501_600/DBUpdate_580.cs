using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    /// <summary>
    /// Adds to the accesses table of update 239 the key, key type, first index and access data the program
    /// keeps, sets the accesses procedures to the parameters the transceivers pass and the columns their
    /// field indexer reads, and creates the single delete; the create procedure takes the parameters that
    /// update 678 passes when it creates the C-Key accesses through it, until update 682.
    /// </summary>
    [DBUpdateInformation(580, "Change and create the stored procedures of the accesses to the parameters and columns the program uses")]
    public class DBUpdate_580 : DBUpdateBase
    {
        public DBUpdate_580()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            foreach (string procedure in Procedures)
            {
                connection.CreateQuery(procedure).Execute();
            }
        }

        private static readonly string[] Procedures =
        {
            @"ALTER TABLE [accesses].[Accesses] ADD [IDKey] INT NULL, [KeyType] TINYINT NULL, [FirstIndex] INT NULL, [AccessesData] VARBINARY(MAX) NULL;",

            @"ALTER PROCEDURE [accesses].[GetAccessesBySystem]
    @id_system INT
AS
    SELECT CAST([IDSystem] AS INT) AS [IDSystem], [IDKey], [KeyType], [FirstIndex], [AccessesData]
    FROM [accesses].[Accesses]
    WHERE [IDSystem] = @id_system AND [IDKey] IS NOT NULL;",

            @"ALTER PROCEDURE [accesses].[CreateAccesses]
    @IDSystem INT, @KeyType TINYINT, @IDKey INT, @FirstIndex INT, @AccessesData VARBINARY(MAX)
AS
    INSERT INTO [accesses].[Accesses] ([AccessID], [IDSystem], [IDKey], [KeyType], [FirstIndex], [AccessesData])
    VALUES (CONCAT(@IDSystem, '-', @KeyType, '-', @IDKey), @IDSystem, @IDKey, @KeyType, @FirstIndex, @AccessesData);",

            @"ALTER PROCEDURE [accesses].[UpdateAccesses]
    @id_system INT, @id_cylinder INT, @id_type TINYINT, @first_index INT, @access_data VARBINARY(MAX)
AS
    UPDATE [accesses].[Accesses] SET [FirstIndex] = @first_index, [AccessesData] = @access_data
    WHERE [IDSystem] = @id_system AND [IDKey] = @id_cylinder AND [KeyType] = @id_type;",

            @"ALTER PROCEDURE [accesses].[DeleteAccessesBySystem]
    @id_system INT
AS
    DELETE FROM [accesses].[Accesses] WHERE [IDSystem] = @id_system;",

            @"CREATE PROCEDURE [accesses].[DeleteAccesses]
    @id_system INT, @id_cylinder INT, @id_type TINYINT
AS
    DELETE FROM [accesses].[Accesses] WHERE [IDSystem] = @id_system AND [IDKey] = @id_cylinder AND [KeyType] = @id_type;"
        };
    }
}
