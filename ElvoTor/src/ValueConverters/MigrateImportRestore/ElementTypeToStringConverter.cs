using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows.Data;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

namespace ElvoTor.ValueConverters.MigrateImportRestore
{
	/// <summary>
	/// Converter for <see cref="FileFormatsImportIssue"/> element type to UI string
	/// </summary>
	public class ElementTypeToStringConverter: IValueConverter
	{
		#region "Variables"
		private ILanguageManager _languageManager;
		/// <summary>
		/// Resolved on first use and kept for the lifetime of this converter instance.
		/// </summary>
		private ILanguageManager LanguageManager { get { _languageManager ??= ServiceLocator.Current.GetService<ILanguageManager>(); return _languageManager; } }
		#endregion
		#region "Methods - IValueConverter"
		/// <summary>
		/// Convert the <see cref="FileFormatsImportIssue"/> element type to UI string in current language
		/// </summary>
		/// <param name="value"><see cref="FileFormatsImportIssue"/> element type</param>
		/// <param name="targetType">string type</param>
		/// <param name="parameter">Not used</param>
		/// <param name="culture"><see cref="CultureInfo"/> culture</param>
		/// <returns>UI string representing the element type</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only an exact FileFormatsImportIssueElementType is accepted; null or any other type
			// shows as empty text.
			if (value == null || value.GetType() != typeof(FileFormatsImportIssueElementType)) return "";   //return empty if not a valid object
			switch ((FileFormatsImportIssueElementType)value)  //check the element type
			{
				// CKey is labelled with the mechanical key text, while ElectronicKey uses the
				// electronic key text.
				case FileFormatsImportIssueElementType.CKey:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.MechanicalCKeyLanguageKey];
				case FileFormatsImportIssueElementType.Cylinder:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.CyclinderLanguageKey];
				case FileFormatsImportIssueElementType.ElectronicKey:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.ElectronicCKeyLanguageKey];
				case FileFormatsImportIssueElementType.KeyGroup:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.CKeyGroupLanguageKey];
				case FileFormatsImportIssueElementType.Person:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.PersonLanguageKey];
				case FileFormatsImportIssueElementType.RemotePD:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.RemotePDLanguageKey];
				case FileFormatsImportIssueElementType.Firmware:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.FirmwareLanguageKey];
				case FileFormatsImportIssueElementType.KeyLine:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.KeyLineLanguageKey];
				case FileFormatsImportIssueElementType.Access:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.AccessLanguageKey];
				case FileFormatsImportIssueElementType.HandOut:
					return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.MigrateImportRestore.HandOutLanguageKey];
				default:
					// Unlisted element types give an empty string so the grid cell stays blank.
					return "";  //do not return null object as the converted value
			}
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		/// <exception cref="NotImplementedException"></exception>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new System.NotImplementedException("NotImplementedException");
		}
		#endregion
	}
}
