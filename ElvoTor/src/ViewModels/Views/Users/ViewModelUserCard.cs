/*
 * Edits one user in a card view. The card works on a clone of the user from the pending
 * ShowCardParameter, so edits reach the original only on update. It also builds a language list
 * headed by a system-language entry and, for supervisors under a licensed approver CKey, a role
 * list. Updating validates the clone and handles promotion to Approver, demotion from Approver
 * with a CKey check, and a language change. It then copies the clone into the original, runs
 * UpdateUserCommand and closes. Closing without updating passes whether the clone differs from the
 * original to CloseViewCommand.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Languages.DataModel;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.User;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Users
{
	public class ViewModelUserCard : ViewModelBase
	{
		private ObservableCollection<LanguageHeaderInformation> _languageList;
		private LanguageHeaderInformation _selectedLanguage;

		private ObservableCollection<UserRole> _rolesList;
		private bool _rolesListVisible;

		/// <summary>
		/// _user is the editable clone and _originalUser the shared instance; rules below judge the
		/// transition by comparing the two roles.
		/// </summary>
		private User _user;
		private User _originalUser;
		
		private ICommand _updateUserCommand;

		public ViewModelUserCard() : base()
		{
		}

		public override void DeferredConstructor()
		{
			BuildCommands();
			BaseConstructor();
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

		public User OriginalUser
		{
			get { return _originalUser; }
			set { _originalUser = value; }
		}

		public ObservableCollection<LanguageHeaderInformation> LanguageList => _languageList;
		public LanguageHeaderInformation SelectedLanguage
		{
			get { return _selectedLanguage; }
			set
			{
				_selectedLanguage = value;
				Changed(nameof(SelectedLanguage));
			}
		}

		public ObservableCollection<UserRole> RoleList => _rolesList;
		public bool RoleListVisible => _rolesListVisible;

		private void BaseConstructor()
		{
			ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
			
			// Cloning keeps the caller's user untouched until UpdateUserExecute copies the edits
			// back with AssignEntity.
			User = ((User) parameter.Element).CloneEntity();
			OriginalUser = (User) parameter.Element;

			_languageList = BuildLanguageList();
			// Index 0 is the system-language entry with an empty LanguageID, so a user whose
			// Language is empty selects it.
			_languageList.Insert(0, BuildSystemLanguage());
			string selectedLanguageID = User.Language;
			
			if (string.IsNullOrEmpty(selectedLanguageID))
			{
				selectedLanguageID = LanguageManager.DefaultLanguageHeader.LanguageID;
				_selectedLanguage = _languageList[0];
			}
			else
			{
				// With no match, SelectedLanguage stays null and the update keeps the stored
				// language.
				for (int i = 0; i < _languageList.Count; i++)
				{
					// The loop does not stop at a match, so if two entries share an ID the last
					// one is selected.
					if (_languageList[i].LanguageID == selectedLanguageID)
					{
						_selectedLanguage = _languageList[i];
					}
				}
			}
			
			_rolesList = new ObservableCollection<UserRole>();

			// Every enum value except Administrator and Supervisor is offered, so the card can
			// never assign those two roles.
			foreach (UserRole availableRole in Enum.GetValues(typeof(UserRole)))
			{
				if (availableRole == UserRole.Administrator)
				{
					continue;
				}

				if (availableRole == UserRole.Supervisor)
				{
					continue;
				}
				
				_rolesList.Add(availableRole);
			}
			
			// Visible only when the user being edited is not a Supervisor, the logged-in user is,
			// and an approver CKey is licensed. It then also needs the current system to enable
			// approver CKeys or the user to already be an Approver, so an existing approver can
			// still be demoted.
			_rolesListVisible = false;

			if (OriginalUser.Role != UserRole.Supervisor)
			{
				if (ProgramContext.Current.Authentication.AuthenticatedUser.Role ==
				    UserRole.Supervisor)
				{
					if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsApproverCKeyLicensed())
					{
						_rolesListVisible = ProgramContext.Current.System.CurrentSystem.EnableApproverCKey ||
						                    OriginalUser.Role == UserRole.Approver;
					}
				}
			}

			Changed(nameof(RoleList));
			Changed(nameof(RoleListVisible));
		}

		private void DefineView()
		{
			CloseVisible = true;
		}
		
		public ICommand UpdateUserCommand
		{
			get { return _updateUserCommand; }
			set { _updateUserCommand = value; }
		}

		private void BuildCommands()
		{
			// BuildCommands replaces CloseViewCommand with OnCloseView, so every close from the
			// view goes through the comparison below.
			CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
			UpdateUserCommand = new RelayCommand(UpdateUserExecute, UpdateUserCanExecute);
			CloseViewCommand = new RelayCommand(OnCloseView);
		}
		
		public void OnCloseView(object data)
		{
			// The flag is true when Compare reports a difference between the original and the
			// edited clone and false otherwise. A fresh CloseViewCommand is created for each
			// close.
			if (!User.Compare(OriginalUser, User))
			{
				CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
				CloseViewCommand closeView = new CloseViewCommand();
				closeView.Execute(CloseViewCommandParams);
			}
			else
			{
				CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
				CloseViewCommand closeView = new CloseViewCommand();
				closeView.Execute(CloseViewCommandParams);
			}
		}

		private bool UpdateUserCanExecute(object parameter)
		{
			if (ProgramContext.Current.System.CurrentSystem == null) { return false; }
			
			CustomValidationResult result = new UserValidator().ValidateCard(User);

			return result.Validated;
		}

		private void UpdateUserExecute(object parameter)
		{
			// Runs first so a value still being typed in the focused field is committed to the
			// clone before validation.
			ForceToSaveFocusedElement();

			CustomValidationResult validateUser = new UserValidator().ValidateCard(User);

			if (!validateUser.Validated)
			{
				MessageDialogManager.ShowError(validateUser.ValidationErrorMessage); return;
			}
						
			// Promotion to Approver is refused if another approver already exists for the system
			// or the original user has an IDCKey of 0. In both cases nothing is saved and the card
			// stays open.
			if (OriginalUser.Role != UserRole.Approver)
			{
				if (User.Role == UserRole.Approver)
				{
					if (ServiceLocator.Current.GetService<IUserActions>().IsThereApproverUserForThisSystem())
					{
						MessageDialogManager.ShowInformation(LanguageManager["ThereIsAlreadyAnotherUserWithApproverRightsForOnlyThisSystem"]);
						return;
					}

					if (OriginalUser.IDCKey == 0)
					{
						MessageDialogManager.ShowInformation(LanguageManager["AnApproverUserMustHaveAnApproverCKey"]);
						return;
					}
				}	
			}

			// Demotion from Approver to User needs the approver CKey, an OK from the user, a check
			// that the key is inserted and a successful authentication. Each failure returns
			// without saving.
			if (OriginalUser.Role == UserRole.Approver)
			{
				if (User.Role == UserRole.User)
				{
					CKey approverCKey = ServiceLocator.Current.GetService<IUserActions>().GetApproverCKey();

					if (approverCKey == null)
					{
						return;
					}

					if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager["AssociatedApproverCKeyInformation"]) != Managers.MessageDialogs.Types.MessageDialogButtonType.OK)
					{
						return;
					}
					
					ICLIQAPIActions apiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
					IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
					
					// Repeats the inserted-key check until it returns OK. Retry asks again and any
					// other button abandons the update.
					while (true)
					{
						SameElementInsertedResult apiResult = apiActions.IsSameElementInserted(CLIQAPIPDPort.Key,
							(CLIQAPIAACompany)configurationService.Configuration.AACode.Value,
							ProgramContext.Current.System.CurrentSystem.SystemNumber,
							CLIQAPIFCode.Level3CKey,
							approverCKey.CLIQGroup,
							approverCKey.CLIQUID);
						
						if (apiResult == SameElementInsertedResult.OK)
						{
							break;
						}
						
						Managers.MessageDialogs.Types.MessageDialogButtonType result = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager["ApproverCKeyWasAlreadyInserted"]);
							
						if (result == Managers.MessageDialogs.Types.MessageDialogButtonType.Retry)
						{
							continue;
						}
						
						return;
					}
					
					if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateApproverCKey(CLIQAPIPDPort.Key) != CLIQAPICKeyAuthenticationResult.Authenticated)
					{
						return;
					}
				}
			}
			
			// A null selection leaves the stored language as it is. Choosing the system entry
			// stores an empty LanguageID.
			if (SelectedLanguage != null && User.Language != SelectedLanguage.LanguageID)
			{
				User.Language = SelectedLanguage.LanguageID;

				// For the logged-in user the context language is changed at once, which is what
				// makes the context menu's card command close its menu.
				if (User.ID == ProgramContext.Current.Authentication.AuthenticatedUser.ID)
				{
					ProgramContext.Current.Authentication.AuthenticatedUser.Language = SelectedLanguage.LanguageID;
					
					MessageDialogManager.ShowInformation(LanguageManager["AfterUpdateUserWillBeUsedAnotherLanguage"]);
				}
				else
				{
					MessageDialogManager.ShowInformation(LanguageManager["WhenUserUsesTheProgramAgainWillBeUsedAnotherLanguage"]);
				}
			}

			// Edits are copied onto the shared original, and that original is what
			// UpdateUserCommand receives.
			OriginalUser.AssignEntity(User);
			
			UpdateUserCommand updateUser = new UpdateUserCommand();
			updateUser.Execute(OriginalUser);

			ViewManager.CloseView(ViewID);
		}
		
		private LanguageHeaderInformation BuildSystemLanguage()
		{
			// The empty LanguageID marks this entry as the system language, matching the empty
			// User.Language case in BaseConstructor.
			return new LanguageHeaderInformation()
			{
				LanguageID = string.Empty, 
				LanguageName = LanguageManager["SelectSystemLanguage"],
				LanguageEnglishName = LanguageManager.DefaultLanguageHeader.LanguageEnglishName
			};
		}

		private ObservableCollection<LanguageHeaderInformation> BuildLanguageList()
		{
			// The entries are copied into a new collection, so inserting the system entry does not
			// alter LanguageManager.AvailableLanguages.
			ObservableCollection<LanguageHeaderInformation> result = new ObservableCollection<LanguageHeaderInformation>();
			
			for (int i = 0; i < LanguageManager.AvailableLanguages.Count; i++)
			{
				result.Add(LanguageManager.AvailableLanguages[i]);
			}

			return result;
		}
	}
}
