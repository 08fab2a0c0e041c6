using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Types.Languages;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using ElvoTor.Actions.Base;

namespace ElvoTor.Actions
{
	/// <summary>
	/// The user rights actions
	/// </summary>
	public class UserRightsActions : ActionsBase, IUserRightsActions
	{
		/// <summary>
		/// Checks the edit user right.
		/// </summary>
		/// <param name="userRightItemType">Type of the user right item.</param>
		/// <param name="showMessage">If set to <c>true</c> the error message is shown. By default, <c>false</c>.</param>
		/// <returns>
		///   <c>true</c> if the user right is given; otherwise, <c>false</c>.
		/// </returns>
		public bool CheckEditUserRight(UserRightItemType userRightItemType, bool showMessage = false)
		{
			// Supervisors bypass every per-item right and never see the no-right message.
			if (ProgramContext.Current.Authentication.AuthenticatedUser.Role == UserRole.Supervisor)
			{
				return true;
			}

			var userRight = GetEditUserRight(userRightItemType);
			// The non-short-circuit & is harmless here since both operands are plain bools.
			if (!userRight & showMessage)
			{
				MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_NORIGHT]);
			}

			return userRight;
		}

		/// <summary>
		/// Checks the view user right.
		/// </summary>
		/// <param name="userRightItemType">Type of the user right item.</param>
		/// <param name="showMessage">If set to <c>true</c> the error message is shown. By default, <c>false</c>.</param>
		/// <returns>
		///   <c>true</c> if the user right is given; otherwise, <c>false</c>.
		/// </returns>
		public bool CheckViewUserRight(UserRightItemType userRightItemType, bool showMessage = false)
		{
			if (ProgramContext.Current.Authentication.AuthenticatedUser.Role == UserRole.Supervisor)
			{
				return true;
			}

			var userRight = GetViewUserRight(userRightItemType);
			if (!userRight & showMessage)
			{
				MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_NORIGHT]);
			}

			return userRight;
		}

		/// <summary>
		/// Gets the edit user right.
		/// </summary>
		/// <param name="userRightItemType">Type of the user right item.</param>
		/// <returns>
		///   <c>true</c> if the user right is given; otherwise, <c>false</c>.
		/// </returns>
		private bool GetEditUserRight(UserRightItemType userRightItemType)
		{
			if (ProgramContext.Current.Authentication.AuthenticatedUser.Role == UserRole.Supervisor)
			{
				return true;
			}

			// Edit needs FullYes; View alone does not grant it.
			return ProgramContext.Current.Authentication.UserRights.Get(userRightItemType).ValueType == UserRightTreeViewItemValueType.FullYes;
		}

		/// <summary>
		/// Gets the view user right.
		/// </summary>
		/// <param name="userRightItemType">Type of the user right item.</param>
		/// <returns>
		///   <c>true</c> if the user right is given; otherwise, <c>false</c>.
		/// </returns>
		private bool GetViewUserRight(UserRightItemType userRightItemType)
		{
			if (ProgramContext.Current.Authentication.AuthenticatedUser.Role == UserRole.Supervisor)
			{
				return true;
			}

			// View is granted by either FullYes or View, so edit rights always imply view rights.
			var userRight = ProgramContext.Current.Authentication.UserRights.Get(userRightItemType);
			if (userRight.ValueType == UserRightTreeViewItemValueType.FullYes)
			{
				return true;
			}

			return userRight.ValueType == UserRightTreeViewItemValueType.View;
		}
	}
}
