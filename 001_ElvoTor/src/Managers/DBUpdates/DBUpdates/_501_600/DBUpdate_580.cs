using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    /// <summary>
    /// Sets the accesses procedures to the parameters the transceivers pass and the columns their field
    /// indexer reads, and creates the single delete, before update 678 creates the C-Key accesses through them.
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
            @"ALTER PROCEDURE [accesses].[GetAccessesBySystem]
    @id_system INT
AS
    SELECT CAST([IDSystem] AS INT) AS [IDSystem], [IDKey], [KeyType], [FirstIndex], [AccessesData]
    FROM [accesses].[Accesses]
    WHERE [IDSystem] = @id_system AND [IDKey] IS NOT NULL;",

            @"ALTER PROCEDURE [accesses].[CreateAccesses]
    @id_system INT, @id_cylinder INT, @id_type TINYINT, @first_index INT, @access_data VARBINARY(MAX)
AS
    INSERT INTO [accesses].[Accesses] ([AccessID], [IDSystem], [IDKey], [KeyType], [FirstIndex], [AccessesData])
    VALUES (CONCAT(@id_system, '-', @id_type, '-', @id_cylinder), @id_system, @id_cylinder, @id_type, @first_index, @access_data);",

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
