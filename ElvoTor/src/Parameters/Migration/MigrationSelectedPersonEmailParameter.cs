/*
 * Holds an email choice as a MigrateEmailType value plus an ApplyForAll flag. Both are fixed at
 * construction through private setters.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectedPersonEmailParameter : ParameterBase
    {
        public MigrationSelectedPersonEmailParameter(MigrateEmailType selectedEmail, bool applyForAll)
        {
            SelectedEmail = selectedEmail;
            ApplyForAll = applyForAll;
        }

        public MigrateEmailType SelectedEmail { get; private set; }
        public bool ApplyForAll { get; private set; }
    }
}
