/*
 * Defines or replaces the stored procedure that overwrites the type, hash, deleted flag and
 * version range of one encrypted-firmware row, matched by both its ID and its system version, and
 * reports through a bit whether a row matched.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
	[DBUpdateInformation(1004, "Create stored procedure [EncryptedFirmwares].[UpdateEncryptedFirmware]")]
	public class DBUpdate_1004 : DBUpdateBase
	{
		public DBUpdate_1004() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// The select directly follows the update, so @@ROWCOUNT is the updated row count: 0
			// gives bit 0 and any positive count gives 1. @ID is declared output but not assigned
			// here.
			int result = connection.CreateQuery(@"
Create Or Alter procedure [EncryptedFirmwares].[UpdateEncryptedFirmware](
	@IDSystemVersion int,
	@ID int output,
	@Type varchar(50),
    @HashType varchar(50),
	@Hash varchar(128),
	@Deleted bit,
	@Min nvarchar(20),
	@Max nvarchar(20)
) as
	update EncryptedFirmwares.EncryptedFirmwares
	set 
		[Type] =@Type,
        [HashType] =@HashType,
		[Hash] =@Hash,
		[Deleted] =@Deleted,
        [Min]=@Min,
        [Max]=@Max
	where IDEncryptedFirmware=@ID and IDSystemVersion=@IDSystemVersion;
	select cast(@@ROWCOUNT as bit); ").Execute();
		}
	}
}
