/*
 * Redefines the [cylinders].[CreateCylinder] stored procedure so that its parameter list ends with
 * @JobElementStatus. The procedure writes that value into the [JobElementStatus] column of
 * [cylinders].[Cylinders] together with the ten earlier values.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(473, "Change Stored procedure [cylinders].[CreateCylinder] to handle the JobElementStatus field")]
    public class DBUpdate_473 : DBUpdateBase
    {
        public DBUpdate_473()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // JobElementStatus now comes from the caller. The new cylinder's ID is returned
            // through SELECT @@IDENTITY as the procedure's result set.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [cylinders].[CreateCylinder](
	@IDSystem	INTEGER,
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
	INSERT INTO [cylinders].[Cylinders]([IDSystem], [IDStatus], [IDPerson], [IDSchedule], [Name], [Description], [Type], [LastUpdate], [FirmwareVersion], [AccessesIndex], [JobElementStatus])
		VALUES(@IDSystem, @IDStatus, @IDPerson, @IDSchedule, @Name, @Description, @Type, @LastUpdate, @FirmwareVersion, @AccessesIndex, @JobElementStatus);
	SELECT @@IDENTITY;
").Execute();
        }
    }
}
