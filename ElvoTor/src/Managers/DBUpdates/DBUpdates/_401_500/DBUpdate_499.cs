/*
 * Migration 499 creates [cKeyTasks].[CKeyTasks] with an identity primary key ID and nine data
 * columns, all NOT NULL.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(499, "Create Table CKeyTasks")]
    public class DBUpdate_499 : DBUpdateBase
    {
        public DBUpdate_499()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // No column has a default, so every insert must supply all nine values, while ID is
            // generated. Migration 500 makes Key unique.
            int countRows = connection.CreateQuery(@"CREATE TABLE [cKeyTasks].[CKeyTasks](
	[ID]	      INTEGER IDENTITY
		NOT NULL
		CONSTRAINT [PK_CKeyTasks]
			PRIMARY KEY,
	[IDSystem]    INTEGER NOT NULL,
	[IDSender]    INTEGER NOT NULL,
	[SenderName]  CHAR(250) NOT NULL,
	[IDCKey]      INTEGER NOT NULL,
	[CKeyName]    CHAR(250) NOT NULL,
	[Timestamp]   DATETIME NOT NULL,
	[Note]        VARCHAR(MAX) NOT NULL,
	[State]       INTEGER NOT NULL,
	[Key]         CHAR(256) NOT NULL
);").Execute();
        }
    }
}
