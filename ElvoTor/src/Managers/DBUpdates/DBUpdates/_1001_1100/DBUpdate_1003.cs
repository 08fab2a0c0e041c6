/*
 * Defines or replaces the stored procedure that inserts one encrypted-firmware row from its nine
 * column parameters and hands the new key back through the output parameter @ID.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
	[DBUpdateInformation(1003, "Create stored procedure [EncryptedFirmwares].[CreateEncryptedFirmware]")]
	public class DBUpdate_1003 : DBUpdateBase
	{
		public DBUpdate_1003() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// The identity column is left out of the insert list, and @@IDENTITY is read right
			// after the insert to give @ID the value the database generated for that row.
			int result = connection.CreateQuery(@"
Create Or Alter procedure [EncryptedFirmwares].[CreateEncryptedFirmware](
	@IDSystemVersion int,
	@ID int output,
	@IDType int,
	@Type varchar(50),
	@Hash varchar(128),
	@Deleted bit,
	@IDLocalizedText int,
	@CanChange bit,
	@Min nvarchar(20),
	@Max nvarchar(20)
) as
	insert into [EncryptedFirmwares].[EncryptedFirmwares]
	(
		[IDSystemVersion],
		[IDType],
		[Type],
		[Hash],
		[Deleted],
		[IDLocalizedText],
		[CanChange],
		[Min],
		[Max]
	) 
	values(
		@IDSystemVersion,
		@IDType,
		@Type,
		@Hash,
		@Deleted,
		@IDLocalizedText,
		@CanChange,
		@Min,
		@Max
	)
	set @ID=@@IDENTITY;
	select cast(@@ROWCOUNT as bit);").Execute();
		}
	}
}
