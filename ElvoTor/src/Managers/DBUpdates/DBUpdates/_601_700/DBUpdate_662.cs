/*
 * Creates the events table that holds access-change records; updates 663 to 670 then add its index
 * and the stored procedures that read, insert and delete its rows.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(662, "Create the table EventsAccessChange")]
    public class DBUpdate_662 : DBUpdateBase
    {
        /// <summary>
        /// IDEvent is an identity key that starts at 1 and steps by 1, and the five DEFAULT (0)
        /// columns let an insert leave them out.
        /// </summary>
        private const string SQL_TABLE = @"CREATE TABLE [events].[EventsAccessChange] ([IDEvent] INT IDENTITY(1,1) NOT NULL, [IDSystem] INT NOT NULL, [ElementType] TINYINT NOT NULL, [IDElement] INT NOT NULL, [AccessChangeDateTime] DATETIME NOT NULL, [IDCKey] INT NOT NULL DEFAULT (0), [ElementChangedType] TINYINT NOT NULL DEFAULT (0), [IDElementChanged] INT NOT NULL DEFAULT (0), [ChangedSide] TINYINT NOT NULL DEFAULT (0), [ChangeType] TINYINT NOT NULL DEFAULT (0), CONSTRAINT [PK_EventsAccessChange] PRIMARY KEY ([IDEvent]))";

        public DBUpdate_662() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_TABLE).Execute();
        }
    }
}
