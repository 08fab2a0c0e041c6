using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    /// <summary>
    /// Sets [accesses].[CreateAccesses], which update 678 called with its own parameters, to the
    /// parameters the accesses transceiver and the backup pass.
    /// </summary>
    [DBUpdateInformation(682, "Change the stored procedure [accesses].[CreateAccesses] to the parameters the program passes")]
    public class DBUpdate_682 : DBUpdateBase
    {
        public DBUpdate_682()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"ALTER PROCEDURE [accesses].[CreateAccesses]
    @id_system INT, @id_cylinder INT, @id_type TINYINT, @first_index INT, @access_data VARBINARY(MAX)
AS
    INSERT INTO [accesses].[Accesses] ([AccessID], [IDSystem], [IDKey], [KeyType], [FirstIndex], [AccessesData])
    VALUES (CONCAT(@id_system, '-', @id_type, '-', @id_cylinder), @id_system, @id_cylinder, @id_type, @first_index, @access_data);").Execute();
        }
    }
}
