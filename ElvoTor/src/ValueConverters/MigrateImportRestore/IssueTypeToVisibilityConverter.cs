using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ElvoTor.FileFormats.Types;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

namespace ElvoTor.ValueConverters.MigrateImportRestore
{
	/// <summary>
	/// Converter for <see cref="FileFormatsImportIssue"/> issue type to controls visibility property
	/// </summary>
	public class IssueTypeToVisibilityConverter : IValueConverter
	{
		#region "Methods - IValueConvert"
		/// <summary>
		/// Convert <see cref="FileFormatsImportIssue"/> issue type to controls visibility setting
		/// </summary>
		/// <param name="value"><see cref="FileFormatsImportIssue"/> issue type element</param>
		/// <param name="targetType">Visibility</param>
		/// <param name="parameter">Controls id used to show UI control</param>
		/// <param name="culture">Culture<see cref="CultureInfo"/></param>
		/// <returns> <see cref="Visibility"/> setting</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A value that is not an issue type returns an empty string, not a Visibility.
			if (value == null || value.GetType() != typeof(FileFormatsImportIssueType)) return ""; //return empty if not a valid object
			switch ((FileFormatsImportIssueType)value)  //check the issue type
			{
				// The parameter names the grid asking; ElementSkipped is visible only in the
				// warnings grid.
				case FileFormatsImportIssueType.ElementSkipped:
					//Element skipped is shown only in UI grid warnings.
					if ((string)parameter == CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.UIControlsIDs.IssuesGridErrorsUIControlID) return Visibility.Collapsed;
					if ((string)parameter == CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.UIControlsIDs.IssuesGridWarningsUIControlID) return Visibility.Visible;
					return Visibility.Collapsed;
				// FieldTruncated is visible only in the errors grid, the reverse of
				// ElementSkipped.
				case FileFormatsImportIssueType.FieldTruncated:
					//Field truncated shown only in UI grid errors.
					if ((string)parameter == CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.UIControlsIDs.IssuesGridWarningsUIControlID) return Visibility.Collapsed;
					if ((string)parameter == CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.UIControlsIDs.IssuesGridErrorsUIControlID) return Visibility.Visible;
					return Visibility.Collapsed;
				// Other issue types, and unknown parameters, are hidden in both grids.
				default:
					//Hide anything else
					return Visibility.Collapsed;
			}
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		/// <exception cref="NotImplementedException"></exception>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException("NotImplementedException");
		}
		#endregion
	}
}
