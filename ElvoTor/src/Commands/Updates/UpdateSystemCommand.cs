/*
 * Saves a SystemData through ISystemsService, logs a System update, and broadcasts
 * SystemUpdatedMessage.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.LogBusinessMessages.Systems;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Systems;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Commands.Updates
{
    public class UpdateSystemCommand : CmdBase
    {
        // Methods
        public UpdateSystemCommand()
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
            // The cast throws InvalidCastException for any non-null parameter that is not
            // SystemData.
            ServiceLocator.Current.GetService<ISystemsService>().UpdateSystem((SystemData)x);
            // The logged system number comes from the system currently open in ProgramContext, not
            // from the SystemData being saved.
            LogManager.LogBusiness(new LogBusinessUpdateSystemMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, "<parameter>", LogBusinessEntityType.System, LogBusinessAction.Update));
            MessageManager.Send(new SystemUpdatedMessage((SystemData)x));
        }
        #endregion
    }
}
