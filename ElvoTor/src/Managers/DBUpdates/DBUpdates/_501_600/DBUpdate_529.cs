/*
 * Drops a column and its named default constraint from the configuration table in one ALTER TABLE
 * statement, run through the connection's query builder.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(529, "Delete the field UseJobListForDynamicKeys from the Configuration table")]
    public class DBUpdate_529 : DBUpdateBase
    {
        public DBUpdate_529()
        {
        }

        /// <summary>
        /// The named default constraint is dropped in the same statement as the column, because SQL
        /// Server rejects dropping a column that a default constraint still references.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // There is no existence check, so this update fails if the column has already been
            // dropped.
            string query = @"
            ALTER TABLE [configuration].[configuration]
                DROP CONSTRAINT [DF_Configuration_UseJobListForDynamicKeys], COLUMN [UseJobListForDynamicKeys];";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
