/*
 * Saves a RemotePD through IRemotePDsService, logs the update as a RemotePD entity, and broadcasts
 * RemotePDUpdatedMessage.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.RemotePDs;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Remote;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Commands.Updates
{
    public class UpdateRemotePDCommand : CmdBase
    {
        // Methods
        public UpdateRemotePDCommand()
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
            // x must be a RemotePD or null, or the cast throws. Logging and broadcasting happen
            // only after the update returns.
            ServiceLocator.Current.GetService<IRemotePDsService>().UpdateRemotePD((RemotePD)x);
            // The current system number appears twice: once as a direct argument, and once inside
            // the entity ID together with AACode and the PD's CLIQGroup and CLIQUID.
            LogManager.LogBusiness(new LogBusinessUpdateRemotePDMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, "<parameter>", LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(), ProgramContext.Current.System.CurrentSystem.SystemNumber, ((RemotePD)x).CLIQGroup, ((RemotePD)x).CLIQUID), LogBusinessAction.Update));
            MessageManager.Send(new RemotePDUpdatedMessage((RemotePD)x));
        }
        #endregion
    }
}
