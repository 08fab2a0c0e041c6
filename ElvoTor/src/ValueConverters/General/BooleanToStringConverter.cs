/*
 * Turns a boolean into a localized yes/no text for WPF bindings. The two texts are read once from
 * the language manager, under the keys "component_yes" and "component_no", and kept in static
 * fields that every instance shares. Because of this, the language manager must be registered in
 * the service locator before the type is first touched. Texts are not re-read afterwards.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.General
{
        /// <summary>
        /// Converter to transform a bool to a string
        /// </summary>
        public class BooleanToStringConverter : IValueConverter
    {
        #region Private Properties
        /// <summary>
        /// Retrieves the language manager
        /// </summary> 
        private static ILanguageManager LanguageManager
        {
            get
            {
                if (_LanguageManager == null)
                {
                    // Resolved on first access and then reused. If the locator returns null, the
                    // next access tries again.
                    _LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _LanguageManager;
            }
        }
        private static ILanguageManager _LanguageManager;

        /// <summary>
        /// Stores the true parameter
        /// </summary>
        private static string TrueParameter;

        /// <summary>
        /// Stores the false parameter
        /// </summary>
        private static string FalseParameter;
        #endregion

        #region Constructor
        /// <summary>
        /// Static constructor
        /// </summary>
        static BooleanToStringConverter()
        {
            TrueParameter = "";
            FalseParameter = "";
            // The static constructor runs once, before the first use of the type. If
            // LanguageManager is null here, the lookup throws and the type cannot be initialized.
            TrueParameter = LanguageManager["component_yes"];
            FalseParameter = LanguageManager["component_no"];
        }


        public BooleanToStringConverter() { }
        #endregion

        #region IValueConverter members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // The check is on the exact runtime type, so only a boxed bool gets past it. Null and
            // any other type give an empty string.
            if (value == null || value.GetType() != typeof(bool))
            {
                return "";
            }
            
            if((bool)value)
            {
                return TrueParameter;
            }
            return FalseParameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works in one direction only. Any two-way binding that writes back
            // through it throws.
            throw new NotImplementedException();
        }
        #endregion
    }
}
