/*
 * Migration 475 redefines [electronicKeys].[CreateElectronicKey] so that each inserted key row
 * also stores JobElementStatus, the column added by migration 472.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(475, "Change Stored procedure [electronicKeys].[CreateElectronicKey] to handle the JobElementStatus field")]
    public class DBUpdate_475 : DBUpdateBase
    {
        public DBUpdate_475()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The procedure inserts one row and then selects @@IDENTITY, the last identity value
            // created in the session, so the caller can read it as the new key's ID. None of the
            // thirteen parameters has a default, so every one must be passed. Columns left out of
            // the insert list take their table defaults.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [electronicKeys].[CreateElectronicKey](
		@IDSystem 			INTEGER,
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
	INSERT INTO [electronicKeys].[ElectronicKeys]([IDSystem], [IDStatus], [IDSchedule], [IDPerson], [Name], [Description], [Type], [TransponderNr], [HardwareNumber], [CardNumber], [LastUpdate], [JobElementStatus])
		VALUES(@IDSystem, @IDStatus, @IDSchedule, @IDPerson, @Name, @Description, @Type, @TransponderNr, @HardwareNumber, @CardNumber, @LastUpdate, @JobElementStatus);
	SELECT @@IDENTITY;").Execute();
        }
    }
}
