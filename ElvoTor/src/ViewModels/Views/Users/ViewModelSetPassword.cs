/*
 * Sets a new password for one user taken from the pending ShowSetPasswordParameter. NewPassword
 * and ConfirmedPassword only drive whether the command is enabled. The password that is actually
 * saved comes from the two password boxes passed as the command parameter. The view closes only
 * after IUserActions reports a successful save.
 */
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Users;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Users
{
    public class ViewModelSetPassword : ViewModelBase
	{
		private string _newPassword;
		private string _confirmedPassword;
		private User _user;

		private ICommand _setPasswordCommand;

		public ViewModelSetPassword() : base()
		{
		}
		
		public override void DeferredConstructor()
		{
			BaseConstructor();
			BuildCommands();
			DefineView();
		}

		public override void Dispose()
		{

		}

		public User User
		{
			get { return _user; }
			set { _user = value; }
		}

		public ICommand SetPasswordCommand
		{
			get { return _setPasswordCommand; }
			set { _setPasswordCommand = value; }
		}

		public string NewPassword
		{
			get { return _newPassword; }
			set
			{
				// Both setters also raise CanResetPassword, so bindings on it re-evaluate on every
				// keystroke that reaches these properties.
				_newPassword = value;
				Changed(nameof(NewPassword));
				Changed(nameof(CanResetPassword));
			}
		}

		public string ConfirmedPassword
		{
			get { return _confirmedPassword; }
			set
			{
				_confirmedPassword = value;
				Changed(nameof(ConfirmedPassword));
				Changed(nameof(CanResetPassword));
			}
		}

		/// <summary>
		/// Passes null because the predicate only looks at the two string properties and ignores
		/// its argument.
		/// </summary>
		public bool CanResetPassword => CanResetPasswordExecute(null);

		private void BaseConstructor()
		{
			ShowSetPasswordParameter parameter = ParameterManager.GetParameter<ShowSetPasswordParameter>();
			User = parameter.User;
		}

		private void BuildCommands()
		{
			CloseViewCommandParams = new CloseViewCommandParams(ViewID);
			SetPasswordCommand = new RelayCommand(SetPasswordExecute, CanResetPasswordExecute);
		}
		
		private void DefineView()
		{
			CloseVisible = true;
		}

		private bool CanResetPasswordExecute(object parameter)
		{
			// Empty and null are treated alike; for example, NewPassword "a" with
			// ConfirmedPassword "" gives false.
			if (string.IsNullOrEmpty(NewPassword)) { return false; }
			if (string.IsNullOrEmpty(ConfirmedPassword)) { return false; }

			return true;
		}
		
		private void SetPasswordExecute(object parameter)
		{
			if (!CanResetPasswordExecute(parameter)) { return; }

			// The parameter must be an object array whose element 0 is the new-password box and
			// element 1 the confirmation box; any other shape throws on these casts.
			object[] passwordBoxes = (object[]) parameter;

			Telerik.Windows.Controls.RadPasswordBox passwordBoxNewPassword = (Telerik.Windows.Controls.RadPasswordBox)passwordBoxes[0];
			Telerik.Windows.Controls.RadPasswordBox passwordBoxConfirmedPassword = (Telerik.Windows.Controls.RadPasswordBox)passwordBoxes[1];

			// The text is taken from SecurePassword rather than the bound strings, and each value
			// is wrapped in a ProtectedString.
			ProtectedString newProtectedPassword = ProtectedString.FromSecureString(passwordBoxNewPassword.SecurePassword);
			ProtectedString confirmProtectedPassword = ProtectedString.FromSecureString(passwordBoxConfirmedPassword.SecurePassword);

			// On a mismatch the view stays open so the user can retype.
			if (newProtectedPassword.GetData() != confirmProtectedPassword.GetData())
			{
				MessageDialogManager.ShowError(LanguageManager["PasswordsMustBeIdentical"]);
				return;
			}
		
			// When SetUserPassword returns false the view is left open.
			if (ServiceLocator.Current.GetService<IUserActions>().SetUserPassword(User, newProtectedPassword))
			{
				CloseViewCommand.Execute(CloseViewCommandParams);
			}
		}
	}
}
