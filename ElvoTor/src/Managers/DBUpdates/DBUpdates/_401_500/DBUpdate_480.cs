/*
 * Migration 480 redefines [electronicKeys].[UpdateElectronicKey] so that an update also writes
 * LastDSTUpdate along with the other editable fields of the key row matched by @ID.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(480, "Change stored procedure [electronicKeys].[UpdateElectornicKey] to handle LastDSTUpdate field")]
    public class DBUpdate_480 : DBUpdateBase
    {
        public DBUpdate_480()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // IDSystem is neither a parameter nor assigned, so this update never moves a key to
            // another system. Each call overwrites all eleven listed fields, so a caller changing
            // one field must pass current values for the rest. Migration 490 later replaces this
            // body again.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [electronicKeys].[UpdateElectronicKey](
		@ID					INTEGER,
		@IDStatus			INTEGER,
		@IDSchedule 		INTEGER,
		@IDPerson 			INTEGER,
		@Name 				CHAR(250),
		@Description 		CHAR(MAX),
		@Type 				INTEGER,
		@TransponderNr 		CHAR(250),
		@HardwareNumber 	CHAR(250),
		@CardNumber 		CHAR(250),
		@LastUpdate 		DATETIME,
		@LastDSTUpdate 		DATETIME
) AS
	UPDATE [electronicKeys].[ElectronicKeys] SET 
	[IDStatus]=@IDStatus,
	[IDSchedule]=@IDSchedule,
	[IDPerson]=@IDPerson,
	[Name]=@Name,
	[Description]=@Description,
	[Type]=@Type,
	[TransponderNr]=@TransponderNr,
	[HardwareNumber]=@HardwareNumber,
	[CardNumber]=@CardNumber,
	[LastUpdate]=@LastUpdate,
    [LastDSTUpdate]=@LastDSTUpdate
	WHERE [ID]=@ID;").Execute();
        }
    }
}
