using System;
using System.Globalization;
using System.Windows.Data;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

namespace ElvoTor.ValueConverters.MigrateImportRestore
{
	/// <summary>
	/// Converter for <see cref="FileFormatsImportIssue"/> issue type to UI string
	/// </summary>
	public class IssueTypeToStringConverter: IValueConverter
	{
		#region "Variables"
		private ILanguageManager _languageManager;
		/// <summary>
		/// Resolved lazily on first conversion and cached per instance.
		/// </summary>
		private ILanguageManager LanguageManager { get { _languageManager ??= ServiceLocator.Current.GetService<ILanguageManager>(); return _languageManager; } }
		#endregion
		#region "Methods - IValueConverter"
		/// <summary>
		/// Convert <see cref="FileFormatsImportIssue"/> issue type to UI string in current language
		/// </summary>
		/// <param name="value"><see cref="FileFormatsImportIssue"/> issue type</param>
		/// <param name="targetType">string</param>
		/// <param name="parameter">Not used</param>
		/// <param name="culture">Culture <see cref="CultureInfo"/></param>
		/// <returns>UI string</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only an exact FileFormatsImportIssueType is translated; null or any other value
			// shows as empty text.
			if (value == null || value.GetType() != typeof(FileFormatsImportIssueType)) return "";   //return empty, unless it's a valid reason
			switch ((FileFormatsImportIssueType)value)  //switch the <see cref="FileFormatsImportIssue"/> issue type
			{
				case FileFormatsImportIssueType.ElementSkipped:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.ElementSkippedLanguageKey];
				case FileFormatsImportIssueType.FieldTruncated:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.FieldTruncatedLanguageKey];
				// Issue types other than skipped or truncated have no text and show empty.
				default:
					return "";  //return a default value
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
