/*
 * Defines the stored procedure that physically removes every encrypted-firmware row of one system
 * version, whatever its Deleted flag holds.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
	[DBUpdateInformation(1006, "Create stored procedure [EncryptedFirmwares].[DeleteEncryptedFirmwaresBySystem]")]
	public class DBUpdate_1006 : DBUpdateBase
	{
		public DBUpdate_1006() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// A version with no rows leaves the table unchanged, and the procedure returns no
			// result set.
			int result = connection.CreateQuery(@"
Create procedure [EncryptedFirmwares].[DeleteEncryptedFirmwaresBySystem](
	@IDSystemVersion int
) as
    delete from EncryptedFirmwares.EncryptedFirmwares where IDSystemVersion=@IDSystemVersion;").Execute();
		}
	}
}
