/*
 * Builds the column descriptions for the users list and fetches the header texts from the language
 * manager on every call. AvailableColumns returns nine columns: account name, role, status, login
 * setting and five employee name parts. DefaultColumns returns new entries for the first four.
 * Role, status and login setting pass a converter type that turns the stored value into displayed
 * text.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.Users;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
	public class UsersListColumnGenerator : ColumnGeneratorBase
	{
		public UsersListColumnGenerator() : base()
		{

		}

		/// <summary>
		/// Name is the only column whose seventh argument is false, and only Name and Role are
		/// filterable. Sorting is on for name, status and the first, middle and last name columns.
		/// The five employee columns pass literal texts as their second argument rather than
		/// LanguageKeys entries.
		/// </summary>
		public ObservableCollection<ColumnsInformation> AvailableColumns()
		{
			return new ObservableCollection<ColumnsInformation>
			{
				new ColumnsInformation(UIModel.Columns.Columns.Users_Name, LanguageKeys.Columns.Name, 150, LanguageManager[LanguageKeys.Columns.Name], null, null, false, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_Role, LanguageKeys.Columns.Role, 100, LanguageManager[LanguageKeys.Columns.Role], typeof(UserRoleToStringConverter), null, true, isSortable: false, isFilterable: true, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_Status, LanguageKeys.Columns.Status, 100, LanguageManager[LanguageKeys.Columns.Status], typeof(UserStatusToStringConverter), null, true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_LoginConfiguration, LanguageKeys.Columns.LoginConfiguration, 100, LanguageManager[LanguageKeys.Columns.LoginConfiguration], typeof(UserLoginAllowedToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_EmployeeTitle, "Title", 100, LanguageManager[LanguageKeys.Columns.Title], null, null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_EmployeeFirstName, "First Name", 150, LanguageManager[LanguageKeys.Columns.FirstName], null, null, true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_EmployeeMiddleName, "Middle Name", 150, LanguageManager[LanguageKeys.Columns.MiddleName], null, null, true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_EmployeeLastName, "Last Name", 150, LanguageManager[LanguageKeys.Columns.LastName], null, null, true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_EmployeeSuffix, "Suffix", 100, LanguageManager[LanguageKeys.Columns.Suffix], null, null, true, isSortable: false, isFilterable: false, available: true),
			};
		}

		/// <summary>
		/// The four default entries repeat the available ones argument for argument, so any change
		/// to those columns has to be made in both methods.
		/// </summary>
		public ObservableCollection<ColumnsInformation> DefaultColumns()
		{
			return new ObservableCollection<ColumnsInformation>
			{
				new ColumnsInformation(UIModel.Columns.Columns.Users_Name, LanguageKeys.Columns.Name, 150, LanguageManager[LanguageKeys.Columns.Name], null, null, false, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_Role, LanguageKeys.Columns.Role, 100, LanguageManager[LanguageKeys.Columns.Role], typeof(UserRoleToStringConverter), null, true, isSortable: false, isFilterable: true, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_Status, LanguageKeys.Columns.Status, 100, LanguageManager[LanguageKeys.Columns.Status], typeof(UserStatusToStringConverter), null, true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(UIModel.Columns.Columns.Users_LoginConfiguration, LanguageKeys.Columns.LoginConfiguration, 100, LanguageManager[LanguageKeys.Columns.LoginConfiguration], typeof(UserLoginAllowedToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
			};
		}
	}
}
