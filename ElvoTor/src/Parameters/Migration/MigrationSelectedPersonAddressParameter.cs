/*
 * Holds an address choice as a MigrateAddressType value plus an ApplyForAll flag. Both are fixed
 * at construction through private setters.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectedPersonAddressParameter : ParameterBase
    {
        public MigrationSelectedPersonAddressParameter(MigrateAddressType selectedAddress, bool applyForAll)
        {
            SelectedAddress = selectedAddress;
            ApplyForAll = applyForAll;
        }

        public MigrateAddressType SelectedAddress { get; private set; }
        public bool ApplyForAll { get; private set; }
    }
}
