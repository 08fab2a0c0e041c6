/*
 * Converts a FileFormatsImportIssueReason value into a UI string in the current language, by
 * looking up a language key through a language manager that is resolved from the service locator
 * on first use. A null value, or a value whose type is not exactly FileFormatsImportIssueReason,
 * gives an empty string. So does a reason that has no key mapped below. Conversion works one way
 * only, because ConvertBack throws.
 */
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
	/// Converter for <see cref="FileFormatsImportIssue"/> reason to UI strings
	/// </summary>
	public class ReasonToStringConverter:IValueConverter
	{
		#region "Variables"
		private ILanguageManager _languageManager;
		/// <summary>
		/// The getter resolves the manager from ServiceLocator on the first read and caches it in
		/// the field. Because ??= assigns only while the field is null, a lookup that returns null
		/// is tried again on the next read.
		/// </summary>
		private ILanguageManager LanguageManager { get { _languageManager ??= ServiceLocator.Current.GetService<ILanguageManager>(); return _languageManager; } }
		#endregion
		#region "Methods - IValueConverter"
		/// <summary>
		/// Convert a <see cref="FileFormatsImportIssue"/> reason to UI string in current language
		/// </summary>
		/// <param name="value"><see cref="FileFormatsImportIssue"/> reason</param>
		/// <param name="targetType">string</param>
		/// <param name="parameter">Not used</param>
		/// <param name="culture">CultureInfo culture</param>
		/// <returns>UI string</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The exact type comparison means that only a boxed FileFormatsImportIssueReason
			// reaches the cast. A boxed int, or another enum with the same number, returns an
			// empty string instead of being converted.
			if (value == null || value.GetType() != typeof(FileFormatsImportIssueReason)) return "";	//return empty string unless the reason is valid
			switch ((FileFormatsImportIssueReason)value)
			{
				case FileFormatsImportIssueReason.WrongValue:
					return LanguageManager[CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.WrongValueLanguageKey];
				case FileFormatsImportIssueReason.CannotFindFirmware:
					return LanguageManager[CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.CannotFindFirmwareLanguageKey];
				case FileFormatsImportIssueReason.CannotFindElectronicProduct:
					return LanguageManager[CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.CannotFindElectronicProductLanguageKey];
				case FileFormatsImportIssueReason.E1KeyValidityFromTo:
					return LanguageManager[CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.E1KeyValidityFromToLanguageKey];
				case FileFormatsImportIssueReason.CannotFindKeyLine:
					return LanguageManager[CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.CannotFindKeyLineLanguageKey];
				case FileFormatsImportIssueReason.CannotFindPerson:
					return LanguageManager[CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.CannotFindPersonLanguageKey];
				case FileFormatsImportIssueReason.CannotFindElectronicKey:
					return LanguageManager[CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.CannotFindElectronicKeyLanguageKey];
				case FileFormatsImportIssueReason.CannotFindMechanicalKey:
					return LanguageManager[CLIQConstants.ElvoTor.ValueConverters.MigrateImportRestore.CannotFindMechanicalLanguageKey];
				// Reasons with no case here return an empty string rather than null, so the bound
				// text stays blank. Any enum member added later also lands here until it gets its
				// own case.
				default:
					return "";  //return empty string by default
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
