/*
 * Schema update 2406 runs two ALTER COLUMN statements on the Persons table, making Phone and
 * WorkFax nvarchar(100).
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2201_2300
{
    [DBUpdateInformation(2406, "Alter Phone and Fax columns from Persons Table to set 100 MaxSize")]
    public class DBUpdate_2406 : DBUpdateBase
    {
        public DBUpdate_2406() : base()
        {

        }

        /// <summary>
        /// Each statement is a separate query on the supplied connection, run in order: Phone
        /// first, then WorkFax.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Widens Phone and WorkFax to 100 characters. Existing values are kept.
            int updated = connection.CreateQuery(@"ALTER TABLE Persons ALTER COLUMN Phone nvarchar(100)").Execute();
            int updated2 = connection.CreateQuery(@"ALTER TABLE Persons ALTER COLUMN WorkFax nvarchar(100)").Execute();
        }
    }
}
