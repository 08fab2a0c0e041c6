namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Makes [systemCounters].[SystemCounters] hold one row of next IDs per system in place of the
    /// key/value rows of step 128, and its read and delete procedures take the system. Steps 224 and
    /// 711 add the hand-out, hand-in and remote PD counters; 225 and 226 change the create and update
    /// procedures over the collective system ID and the C-Key, cylinder, access, hand-out and user
    /// counters, which the table holds beside the program's own.
    /// </summary>
    [DBUpdateInformation(141, "Change table [systemCounters].[SystemCounters] to one row of counters per system")]
    public class DBUpdate_141 : DBUpdateBase
    {
        public DBUpdate_141()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string TABLE =
@"CREATE TABLE [systemCounters].[SystemCounters](
	[IDSystem] INT NOT NULL,
	[NextIDKeyLine] INT NOT NULL DEFAULT(0),
	[NextIDMechanicalKey] INT NOT NULL DEFAULT(0),
	[NextIDCylinderGroup] INT NOT NULL DEFAULT(0),
	[NextIDCylinder] INT NOT NULL DEFAULT(0),
	[NextCylinderAccessesIndex] INT NOT NULL DEFAULT(0),
	[NextIDJob] INT NOT NULL DEFAULT(0),
	[NextIDPerson] INT NOT NULL DEFAULT(0),
	[NextIDUser] INT NOT NULL DEFAULT(0),
	[NextIDScheduleTemplate] INT NOT NULL DEFAULT(0),
	[CollectiveSystemID] CHAR(8) NULL,
	[NextCKeyID] BIGINT NOT NULL DEFAULT(0),
	[NextCylinderID] BIGINT NOT NULL DEFAULT(0),
	[NextAccessID] BIGINT NOT NULL DEFAULT(0),
	[NextHandOutID] BIGINT NOT NULL DEFAULT(0),
	[NextUserID] BIGINT NOT NULL DEFAULT(0),
	CONSTRAINT [PK_SystemCounters] PRIMARY KEY ([IDSystem])
)";

            const string GET_SYSTEM_COUNTERS_BY_SYSTEM =
@"ALTER PROCEDURE [systemCounters].[GetSystemCountersBySystem]
	@id_system INT
AS
	SELECT * FROM [systemCounters].[SystemCounters] WHERE [IDSystem] = @id_system";

            const string DELETE_SYSTEM_COUNTERS_BY_SYSTEM =
@"ALTER PROCEDURE [systemCounters].[DeleteSystemCountersBySystem]
	@id_system INT
AS
	DELETE FROM [systemCounters].[SystemCounters] WHERE [IDSystem] = @id_system";

            connection.CreateQuery("DROP VIEW [systemCounters].[vw_SystemCounters]").Execute();
            connection.CreateQuery("DROP TABLE [systemCounters].[SystemCounters]").Execute();
            connection.CreateQuery(TABLE).Execute();
            connection.CreateQuery(GET_SYSTEM_COUNTERS_BY_SYSTEM).Execute();
            connection.CreateQuery(DELETE_SYSTEM_COUNTERS_BY_SYSTEM).Execute();
        }
    }
}
