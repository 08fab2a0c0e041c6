/*
 * Saves a KeyGroup through IKeyGroupsService, writes an Update business log entry that identifies
 * the group by its CLIQ values, and sends KeyGroupUpdatedMessage.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.LogBusinessMessages.Persons;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Commands.Updates
{
    public class UpdateKeyGroupCommand : CmdBase
    {
        // Methods
        public UpdateKeyGroupCommand()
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
            // The update runs first, and the log and message follow only if it returns. The log ID
            // combines the configured AACode, the number of the system currently open, the FCode
            // converted from the group's CLIQFCode, the group's CLIQGroup, and a fixed 0.
            ServiceLocator.Current.GetService<IKeyGroupsService>().UpdateKeyGroup((KeyGroup)x);

            // Log
            LogManager.LogBusiness(new LogBusinessUpdateKeyGroupMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(), ProgramContext.Current.System.CurrentSystem.SystemNumber, FCode.FromCLIQAPIFCode(((KeyGroup)x).CLIQFCode).ToLogBusiness(), ((KeyGroup)x).CLIQGroup, 0), "<parameter>", LogBusinessAction.Update));
            MessageManager.Send(new KeyGroupUpdatedMessage((KeyGroup)x));
        }
        #endregion
    }
}
