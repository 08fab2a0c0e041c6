/*
 * Migration 677 redefines [userConfiguration].[UpdateUserConfiguration] so that saving a user's
 * configuration also writes CKeyLockchart, the column added by migration 675.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Types.Jobs;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Types.Accesses;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(677, "Update Stored Procedure [userConfiguration].[UpdateUserConfiguration]")]
    public class DBUpdate_677 : DBUpdateBase
    {
        public DBUpdate_677()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Username is the lookup key: it appears only in the WHERE clause and is never
            // assigned, so this procedure cannot rename a configuration. The other 21 settings are
            // all overwritten on each call, so a caller that changes one setting must still pass
            // the current values of the rest. If no row has the given Username, the UPDATE changes
            // zero rows without an error; if several rows share it, all of them are overwritten.
            // The parameter list matches the create procedure from migration 676 one for one,
            // which keeps the two calls symmetric for callers.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [userConfiguration].[UpdateUserConfiguration](
	@Username CHAR(100),
	@ItemsPerPage INTEGER,
	@LastUpdate DATETIME,
    @WidthMainColumn INTEGER,
    @WidthDetailsColumn INTEGER,
    @WidthExtraColumn INTEGER,
    @WidthJobListColumn INTEGER,
	@ActiveTemplate INTEGER,
    @IDSystem INTEGER,
	@SelectedContext INTEGER,
    @VersionNumber INTEGER,
    @RegistryEntriesFilter INTEGER,
    @RegistryEntriesRange INTEGER,
    @RegistryEntriesDropPersons INTEGER,
    @RegistryEntriesDropCKeys INTEGER,
    @RegistryEntriesDropElectronicKeys INTEGER,
    @RegistryEntriesDropCylinders INTEGER,
    @RegistryEntriesDropSystems INTEGER,
    @ElectronicKeysFilter INTEGER,
    @CylindersFilter INTEGER,
    @JobListFilter INTEGER,
    @CKeyLockchart INTEGER)
AS
    UPDATE [userConfiguration].[UserConfiguration] SET
        [ItemsPerPage]=@ItemsPerPage,
	    [LastUpdate]=@LastUpdate,
	    [WidthMainColumn]=@WidthMainColumn,
	    [WidthDetailsColumn]=@WidthDetailsColumn,
	    [WidthExtraColumn]=@WidthExtraColumn,
        [WidthJobListColumn]=@WidthJobListColumn,
	    [ActiveTemplate]=@ActiveTemplate,
	    [IDSystem]=@IDSystem,
	    [SelectedContext]=@SelectedContext,
        [VersionNumber]=@VersionNumber,
        [RegistryEntriesFilter]=@RegistryEntriesFilter,
        [RegistryEntriesRange]=@RegistryEntriesRange,
        [RegistryEntriesDropPersons]=@RegistryEntriesDropPersons,
        [RegistryEntriesDropCKeys]=@RegistryEntriesDropCKeys,
        [RegistryEntriesDropElectronicKeys]=@RegistryEntriesDropElectronicKeys,
        [RegistryEntriesDropCylinders]=@RegistryEntriesDropCylinders,
        [RegistryEntriesDropSystems]=@RegistryEntriesDropSystems,
        [ElectronicKeysFilter]=@ElectronicKeysFilter,
        [CylindersFilter]=@CylindersFilter,
        [JobListFilter]=@JobListFilter,
        [CKeyLockchart]=@CKeyLockchart
	WHERE [Username]=@Username;").Execute();
        }
    }
}
