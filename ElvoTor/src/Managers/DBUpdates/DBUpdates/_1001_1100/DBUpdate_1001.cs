/*
 * Creates the EncryptedFirmwares table in the EncryptedFirmwares schema with one DDL statement run
 * on the connection given to Execute. Each row ties a firmware hash, a localized name ID and an
 * allowed version range, Min to Max, to one system version.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
	[DBUpdateInformation(1001, "Create the table EncryptedFirmwares")]
	public class DBUpdate_1001 : DBUpdateBase
	{
		public DBUpdate_1001() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// IDEncryptedFirmware is an identity seeded at 1 and stepping by 1, so the database
			// assigns it on insert and callers never supply it; it is also the primary key.
			int result = connection.CreateQuery(@"
create table [EncryptedFirmwares].EncryptedFirmwares(
    [IDEncryptedFirmware] int identity(1,1) not null,	
    [IDSystemVersion] int not null,	
    [IDType] int not null, --Internal value, it is the type known by the LM	
    [Type] varchar(50) not null, --Type of the firmware, for local software
	[Hash] varchar(128) not null, --Hash value in string format, dependes on the HashType
    [Deleted] bit not null,--If the firmware has been deleted this flags activates
    [IDLocalizedText] int not null,--Name to be displayed in a localized way in the LM software
    [CanChange] bit not null,--To know if the firmware can be changed when updating normal cylinders
	[Min] nvarchar(20) not null,--Minimal firmware version compatible
	[Max] nvarchar(20) not null --Maximal firmware version compatible
	primary key (IDEncryptedFirmware)
)").Execute();
		}
	}
}
