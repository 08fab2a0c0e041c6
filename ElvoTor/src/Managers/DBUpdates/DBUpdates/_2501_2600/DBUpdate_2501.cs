/*
 * Widens keyListSearch.SearchType to varchar(32), then renames two stored search-type values by
 * dropping their underscore, in three queries run in order on one connection.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2501_2600
{
	[DBUpdateInformation(2501, "Change key list filter types")]
	public class DBUpdate_2501 : DBUpdateBase
	{
		public DBUpdate_2501() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			int resultAlterKeyListSearch = connection.CreateQuery(@"
				alter table electronicKeys.keyListSearch
				alter column SearchType varchar(32);").Execute();
			// Each update matches only rows holding the exact old value, so running it a second
			// time finds nothing and changes nothing.
			int resultUpdateDBVer = connection.CreateQuery(@"
update electronicKeys.keyListSearch set SearchType = 'ElectronicKeyMifare' where SearchType = 'ElectronicKey_Mifare';").Execute();
			int resultUpdateDBVer1 = connection.CreateQuery(@"
update electronicKeys.keyListSearch set SearchType = 'ElectronicKeyDesFireCap2' where SearchType = 'ElectronicKey_DesfireCap2';").Execute();
		}
	}
}
