/*
 * Passes a collection of MigrationSystemListItem entries. The constructor keeps the caller's
 * ObservableCollection reference, so later changes by either side show through Systems.
 */
using System.Collections.ObjectModel;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Migration;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationShowBackupSystemListParameter : ParameterBase
    {
        public MigrationShowBackupSystemListParameter(ObservableCollection<MigrationSystemListItem> systems)
        {
            Systems = systems;
        }

        public ObservableCollection<MigrationSystemListItem> Systems { get; private set; }
    }
}
