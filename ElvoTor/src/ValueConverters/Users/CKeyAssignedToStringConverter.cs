using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using ElvoTor.Conversions;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;

#pragma warning disable CS8603 // Possible null reference return.
#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.
#pragma warning restore CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.
#pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.

namespace ElvoTor.ValueConverters.Users
{
	/// <summary>
	/// Convert a CKey connected to a user to string to show in list
	/// </summary>
	public class CKeyAssignedToStringConverter : IValueConverter
	{
		#region "Variables"
		private static ILanguageManager _languageManager;
		/// <summary>
		/// The language manager is resolved from the service locator on first use and then cached
		/// in a static field, so every instance of this converter shares it.
		/// </summary>
		private static ILanguageManager LanguageManager { get { _languageManager ??= ServiceLocator.Current.GetService<ILanguageManager>(); return _languageManager; } }
		#endregion

		#region "IValueConverter"
		/// <summary>
		/// Conver a CKey to a string with type defined by parameter
		/// </summary>
		/// <param name="value">CKey</param>
		/// <param name="targetType">string's type</param>
		/// <param name="parameter">Property to show. All properties in <see cref="CKeyToStringProperties"/></param>
		/// <param name="culture">Localization <see cref="CultureInfo"/></param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// WPF passes UnsetValue while a binding has no source yet; both cases show as an empty
			// cell.
			if (value == null || value == DependencyProperty.UnsetValue)
				return "";

			ElvoTor.DataModel.CKey ck = (ElvoTor.DataModel.CKey)value;
			
			// The parameter must be set in the binding; a null parameter throws here, and an
			// unknown one falls to the empty default.
			switch(parameter.ToString())
			{ 
				case CKeyToStringProperties.Name:
					return ck.Name;
				case CKeyToStringProperties.Marking:
					return ck.Marking;
				case CKeyToStringProperties.Type:
					return CKeysConversions.CKeyTypeToString(ck.Type);
				case CKeyToStringProperties.DateAndTimeWithdrawal:
					// An IDHandOut of zero means the key has no hand-out, so HandOut is not read.
					if (ck.IDHandOut == 0)
						return "";    //If handout not assigned, then return empty
					DateTime handinTime = ck.HandOut.HandInDateTime;
					// DateTime.MinValue marks a hand-out with no hand-in time yet, shown as the
					// localized "still deposited" text.
					if (ck.HandOut.HandInDateTime == DateTime.MinValue)
					{
						return LanguageManager[LanguageConstants.ElvoTor.ValueConverters.Users.StillDepositedLanguageKey];
						
					}
					else
					{
						return new DateAndTimeUtils().PrintDateAndTime(ck.HandOut.HandInDateTime);
					}
				default:
					return "";//Not known string expression 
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
