/*
 * Migration 490 redefines [electronicKeys].[UpdateElectronicKey] so that an update also writes
 * StatusChangedNotes and JobElementStatus, the columns added by migrations 489 and 472, on top of
 * the LastDSTUpdate handling from migration 480.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(490, "Change Stored Procedure [electronickeys].[UpdateElectronicKey] to handle the field StatusChangedNotes")]
    public class DBUpdate_490 : DBUpdateBase
    {
        public DBUpdate_490()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The procedure overwrites thirteen fields of the row matched by @ID and never touches
            // IDSystem. Callers must now pass all fourteen arguments, with the two new ones placed
            // just before @LastDSTUpdate. A call with an @ID that matches no row changes nothing
            // and raises no error.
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
        @StatusChangedNotes	CHAR(256),
        @JobElementStatus   INTEGER,
        @LastDSTUpdate 	    DATETIME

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
    [StatusChangedNotes]=@StatusChangedNotes,
    [JobElementStatus]=@JobElementStatus,
    [LastDSTUpdate]=@LastDSTUpdate
	WHERE [ID]=@ID;
").Execute();
        }
    }
}
