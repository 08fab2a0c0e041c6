/*
 * Redefines [electronicKeys].[UpdateElectronicKey] so that it also writes @JobElementStatus into
 * the [JobElementStatus] column. The write goes to the row whose [ID] matches @ID, together with
 * the ten other columns it sets.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(476, "Change Stored procedure [electronicKeys].[UpdateElectronicKey] to handle the JobElementStatus field")]
    public class DBUpdate_476 : DBUpdateBase
    {
        public DBUpdate_476()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // This full replacement adds JobElementStatus, which needs the column from update 472.
            // Parameters not listed here are no longer accepted. Every column listed is
            // overwritten for the matching ID.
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
        @JobElementStatus   INTEGER,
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
    [JobElementStatus]=@JobElementStatus
	WHERE [ID]=@ID;").Execute();
        }
    }
}
