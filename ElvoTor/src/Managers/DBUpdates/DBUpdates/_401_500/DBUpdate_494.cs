/*
 * Migration 494 redefines the stored procedure [cKeys].[UpdateCKey] so that an update also writes
 * StatusChangedNotes, which migration 493 added to the C-Key table.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(494, "Change Stored Procedure [cKeys].[UpdateMechanicalKey] to handle the field StatusChangedNotes")]
    public class DBUpdate_494 : DBUpdateBase
    {
        public DBUpdate_494()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The row is found by @ID, and ten fields are overwritten on each call, while IDSystem
            // is never changed. Callers must now pass @StatusChangedNotes between @FirmwareVersion
            // and @CommAdapter.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [cKeys].[UpdateCKey](
 	@ID				INTEGER,
	@IDStatus		INTEGER,
	@IDPerson		INTEGER,
	@IDSchedule		INTEGER,
	@Name			CHAR(250),
	@Description	CHAR(MAX),
	@Type			INTEGER,
	@LastUpdate		DATETIME,
	@FirmwareVersion	INTEGER,
    @StatusChangedNotes CHAR(256),
	@CommAdapter	INTEGER
) AS
	UPDATE [cKeys].[CKeys] SET
		[IDStatus]=@IDStatus,
		[IDPerson]=@IDPerson,
		[IDSchedule]=@IDSchedule,
		[Name]=@Name,
		[Description]=@Description,
		[Type]=@Type,
		[LastUpdate]=@LastUpdate,
		[FirmwareVersion]=@FirmwareVersion,
        [StatusChangedNotes]=@StatusChangedNotes,
		[CommAdapter]=@CommAdapter
	WHERE [ID]=@ID;
").Execute();
        }
    }
}
