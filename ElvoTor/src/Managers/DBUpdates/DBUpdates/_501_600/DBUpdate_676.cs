/*
 * Migration 676 redefines [userConfiguration].[CreateUserConfiguration] so that a new per-user
 * configuration row also stores CKeyLockchart, the column added by migration 675.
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
    [DBUpdateInformation(676, "Update Stored Procedure [userConfiguration].[CreateUserConfiguration]")]
    public class DBUpdate_676 : DBUpdateBase
    {
        public DBUpdate_676()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The procedure inserts one row from its 22 parameters, each bound to the column of
            // the same name at the same position. When a setting is added, the parameter list, the
            // column list and the VALUES list must all grow together, as they do here with
            // CKeyLockchart at the end of each. No parameter has a default, so every caller must
            // pass all 22, including the new @CKeyLockchart. The insert does not look for an
            // existing row with the same Username first, and it returns no generated ID. Migration
            // 677 makes the matching change to the update procedure.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [userConfiguration].[CreateUserConfiguration](
	@Username	CHAR(100),
	@ItemsPerPage	INTEGER,
	@LastUpdate	DATETIME,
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
	INSERT INTO [userConfiguration].[UserConfiguration]([Username], [ItemsPerPage], [LastUpdate], [WidthMainColumn], [WidthDetailsColumn], [WidthExtraColumn], [WidthJobListColumn], [ActiveTemplate], [IDSystem], [SelectedContext], [VersionNumber], [RegistryEntriesFilter], [RegistryEntriesRange], [RegistryEntriesDropPersons], [RegistryEntriesDropCKeys], [RegistryEntriesDropElectronicKeys], [RegistryEntriesDropCylinders], [RegistryEntriesDropSystems], [ElectronicKeysFilter], [CylindersFilter], [JobListFilter], [CKeyLockChart])
		VALUES(@Username, @ItemsPerPage, @LastUpdate, @WidthMainColumn, @WidthDetailsColumn, @WidthExtraColumn, @WidthJobListColumn, @ActiveTemplate, @IDSystem, @SelectedContext, @VersionNumber, @RegistryEntriesFilter, @RegistryEntriesRange, @RegistryEntriesDropPersons, @RegistryEntriesDropCKeys, @RegistryEntriesDropElectronicKeys, @RegistryEntriesDropCylinders, @RegistryEntriesDropSystems, @ElectronicKeysFilter, @CylindersFilter, @JobListFilter, @CKeyLockchart);").Execute();
        }
    }
}
