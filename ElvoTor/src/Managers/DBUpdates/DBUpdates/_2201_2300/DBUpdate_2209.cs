using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2201_2300
{
    [DBUpdateInformation(2209, "Add check to show PD configuration on program start")]
    public class DBUpdate_2209 : DBUpdateBase
    {
        public DBUpdate_2209() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {

            // The start-up flag column is added with 0 for every existing user.
            int updated = connection.CreateQuery(@"ALTER TABLE ConfigUser ADD ShowSystemsListOnStart bit DEFAULT 0 NOT NULL").Execute();
            int updated2 = connection.CreateQuery(@"UPDATE ConfigUser SET ShowSystemsListOnStart = 0").Execute();
            // This redefines UpdateUserConfiguration with seven parameters, so callers must match
            // this exact signature.
            int updated3 = connection.CreateQuery(@"ALTER PROCEDURE UpdateUserConfiguration(@DefaultSelectionLists int, @SavedLocations int, @UserSelectionLists int, @LockchartShowAllSystems int, @LockchartShowOnlyElectronicLocks int, @LockchartMinimizeMechanicalLocks int, @ShowWindowAtBootTime bit) AS UPDATE ConfigUser SET Selection = @DefaultSelectionLists, SaveLocation = @SavedLocations, UserSelection = @UserSelectionLists, LockchartShowAll = @LockchartShowAllSystems, LockchartShowOnlyElectronic = @LockchartShowOnlyElectronicLocks, LockchartMinimize = @LockchartMinimizeMechanicalLocks, ShowWindowAtBootTime = @ShowWindowAtBootTime").Execute();
        }
    }
}
