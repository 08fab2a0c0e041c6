/*
 * Stores a new column set for the current system and the authenticated user, then broadcasts the
 * change. The command is enabled for any non-null parameter. Execution expects a
 * ChangeColumnsCommandParams, whose Columns list is both saved and carried in the
 * ColumnsChangedMessage.
 */
using ElvoTor.Commands.CommandsParameters;
using ElvoTor.Context;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Columns;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands
{
    public class ChangeColumnsCommand : CmdBase
    {
        public ChangeColumnsCommand()
        {
            _CanExecuteMethod = delegate (object cmdParam)
            {
                return CanExecuteCommand(cmdParam);
            };

            _ExecuteMethod = delegate (object cmdParam)
            {
                ExecuteCommand(cmdParam);
            };
        }

        private bool CanExecuteCommand(object cmdParam)
        {
            if (cmdParam == null)
                return false;
            return true;
        }

        private void ExecuteCommand(object cmdParam)
        {
            // Repeats the null guard, so a direct call with null returns here instead of reaching
            // the cast.
            if (CanExecuteCommand(cmdParam) == false)
                return;
            // A non-null parameter of any other type throws InvalidCastException here.
            ChangeColumnsCommandParams commandParams = (ChangeColumnsCommandParams)cmdParam;

            IColumnsService columnsService = ServiceLocator.Current.GetService<IColumnsService>();
            // Needs a current system and an authenticated user in the shared context, because both
            // IDs are read from it.
            columnsService.UpdateColumns(commandParams.Columns, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            MessageManager.Send(new ColumnsChangedMessage(commandParams.Columns));
        }
    }
}
