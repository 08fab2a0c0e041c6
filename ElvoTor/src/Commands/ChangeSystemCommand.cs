/*
 * Always executable. When run, it resolves the ISystemsActions service through the service locator
 * and calls ChangeSystem with true.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands
{
    public class ChangeSystemCommand : CmdBase
    {
        #region Constructors
        public ChangeSystemCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // The service is looked up again on each execution rather than held by the
                // command.
                ServiceLocator.Current.GetService<ISystemsActions>().ChangeSystem(true);
            };
        }
        #endregion
    }
}
