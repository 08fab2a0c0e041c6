/*
 * Builds the column definitions for the key users grid: nine selectable columns and a default set
 * of four. Each method call creates new ColumnsInformation objects and reads every header through
 * the inherited LanguageManager at that moment. The header text therefore follows the language
 * that is active when the method runs. LanguageManager is resolved from the ServiceLocator on
 * first use, so the language service must be registered before either method is called.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.Users;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
	/// <summary>
	/// Column sets for the key users list. They mirror the users list but use the CKeyUsers column
	/// identifiers, so the two lists keep separate column settings.
	/// </summary>
	public class CKeyUsersListColumnGenerator : ColumnGeneratorBase
	{
		/// <summary>
		/// The constructor does nothing beyond the base constructor. Because LanguageManager is
		/// resolved lazily, creating the generator does not touch the ServiceLocator.
		/// </summary>
		public CKeyUsersListColumnGenerator() : base()
		{

		}

		/// <summary>
		/// All selectable key-user columns. Unlike the users list, status is not sortable here, and
		/// title and suffix are 50 wide instead of 100.
		/// </summary>
		public ObservableCollection<ColumnsInformation> AvailableColumns()
		{
			// Each call builds a new collection, so a caller may reorder or remove entries without
			// affecting later calls. The first four entries pass LanguageKeys values as their
			// second argument, while the five employee columns pass literal strings such as
			// "Title". Their headers still come from LanguageKeys. Only the name column passes
			// false in the seventh position. Only name and role are filterable. Only name, first,
			// middle and last name are sortable.
			return new ObservableCollection<ColumnsInformation>
			{
				new ColumnsInformation(Columns.CKeyUsers_Name, LanguageKeys.Columns.Name, 150, LanguageManager[LanguageKeys.Columns.Name], null, null, false, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.CKeyUsers_Role, LanguageKeys.Columns.Role, 100, LanguageManager[LanguageKeys.Columns.Role], typeof(UserRoleToStringConverter), null, true, isSortable: false, isFilterable: true, available: true),
				new ColumnsInformation(Columns.CKeyUsers_Status, LanguageKeys.Columns.Status, 100, LanguageManager[LanguageKeys.Columns.Status], typeof(UserStatusToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeyUsers_LoginConfiguration, LanguageKeys.Columns.LoginConfiguration, 100, LanguageManager[LanguageKeys.Columns.LoginConfiguration], typeof(UserLoginAllowedToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeyUsers_EmployeeTitle, "Title", 50, LanguageManager[LanguageKeys.Columns.Title], null, null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeyUsers_EmployeeFirstName, "First Name", 150, LanguageManager[LanguageKeys.Columns.FirstName], null, null, true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeyUsers_EmployeeMiddleName, "Middle Name", 150, LanguageManager[LanguageKeys.Columns.MiddleName], null, null, true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeyUsers_EmployeeLastName, "Last Name", 150, LanguageManager[LanguageKeys.Columns.LastName], null, null, true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeyUsers_EmployeeSuffix, "Suffix", 50, LanguageManager[LanguageKeys.Columns.Suffix], null, null, true, isSortable: false, isFilterable: false, available: true),
			};
		}

		/// <summary>
		/// Default key-user columns, copied from the first four available entries. Keep the widths
		/// and flags identical when editing either list.
		/// </summary>
		public ObservableCollection<ColumnsInformation> DefaultColumns()
		{
			// These are separate instances from the ones returned by AvailableColumns. Changing a
			// default column object at run time does not change the matching selectable entry.
			return new ObservableCollection<ColumnsInformation>
			{
				new ColumnsInformation(Columns.CKeyUsers_Name, LanguageKeys.Columns.Name, 150, LanguageManager[LanguageKeys.Columns.Name], null, null, false, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.CKeyUsers_Role, LanguageKeys.Columns.Role, 100, LanguageManager[LanguageKeys.Columns.Role], typeof(UserRoleToStringConverter), null, true, isSortable: false, isFilterable: true, available: true),
				new ColumnsInformation(Columns.CKeyUsers_Status, LanguageKeys.Columns.Status, 100, LanguageManager[LanguageKeys.Columns.Status], typeof(UserStatusToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeyUsers_LoginConfiguration, LanguageKeys.Columns.LoginConfiguration, 100, LanguageManager[LanguageKeys.Columns.LoginConfiguration], typeof(UserLoginAllowedToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
			};
		}
	}
}
