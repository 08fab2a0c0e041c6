/*
 * Builds the column descriptions for the key list: AvailableColumns gives every column that can be
 * chosen and DefaultColumns the starting set. Each call creates a new collection and reads the
 * header texts from the lazily resolved language manager at that moment, so the texts follow the
 * language active at the call. The default set repeats the first five available entries argument
 * for argument and leaves out only the firmware version column.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.CKeys;
using ElvoTor.ValueConverters.Firmwares;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
	public class CKeyListColumnGenerator : ColumnGeneratorBase
	{
		public CKeyListColumnGenerator() : base()
		{

		}

		/// <summary>
		/// Only Name and Mark are sortable and filterable. The other four pass a converter type to
		/// turn their value into text and have both flags off. Name is the only entry whose seventh
		/// argument is false.
		/// </summary>
		public ObservableCollection<ColumnsInformation> AvailableColumns()
		{
			return new ObservableCollection<ColumnsInformation>
			{
				new ColumnsInformation(Columns.CKeys_Name, LanguageKeys.Columns.Name, 150, this.LanguageManager[LanguageKeys.Columns.Name], null, null, false, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.CKeys_Mark, LanguageKeys.Columns.Mark, 150, this.LanguageManager[LanguageKeys.Columns.Mark], null, null, true, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.CKeys_Type, LanguageKeys.Columns.Type, 100, this.LanguageManager[LanguageKeys.Columns.Type], typeof(CKeyTypeToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeys_UserAssigned, LanguageKeys.Columns.UserAssigned, 100, LanguageManager[LanguageKeys.Columns.UserAssigned], typeof(UserAssignedToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeys_Status, string.Empty, 100, LanguageManager[LanguageKeys.Columns.Status], typeof(CKeyStatusToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeys_FirmwareVersion, LanguageKeys.Columns.FirmwareVersion, 200, LanguageManager[LanguageKeys.Columns.FirmwareVersion], typeof(FirmwareVersionToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
			};
		}

		/// <summary>
		/// These entries are written out separately from their counterparts in AvailableColumns, so
		/// the two must be kept equal by hand when a column changes.
		/// </summary>
		public ObservableCollection<ColumnsInformation> DefaultColumns()
		{
			return new ObservableCollection<ColumnsInformation>
			{
				new ColumnsInformation(Columns.CKeys_Name, LanguageKeys.Columns.Name, 150, this.LanguageManager[LanguageKeys.Columns.Name], null, null, false, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.CKeys_Mark, LanguageKeys.Columns.Mark, 150, this.LanguageManager[LanguageKeys.Columns.Mark], null, null, true, isSortable: true, isFilterable: true, available: true),
				new ColumnsInformation(Columns.CKeys_Type, LanguageKeys.Columns.Type, 100, this.LanguageManager[LanguageKeys.Columns.Type], typeof(CKeyTypeToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeys_UserAssigned, LanguageKeys.Columns.UserAssigned, 100, LanguageManager[LanguageKeys.Columns.UserAssigned], typeof(UserAssignedToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
				new ColumnsInformation(Columns.CKeys_Status, string.Empty, 100, LanguageManager[LanguageKeys.Columns.Status], typeof(CKeyStatusToStringConverter), null, true, isSortable: false, isFilterable: false, available: true),
			};
		}
	}
}
