/*
 * Redefines the cylinder update procedure so it writes the cylinder's Type along with its other
 * columns, matched by cylinder ID and system version. It then stores the semicolon-separated
 * @CurrentSize list as indexed rows in cylinders.cylinderSizes.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
	[DBUpdateInformation(1147, "Alter Stored Procedure [cylinders].[UpdateCylinder] to update Type ")]
	public class DBUpdate_1147 : DBUpdateBase
	{
		public DBUpdate_1147() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// STRING_SPLIT with its ordinal flag set to 1 numbers pieces from 1, so ordinal-1
			// gives 0-based indexes: '12;15' becomes Size 12 at Index 0 and Size 15 at Index 1.
			// @CurrentSize defaults to null, and a null input splits into no rows, so callers may
			// omit it and then no size row is inserted.
			int result = connection.CreateQuery(@"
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
	@CurrentSize varchar(max) = null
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
		[StockPreferred] =@StockPreferred
	where IDCylinder=@ID and IDSystemVersion=@IDSystemVersion;

	insert into cylinders.cylinderSizes
		([IDSystemVersion],[IDCylinder],[Size],[Index])
		select @IDSystemVersion,@ID,vals.value,vals.ordinal-1 from STRING_SPLIT(@CurrentSize,';',1)vals;

	select cast(@@ROWCOUNT as bit);").Execute();
		}
	}
}
