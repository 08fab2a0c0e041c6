/*
 * Holds a phone choice as a MigratePhoneType value plus an ApplyForAll flag. Both are fixed at
 * construction through private setters.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectedPersonPhoneParameter : ParameterBase
    {
        public MigrationSelectedPersonPhoneParameter(MigratePhoneType selectedPhone, bool applyForAll)
        {
            SelectedPhone = selectedPhone;
            ApplyForAll = applyForAll;
        }

        public MigratePhoneType SelectedPhone { get; private set; }
        public bool ApplyForAll { get; private set; }
    }
}
