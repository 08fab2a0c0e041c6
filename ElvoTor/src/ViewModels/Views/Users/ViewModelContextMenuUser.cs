/*
 * Builds the commands behind a user's context menu. On deferred construction it reads the target
 * user from the pending context-menu parameter, then wires commands that open the user card,
 * toggle active status, open the rights dialog or open the password dialog. The rights and
 * password commands hand the user on through ParameterManager before asking IUserActions to open
 * their view. Every command except the card command first stops in read-only mode.
 */
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.Parameters.Users;
using ElvoTor.Types.User;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Users
{
    public class ViewModelContextMenuUser : ViewModelBase
    {
		private User _user;

		private ICommand _showCardCommand;
		private ICommand _switchActiveCommand;
		private ICommand _roleCommand;
		private ICommand _setPasswordCommand;
		
		public ViewModelContextMenuUser() : base()
		{
		}

        public User User
        {
            get { return _user; }
            set { _user = value; }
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
		
		/// <summary>
		/// True only when the logged-in user, not the menu's target user, is a Supervisor.
		/// </summary>
		public bool SetPasswordEnabled => ProgramContext.Current.Authentication.AuthenticatedUser.Role == UserRole.Supervisor;

		public bool UserNotSupervisor => User.Role != UserRole.Supervisor;
		
		public ICommand ShowCardCommand
		{
			get { return _showCardCommand; }
			private set { _showCardCommand = value; }
		}
		
		public ICommand SwitchActiveCommand
		{
			get { return _switchActiveCommand; }
			private set { _switchActiveCommand = value; }
		}

		public ICommand ManagerRolesCommand
		{
			get { return _roleCommand; }
			private set { _roleCommand = value; }
		}
		
		public ICommand ShowSetPasswordCommand
		{
			get { return _setPasswordCommand; }
			private set { _setPasswordCommand = value; }
		}
		
		private void BuildCommands()
		{
			// Only the roles command gets a CanExecute predicate, so the other three are always
			// enabled from the binding's point of view.
			CloseViewCommandParams = new CloseViewCommandParams(ViewID);
			ShowCardCommand = new RelayCommand(ShowCardExecute);
			SwitchActiveCommand = new RelayCommand(SwitchActiveExecute);
			ManagerRolesCommand = new RelayCommand(ManagerRolesExecute, ManagerRolesCanExecute);
			ShowSetPasswordCommand = new RelayCommand(ShowSetPasswordExecute);
		}

		private void BaseConstructor()
		{
			// The explicit cast throws if Element holds something other than a User; a null
			// Element leaves User null, and the role and status checks below would then fail.
			ShowContextMenuParameter contextMenuParameter = ParameterManager.GetParameter<ShowContextMenuParameter>();
			User = (User)contextMenuParameter.Element;
		}

		private void DefineView()
		{
			CloseVisible = true;
		}
		
		private void ShowCardExecute(object parameter)
        {
	        // The language is captured first because the user card can change the logged-in user's
	        // language, and the menu is closed in that case.
	        string currentLanguage = ProgramContext.Current.Authentication.AuthenticatedUser.Language;

	        ShowCardCommand showCard = new ShowCardCommand();
	        showCard.Execute(parameter);

	        // Only a change made before Execute returns is seen here.
	        if (ProgramContext.Current.Authentication.AuthenticatedUser.Language != currentLanguage)
	        {
		        ViewManager.CloseView(ViewID);
	        }
        }

        private void SwitchActiveExecute(object parameter)
        {
	        if (ProgramContext.Current.IsReadOnlyMode)
	        {
		        MessageDialogManager.ShowReadOnlyMode(); return;
	        }
	        
	        IUserActions userActions = ServiceLocator.Current.GetService<IUserActions>();

			// Inactive becomes active and active becomes inactive; any other status falls through
			// and nothing happens.
			if (User.Status == Types.User.UserStatus.Inactive)
			{
				userActions.ActivateUser(User);
				return;
			}

			if (User.Status == Types.User.UserStatus.Active)
			{
				userActions.DeactivateUser(User);
				return;
			}
        }

        private void ManagerRolesExecute(object parameter)
        {
	        if (ProgramContext.Current.IsReadOnlyMode)
	        {
		        MessageDialogManager.ShowReadOnlyMode(); return;
	        }
	        
	        // The predicate is checked again because Execute can be called without the binding
	        // consulting CanExecute first, so approver users never reach the rights dialog.
	        if (!ManagerRolesCanExecute(parameter)) { return; }

	        // The parameter must be queued before the view opens, since views in this code read
	        // their input with GetParameter during deferred construction.
	        ParameterManager.AddParameter(new ShowSetUserRightsParameter(User));
	        
	        ServiceLocator.Current.GetService<IUserActions>().ShowSetUserRights();
        }

        private bool ManagerRolesCanExecute(object parameter)
        {
	        if (User.Role == UserRole.Approver)
	        {
		        return false;
	        }

	        return true;
        }
        
		private void ShowSetPasswordExecute(object parameter)
		{
			if (ProgramContext.Current.IsReadOnlyMode)
			{
				MessageDialogManager.ShowReadOnlyMode(); return;
			}
			
			// Same hand-off order as the rights dialog: queue the user, then open the view that
			// reads it.
			ParameterManager.AddParameter(new ShowSetPasswordParameter(User));

			ServiceLocator.Current.GetService<IUserActions>().ShowSetPassword();
		}
    }
}
