/*
 * Carries the MigrationSystemListItem passed in as SelectedSystem; its private setter fixes it
 * once the constructor has run.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.UIModel.Migration;


namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectedSystemParameter : ParameterBase
    {
        public MigrationSelectedSystemParameter(MigrationSystemListItem selectedSystem)
        {
            SelectedSystem = selectedSystem;
        }

        public MigrationSystemListItem SelectedSystem { get; private set; }
    }
}
