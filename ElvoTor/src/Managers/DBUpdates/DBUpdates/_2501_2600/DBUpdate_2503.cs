/*
 * Redefines both cylinder stored procedures, update first and then create, so that each takes the
 * full current column set and rewrites the cylinder's size list from one semicolon-separated
 * string. The update overwrites every column of the row matched by cylinder ID and system version,
 * deletes that cylinder's existing size rows and inserts the new ones. The create inserts the
 * cylinder, reads its new identity into @ID and inserts the size rows under that ID. Both
 * procedures take the same parameter list.
 */
using System;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2501_2600
{
	[DBUpdateInformation(2503, "Alter procedures CreateCylinder and UpdateCylinder to handle new List sizes length")]
	public class DBUpdate_2503 : DBUpdateBase
	{
		public DBUpdate_2503() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// Deleting the cylinder's size rows before the insert makes the stored list an exact
			// replacement, because without it sizes from earlier calls would remain beside the new
			// ones. STRING_SPLIT with ordinal flag 1 numbers pieces from 1, so '10;12;14' becomes
			// Index 0, 1 and 2. A null @CurrentSize splits into no rows and leaves the cylinder
			// with no sizes. @CurrentSize is nvarchar(64), so a longer string passed in is cut to
			// 64 characters before it is split.
			int resultUpdateCylinder = connection.CreateQuery(@"
Create Or Alter procedure [cylinders].[UpdateCylinder](
	@IDSystemVersion int,
	@ID int output,
	@Type varchar(19),
	@PID varchar(10),
	@Deleted bit,
	@IDExternal int,
	@IDAccessZone int,
	@ShutdownControl bit,
	@IDCylinderModel int,
	@IDSubZone int,
	@AntiFraudShutdown bit,
	@DisassemblySet bit,
	@StockPreferred bit,
	@StandardDiameter int,
	@InitialPinCodeB1 int,
	@InitialPinCodeB2 int,
	@LegacyCard bit,
	@BackupCylinder bit,
	@AntiBumpingShutdown bit,
	@CurrentSize nvarchar(64),
	@EventPinCodeDefaultPinCodeToMainUserPinCode bit,
	@EventPinCodeMomentaryOpening bit,
	@EventPinCodeShutdownWithECCustodian bit,
	@EventPinCodeSwitchOff bit,
	@EventPinCodeSwitchOn bit,
	@EventPinCodeTimedOpening bit
) as
	update cylinders.cylinders
	set
		[Type] =@Type,
		[PID] =@PID,
		[Deleted] =@Deleted,
		[IDExternal] =@IDExternal,
		[IDAccessZone] =@IDAccessZone,
		[ShutdownControl] =@ShutdownControl,
		[IDCylinderModel] =@IDCylinderModel,
		[IDSubZone] =@IDSubZone,
		[AntiFraudShutdown] =@AntiFraudShutdown,
		[DisassemblySet] =@DisassemblySet,
		[StockPreferred] =@StockPreferred,
		[StandardDiameter] =@StandardDiameter,
		[InitialPinCodeB1] =@InitialPinCodeB1,
		[InitialPinCodeB2] =@InitialPinCodeB2,
		[LegacyCard] =@LegacyCard,
		[BackupCylinder] =@BackupCylinder,
		[AntiBumpingShutdown] =@AntiBumpingShutdown,
		[EventPinCodeDefaultPinCodeToMainUserPinCode] =@EventPinCodeDefaultPinCodeToMainUserPinCode,
    	[EventPinCodeMomentaryOpening] =@EventPinCodeMomentaryOpening,
    	[EventPinCodeShutdownWithECCustodian] =@EventPinCodeShutdownWithECCustodian,
    	[EventPinCodeSwitchOff] =@EventPinCodeSwitchOff,
    	[EventPinCodeSwitchOn] =@EventPinCodeSwitchOn,
    	[EventPinCodeTimedOpening] =@EventPinCodeTimedOpening
	where IDCylinder=@ID and IDSystemVersion=@IDSystemVersion;

	delete from cylinders.cylinderSizes where IDCylinder = @ID and IDSystemVersion = @IDSystemVersion;

	insert into cylinders.cylinderSizes
		([IDSystemVersion],[IDCylinder],[Size],[Index])
		select @IDSystemVersion,@ID,vals.value,vals.ordinal-1 from STRING_SPLIT(@CurrentSize,';',1)vals;

	select cast(@@ROWCOUNT as bit);").Execute();

			// @ID is read from @@IDENTITY immediately after the cylinder insert and before the
			// size rows are written. The size rows use it as their IDCylinder, and the caller
			// receives it through the output parameter. A new cylinder has no earlier sizes, so
			// unlike the update no delete comes before the size insert. The split rules for
			// @CurrentSize are the same as in the update.
			int resultCreateCylinder = connection.CreateQuery(@"
Create Or Alter procedure [cylinders].[CreateCylinder](
	@IDSystemVersion int,
	@ID int output,
	@Type varchar(19),
	@PID varchar(10),
	@Deleted bit,
	@IDExternal int,
	@IDAccessZone int,
	@ShutdownControl bit,
	@IDCylinderModel int,
	@IDSubZone int,
	@AntiFraudShutdown bit,
	@DisassemblySet bit,
	@StockPreferred bit,
	@StandardDiameter int,
	@InitialPinCodeB1 int,
	@InitialPinCodeB2 int,
	@LegacyCard bit,
	@BackupCylinder bit,
	@AntiBumpingShutdown bit,
	@CurrentSize nvarchar(64),
	@EventPinCodeDefaultPinCodeToMainUserPinCode bit,
	@EventPinCodeMomentaryOpening bit,
	@EventPinCodeShutdownWithECCustodian bit,
	@EventPinCodeSwitchOff bit,
	@EventPinCodeSwitchOn bit,
	@EventPinCodeTimedOpening bit
) as
	insert into cylinders.cylinders
	(
		[IDSystemVersion],
		[Type],
		[PID],
		[Deleted],
		[IDExternal],
		[IDAccessZone],
		[ShutdownControl],
		[IDCylinderModel],
		[IDSubZone],
		[AntiFraudShutdown],
		[DisassemblySet],
		[StockPreferred],
		[StandardDiameter],
		[InitialPinCodeB1],
		[InitialPinCodeB2],
		[LegacyCard],
		[BackupCylinder],
		[AntiBumpingShutdown],
		[EventPinCodeDefaultPinCodeToMainUserPinCode],
		[EventPinCodeMomentaryOpening],
		[EventPinCodeShutdownWithECCustodian],
		[EventPinCodeSwitchOff],
		[EventPinCodeSwitchOn],
		[EventPinCodeTimedOpening]
	) 
	values(
		@IDSystemVersion,
		@Type,
		@PID,
		@Deleted,
		@IDExternal,
		@IDAccessZone,
		@ShutdownControl,
		@IDCylinderModel,
		@IDSubZone,
		@AntiFraudShutdown,
		@DisassemblySet,
		@StockPreferred,
		@StandardDiameter,
		@InitialPinCodeB1,
		@InitialPinCodeB2,
		@LegacyCard,
		@BackupCylinder,
		@AntiBumpingShutdown,
		@EventPinCodeDefaultPinCodeToMainUserPinCode,
		@EventPinCodeMomentaryOpening,
		@EventPinCodeShutdownWithECCustodian,
		@EventPinCodeSwitchOff,
		@EventPinCodeSwitchOn,
		@EventPinCodeTimedOpening
	);

	set @ID=@@IDENTITY;

	insert into [cylinders].[cylinderSizes]([IDSystemVersion],[IDCylinder],[Size],[Index])
		select @IDSystemVersion,@ID,vals.value,vals.ordinal-1 from STRING_SPLIT(@CurrentSize,';',1)vals;


	select cast(@@ROWCOUNT as bit);").Execute();
		}
	}
}
