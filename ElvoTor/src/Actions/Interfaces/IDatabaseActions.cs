/*
 * Declares a dialog that returns database connection settings.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Managers.Database.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IDatabaseActions : IActionsBase
    {
        DatabaseConnectionInformation ShowDatabaseConnectionSettings();
    }
}
