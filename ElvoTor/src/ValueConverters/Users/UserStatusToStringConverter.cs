using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.Utils.DependencyInjection;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

namespace ElvoTor.ValueConverters.Users
{
	/// <summary>
	/// Convert a UserStatus variable to string
	/// </summary>
	public class UserStatusToStringConverter : IValueConverter
	{
		#region "Variables"
		private ILanguageManager _languageManager;
		/// <summary>
		/// Resolved lazily on first conversion rather than in the constructor, so the converter can
		/// be created from XAML before the service locator is ready.
		/// </summary>
		private ILanguageManager LanguageManager { get { _languageManager ??= ServiceLocator.Current.GetService<ILanguageManager>(); return _languageManager; } }
		#endregion

		#region "ValueConverter"
		/// <summary>
		/// Convert a UserStatus variable to a string
		/// </summary>
		/// <param name="value"><see cref="UserStatus"/>The status</param>
		/// <param name="targetType">Variable type expected (string)</param>
		/// <param name="parameter">parameter not used</param>
		/// <param name="culture">CultureInfo culture</param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null or UnsetValue gives an empty string rather than a cast failure.
			if (value == null || value == DependencyProperty.UnsetValue)
				return "";
			UserStatus us = (UserStatus)value;
			string personStatus;
			switch (us)
			{
				case UserStatus.Active:
					personStatus = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Users.StatusActiveLanguageKey];
					break;
				case UserStatus.Inactive:
					personStatus = LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Users.StatusInactiveLanguageKey];
					break;
				// Any status other than active or inactive shows as empty text instead of
				// throwing.
				default:
					personStatus = "";
					break;
			}
			return personStatus;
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
