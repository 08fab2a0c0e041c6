/*
 * Defines or replaces the stored procedure that returns the encrypted-firmware rows of one system
 * version, including rows whose Deleted flag is set, since IDSystemVersion is the only filter.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
	[DBUpdateInformation(1005, "Create stored procedure [EncryptedFirmwares].[GetEncryptedFirmwaresBySystem]")]
	public class DBUpdate_1005 : DBUpdateBase
	{
		public DBUpdate_1005() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// A system version with no firmware rows yields an empty result set, not an error.
			int result = connection.CreateQuery(@"
Create Or Alter procedure [EncryptedFirmwares].[GetEncryptedFirmwaresBySystem](
	@IDSystemVersion int
) as
select 
	EF.IDEncryptedFirmware,
	EF.IDSystemVersion,
	EF.IDType,
    EF.Type,
    EF.HashType,
	EF.Hash,
	EF.Deleted,
	EF.IDLocalizedText,
	EF.Min,
	EF.Max

	from [EncryptedFirmwares].[EncryptedFirmwares] EF
	where IDSystemVersion=@IDSystemVersion").Execute();
		}
	}
}
