/*
 * Authenticates the key in the system-key port for the currently loaded system and, on success,
 * records the authentication and switches system. The execute delegate checks three things in
 * order: a key is inserted, its identity's MKS equals the current system number, and it
 * authenticates while the login mode is set to CKey. Each failed check shows a message, or returns
 * silently, without storing any authentication data. After a failed authentication the previous
 * login mode is restored; after a success the CKey mode stays in place.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Main;
using ElvoTor.Types.Login;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands
{
    public class AuthenticateSystemKeyCommand : CmdBase
    {
        public AuthenticateSystemKeyCommand()
        {
            _CanExecuteMethod = delegate
            {
                return true;
            };

            _ExecuteMethod = delegate
            {
                ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
                IAuthenticationActions authActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                if (!authActions.IsCKeyInserted(CLIQAPIPDPort.SystemKey, false))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["LT56"]);
                    return;
                }
                CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity identity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.SystemKey);
                // The identity read here is checked against the system number now and passed to
                // SetAuthenticationData later, so it is read only once.
                if (identity.MKS != Context.ProgramContext.Current.System.CurrentSystem.SystemNumber)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["LT285"]);
                    return;
                }

                // Saved so the failure path below can put it back.
                LoginMode oldLoginMode = Context.ProgramContext.Current.LoginMode;
                Context.ProgramContext.Current.LoginMode = LoginMode.CKey;

                CLIQAPICKeyAuthenticationResult result = authActions.AuthenticateCKey(CLIQAPIPDPort.SystemKey, true, false, false);
                if (result != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    // Only a cancel shows a message here. Any other result that is not
                    // Authenticated returns without one, after the mode is restored.
                    if (result == CLIQAPICKeyAuthenticationResult.Canceled)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["LT56"]);
                    }

                    Context.ProgramContext.Current.LoginMode = oldLoginMode;
                    return;
                }

                authActions.SetAuthenticationData(Context.ProgramContext.Current.System.CurrentSystem.SystemNumber, identity);

                // The message is issued before ChangeSystem(true) is called.
                MessageManager.Process(new SystemKeyAuthenticatedMessage());

                Context.ProgramContext.Current.AppController.ChangeSystem(true);
            };
        }
    }
}
