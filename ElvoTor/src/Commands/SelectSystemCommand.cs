/*
 * One command serves two system pickers. A SystemData value becomes an authentication parameter,
 * while a MigrationSystemListItem becomes a migration parameter. Each path then closes its own
 * view.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.Authentication;
using ElvoTor.Parameters.Migration;
using ElvoTor.UIModel.Migration;

namespace ElvoTor.Commands
{
    public class SelectSystemCommand : CmdBase
    {
        #region Constructors
        public SelectSystemCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // The two checks are independent ifs. An argument matching neither leaves every
                // view open.
                if (arg is SystemData)
                {
                    // The second constructor argument is always false from this command.
                    ParameterManager.AddParameter(new AuthenticationSystemParameter((SystemData)arg, false));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326867));
                }
                // The migration branch closes a different view from the authentication branch,
                // chosen by its own lookup argument.
                if (arg is MigrationSystemListItem)
                {
                    ParameterManager.AddParameter(new MigrationSelectedSystemParameter((MigrationSystemListItem)arg));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1308103));
                }
            };
        }
        #endregion
    }
}
