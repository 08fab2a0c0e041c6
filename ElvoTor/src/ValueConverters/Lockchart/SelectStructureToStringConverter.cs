using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Lockchart
{
    /// <summary>
    /// Maps a SelectionStructure option to its localized label in the structure options window.
    /// </summary>
    public class SelectStructureToStringConverter : IValueConverter
    {
        #region Initialization

        /// <summary>
        /// Constructor method.
        /// </summary>
        public SelectStructureToStringConverter()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolved on first use instead of in the constructor. The service locator is therefore
        /// only needed once a conversion actually runs.
        /// </summary>
        private ILanguageManager _languageManager;

        private ILanguageManager LanguageManager 
        {
            get
            {
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _languageManager;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Since this converter is used in conjunction with the <see cref="SelectionStructure"/> enum
        /// type, this method returns a string.
        /// </summary>
        /// <param name="value">
        /// SelectionStructure value.
        /// </param>
        /// <param name="targetType">
        /// Not used. 
        /// </param>
        /// <param name="parameter">
        /// Not used.
        /// </param>
        /// <param name="culture">
        /// Not used.
        /// </param>
        /// <returns>
        /// Returns a string with the text for the options structure window.
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The type must match exactly, so a boxed integer with the same numeric value still
            // returns an empty string rather than a label.
            if (value == null || value.GetType() != typeof(SelectionStructure))
            {
                return "";
            }

            // Any enum member without a case here falls to default and shows no text. A new
            // SelectionStructure member needs its own case and language key.
            switch ((SelectionStructure)value)
            {
                case SelectionStructure.CLIQStructure:

                    return LanguageManager["OptionsLockchart_SelectStructure_LockingDevices_TXT"];

                case SelectionStructure.PhysicalElements:

                    return LanguageManager["OptionsLockchart_SelectStructure_PhycElements_TXT"];

                case SelectionStructure.ElectronicElements:

                    return LanguageManager["OptionsLockchart_SelectStructure_ElecElements_TXT"];

                default:
                    return "";
            }

        }

        /// <summary>
        /// This method is not implemented.
        /// </summary>
        /// <param name="value">
        /// Not used.
        /// </param>
        /// <param name="targetType">
        /// Not used.
        /// </param>
        /// <param name="parameter">
        /// Not used. 
        /// </param>
        /// <param name="culture">
        /// Not used.
        /// </param>
        /// <returns>
        /// Never returns; always throws a <see cref="NotImplementedException"/>.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion

    }
}
