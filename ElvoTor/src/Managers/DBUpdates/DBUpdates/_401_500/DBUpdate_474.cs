/*
 * Migration 474 redefines [cylinders].[UpdateCylinder] so that it also writes JobElementStatus,
 * the column added by migration 471, to the row matched by @ID.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(474, "Change Stored procedure [cylinders].[UpdateCylinder] to handle the JobElementStatus field")]
    public class DBUpdate_474 : DBUpdateBase
    {
        public DBUpdate_474()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // ALTER PROCEDURE replaces the whole body, so every field the procedure must keep
            // updating is listed again. @JobElementStatus has no default, so each caller must now
            // pass it as the eleventh argument.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [cylinders].[UpdateCylinder](
	@ID	INTEGER,
	@IDStatus	INTEGER,
	@IDPerson	INTEGER,
	@IDSchedule	INTEGER,
	@Name	CHAR(250),
	@Description	VARCHAR(MAX),
	@Type	INTEGER,
	@LastUpdate	DATETIME,
	@FirmwareVersion	INTEGER,
	@AccessesIndex	INTEGER,
    @JobElementStatus INTEGER)
AS
	UPDATE [cylinders].[Cylinders] SET 
	[IDStatus]=@IDStatus,
	[IDPerson]=@IDPerson,
	[IDSchedule]=@IDSchedule,
	[Name]=@Name,
	[Description]=@Description,
	[Type]=@Type,
	[LastUpdate]=@LastUpdate,
	[FirmwareVersion]=@FirmwareVersion,
	[AccessesIndex]=@AccessesIndex,
    [JobElementStatus]=@JobElementStatus
	WHERE [ID]=@ID;
").Execute();
        }
    }
}
