/*
 * Creates the table of import-creation events in the events schema, one row per event, keyed by an
 * IDEvent that the database numbers.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 638. It runs one statement with no parameters and relies on the schema from step 637.
    /// </summary>
    [DBUpdateInformation(638, "Create the table EventsImportCreation")]
    public class DBUpdate_638 : DBUpdateBase
    {
        /// <summary>
        /// IDEvent is an IDENTITY(1,1) primary key, so values are assigned from 1 upward in steps
        /// of 1 and inserts leave that column out. IDCKey and ElementStatus become 0 when omitted.
        /// </summary>
        private const string SQL_TABLE = @"CREATE TABLE [events].[EventsImportCreation] ([IDEvent] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [ElementType] TINYINT NOT NULL, [IDElement] INT NOT NULL, [ImportCreationDateTime] DATETIME NOT NULL, [IDCKey] INT NOT NULL DEFAULT (0), [ElementStatus] TINYINT NOT NULL DEFAULT (0), CONSTRAINT [PK_EventsImportCreation] PRIMARY KEY ([IDEvent]))";

        public DBUpdate_638() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_TABLE).Execute();
        }
    }

    #endregion
}
