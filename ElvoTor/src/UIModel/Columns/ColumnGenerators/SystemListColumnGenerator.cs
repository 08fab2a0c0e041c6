/*
 * Builds the column descriptions for the system list. Every column has the header hidden flag set,
 * allows sorting and takes its header text from the language manager at the time of the call.
 * AvailableColumns returns nine system and customer columns, and DefaultColumns returns a new
 * collection with fresh entries for the first three. Because each call creates new objects, a
 * caller that changes one result does not affect later results.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
	public class SystemListColumnGenerator : ColumnGeneratorBase
	{
		public SystemListColumnGenerator() : base()
		{

		}

		/// <summary>
		/// Filtering is on only for the number and project columns; the seven customer columns can
		/// be sorted but not filtered. No column passes a converter type. The header text key can
		/// differ from the second argument; for example, System_No is shown with the Number text.
		/// </summary>
		public ObservableCollection<ColumnsInformation> AvailableColumns()
		{
			return new ObservableCollection<ColumnsInformation>
			{
				new ColumnsInformation(Columns.System_No, LanguageKeys.Columns.System_No, 150, this.LanguageManager[LanguageKeys.Columns.Number], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.System_Project, LanguageKeys.Columns.System_Project, 100, this.LanguageManager[LanguageKeys.Columns.Project], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.System_CustomerName, LanguageKeys.Columns.System_CustomerName, 100, this.LanguageManager[LanguageKeys.Columns.CustomerName], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.System_CustomerAddress, LanguageKeys.Columns.System_CustomerAddress, 200, this.LanguageManager[LanguageKeys.Columns.Address], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.System_CustomerCity, LanguageKeys.Columns.System_CustomerCity, 100, this.LanguageManager[LanguageKeys.Columns.City], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.System_CustomerZipCode, LanguageKeys.Columns.System_CustomerZipCode, 100, this.LanguageManager[LanguageKeys.Columns.ZipCode], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.System_CustomerCountry, LanguageKeys.Columns.System_CustomerCountry, 100, this.LanguageManager[LanguageKeys.Columns.Country], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.System_CustomerPhone, LanguageKeys.Columns.System_CustomerPhone, 100, this.LanguageManager[LanguageKeys.Columns.Phone], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: false, available: true),
				new ColumnsInformation(Columns.System_CustomerEmail, LanguageKeys.Columns.System_CustomerEmail, 200, this.LanguageManager[LanguageKeys.Columns.Email], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: false, available: true),
			};
		}

		/// <summary>
		/// Keeps the number, project and customer name columns with the same arguments as in
		/// AvailableColumns. A change to one of these columns must be made in both methods, or the
		/// default and available descriptions will disagree.
		/// </summary>
		public ObservableCollection<ColumnsInformation> DefaultColumns()
		{
			return new ObservableCollection<ColumnsInformation>
			{
				new ColumnsInformation(Columns.System_No, LanguageKeys.Columns.System_No, 150, this.LanguageManager[LanguageKeys.Columns.Number], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.System_Project, LanguageKeys.Columns.System_Project, 100, this.LanguageManager[LanguageKeys.Columns.Project], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.System_CustomerName, LanguageKeys.Columns.System_CustomerName, 100, this.LanguageManager[LanguageKeys.Columns.CustomerName], null, null, columnHeaderIsHidden: true, isSortable: true, isFilterable: false, available: true),
			};
		}
	}
}
