/*
 * Saves the Controller passed as the command parameter through IControllersService, then
 * broadcasts a ControllerUpdatedMessage for it; CanExecute always allows execution.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Remote;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Commands.Updates
{

    #region Types
    public class UpdateControllerCommand : CmdBase
    {
        // Methods
        public UpdateControllerCommand()
        {
            this._CanExecuteMethod = new Predicate<object>(this.CanExecute);
            this._ExecuteMethod = new Action<object>(this.Execute);
        }

        #region Methods
        private bool CanExecute(object x)
        {
            return true;
        }

        private void Execute(object x)
        {
            // x must be a Controller or null, or the cast throws InvalidCastException. The message
            // is sent only after UpdateController returns, so a failing update broadcasts nothing.
            ServiceLocator.Current.GetService<IControllersService>().UpdateController((Controller)x);
            MessageManager.Send(new ControllerUpdatedMessage((Controller)x));
        }
        #endregion
    }
    #endregion
}
