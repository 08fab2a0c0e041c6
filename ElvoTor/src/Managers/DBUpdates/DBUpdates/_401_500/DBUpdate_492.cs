/*
 * Migration 492 redefines [mechanicalKeys].[UpdateMechanicalKey] so that an update also writes
 * StatusChangedNotes, the column added by migration 491.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(492, "Change Stored Procedure [mechanicalKeys].[UpdateMechanicalKey] to handle the field StatusChangedNotes")]
    public class DBUpdate_492 : DBUpdateBase
    {
        public DBUpdate_492()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // All ten listed fields are overwritten for the row with the given @ID, so callers
            // must pass current values for the fields they leave unchanged. @StatusChangedNotes
            // sits just before @CommAdapter in the parameter order and has no default.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [mechanicalKeys].[UpdateMechanicalKey](
		@ID					INTEGER,
		@IDStatus			INTEGER,
		@IDPerson			INTEGER,
		@IDSchedule			INTEGER,
		@Name				CHAR(250),
		@Description		CHAR(MAX),
		@Type				INTEGER,
		@MechanicalNr		CHAR(250),
		@LastUpdate			DATETIME,
        @StatusChangedNotes CHAR(256),
		@CommAdapter		BIT
) AS
	UPDATE [mechanicalKeys].[MechanicalKeys] SET 
	[IDStatus]=@IDStatus,
	[IDPerson]=@IDPerson,
	[IDSchedule]=@IDSchedule,
	[Name]=@Name,
	[Description]=@Description,
	[Type]=@Type,
	[MechanicalNr]=@MechanicalNr,
	[LastUpdate]=@LastUpdate,
    [StatusChangedNotes]=@StatusChangedNotes,
	[CommAdapter]=@CommAdapter
	WHERE [ID]=@ID;
").Execute();
        }
    }
}
