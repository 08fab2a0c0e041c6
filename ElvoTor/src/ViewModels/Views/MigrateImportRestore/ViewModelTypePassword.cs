/*
 * Asks the user for a password while showing a text supplied by whoever opened the view.
 * DeferredConstructor requires a GetSetPasswordTextParameter in ParameterManager and copies its
 * Text for display. The accept command reads the password from the RadPasswordBox passed as its
 * command parameter and wraps it in a ProtectedString. It stores that as a GetSetPasswordParameter
 * and then closes the view.
 */
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.MigrateImportRestore
{
    public class ViewModelTypePassword : ViewModelBase
    {
        #region - Fields -

            private string _Text = "";
        
        #endregion

        #region - Properties -

            public string Text
            {
                get { return _Text; }
                // Raises Changed on every assignment, even when the new value equals the old one.
                set
                {
                    _Text = value;
                    Changed("Text");
                }
            }

            public ICommand AcceptPasswordCommand { get; set; }

        #endregion

        #region - Constructor -

            public ViewModelTypePassword() : base() { }

        #endregion

        #region - Public methods -

            public override void DeferredConstructor()
            {
                DeclareCommands();
                SetBasicVisibility();
                // The text parameter is mandatory: without it an exception is thrown, after the
                // commands have already been declared.
                if (ParameterManager.ExistsParameter<GetSetPasswordTextParameter>())
                {
                    var getSetPasswordTextParameter = ParameterManager.GetParameter<GetSetPasswordTextParameter>();
                    Text = getSetPasswordTextParameter.Text;
                }
                else
                    throw new Exception("0x1 Unexpected operation state. This causes the system not to function properly.");
            }
            
            #endregion
            #region - Private methods -
            
            private void SetBasicVisibility()
            {
                CloseVisible = true;
            }

            #region - Commands -

                private void DeclareCommands()
                {
                    CloseViewCommandParams = new ElvoTor.Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID);
                    AcceptPasswordCommand = new RelayCommand(ExecuteAcceptPasswordCommand, CanExecuteAcceptPasswordCommand);
                }

                /// <summary>
                /// The command parameter must be the RadPasswordBox itself; any other object fails
                /// the cast, and null fails when SecurePassword is read. An empty or null password
                /// disables the command.
                /// </summary>
                private bool CanExecuteAcceptPasswordCommand(object parameter)
                {
                    if (string.IsNullOrEmpty(ProtectedString.FromSecureString(((Telerik.Windows.Controls.RadPasswordBox)parameter).SecurePassword).GetData()))
                        return false;

                    return true;
                }

                private void ExecuteAcceptPasswordCommand(object parameter)
                {
                    // Rechecks the condition because Execute can be invoked without a prior
                    // CanExecute call, and an empty password must not be stored.
                    if (!CanExecuteAcceptPasswordCommand(parameter))
                        return;

                    var securedPassword = ProtectedString.FromSecureString(((Telerik.Windows.Controls.RadPasswordBox)parameter).SecurePassword);

                    // Added before closing so the password is already stored in ParameterManager
                    // when the view goes away.
                    ParameterManager.AddParameter(new GetSetPasswordParameter(securedPassword));
                    CloseViewCommand.Execute(CloseViewCommandParams);
                }

        #endregion

        #endregion
    }

}
