/*
 * Builds the status text for the splash screen from a multi-binding. The first value chooses the
 * action being performed. For the ApplyDBUpdates action, the second and third values are the total
 * and current update counts, which become a percentage. Most actions map to a string from the
 * language manager, which is resolved lazily from the service locator and then cached. If the
 * first value is not a SplashActionType, or the action has no case, the result is an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Splash;
using ElvoTor.Utils.DependencyInjection;


#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

namespace ElvoTor.ValueConverters.Splash
{
	/// <summary>
	/// Converter for getting text to show in splash screen
	/// </summary>
	public class SplashActionToStringConverter : IMultiValueConverter
	{
		#region "Variables"
		private ILanguageManager _languageManager;
		private ILanguageManager LanguageManager { get { _languageManager ??= ServiceLocator.Current.GetService<ILanguageManager>(); return _languageManager; } }
		#endregion

		#region "Methods - IValueConvert"
		/// <summary>
		/// Convert a <see cref="SplashActionType"/> to a string to show in splash screen
		/// </summary>
		/// <param name="values"><see cref="SplashActionType"/>, total and current number of updates</param>
		/// <param name="targetType">String type</param>
		/// <param name="parameter">Not used</param>
		/// <param name="culture">Culture</param>
		/// <returns></returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// The exact type check lets only a boxed SplashActionType through. Any other value,
			// such as DependencyProperty.UnsetValue before the binding has resolved, gives an
			// empty string.
			if (values[0].GetType() != typeof(SplashActionType)) return "";
			string text;
			SplashActionType actionType = (SplashActionType)values[0];
			switch(actionType)
			{
				case SplashActionType.CheckServerExists:
					text = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Splash.CheckServerExistsLanguageKey];
					break;
				case SplashActionType.CheckDatabaseExists:
					text = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Splash.CheckDatabaseExistsLanguageKey];
					break;
				case SplashActionType.CreateDatabase:
					text = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Splash.CreateNewDatabaseLanguageKey];
					break;
				case SplashActionType.CheckDBUpdatesTableExists:
					text = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Splash.CheckDBUpdatesTableExistsLanguageKey];
					break;
				case SplashActionType.CreateDBUpdatesTable:
					text = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Splash.CreateDBUpdatesTableLanguageKey];
					break;
				case SplashActionType.LoadingDBUpdates:
					text = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Splash.LoadingDBUpdateLanguageKey];
					break;
				case SplashActionType.ApplyDBUpdates:
					// Both counts are unboxed straight to int, so the second and third bindings
					// must supply Int32 values.
					int total = (int)values[1];
					int current = (int)values[2];
					int percentage = 0;
					// The integer division runs before Math.Round, so the result is truncated:
					// current 2 of total 3 gives 200/3 = 66, not 67. When current is 0 the
					// division is skipped and the result is 0%.
					if (current != 0) percentage = (int)Math.Round((double)((current*100)/total));
					// The localized text acts as a format string, and the percentage fills its
					// first placeholder.
					text = string.Format(LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Splash.ApplyingDBupdatesLanguageKey], percentage);
					break;
				case SplashActionType.CheckCLIQConnect:
					text = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Splash.CheckCliQConnectLanguageKey];
					break;
				case SplashActionType.MigrateData:
					// This action's text is a fixed literal and is not looked up through the
					// language manager.
					text = "Migrating data please wait...";
					break;
				default:
					text = "";
					break;
			}

			return  text;
		}
        /// <summary>
        /// Not Implemented
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException("NotImplementedException");
		}

		#endregion
	}
}
