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
    /// Maps a SelectionKeyCylinderStates option to the localized label of its radio button in the
    /// keys/cylinders options window.
    /// </summary>
    public class SelectKeysOrCylindersStatesToStringConverter : IValueConverter
    {
        #region Initialization

        /// <summary>
        /// Constructor method.
        /// </summary>
        public SelectKeysOrCylindersStatesToStringConverter()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Cached after the first lookup, so every later conversion reuses the same language
        /// manager instance.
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
        /// Since this converter is used in conjunction with the <see cref="SelectionKeyCylinderStates"/> enum
        /// type, this method returns a string.
        /// </summary>
        /// <param name="value">
        /// SelectionKeyCylinderStates value.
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
        /// Returns a string with the text for the options keys/Cylinders window.
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Null, or any type other than exactly SelectionKeyCylinderStates, gives an empty
            // label instead of throwing on the cast.
            if (value == null || value.GetType() != typeof(SelectionKeyCylinderStates))
            {
                return "";
            }

            // Only AllElements and ActiveElements have texts. Any other member shows an empty
            // label until a case and a language key are added for it.
            switch ((SelectionKeyCylinderStates)value)
            {
                case SelectionKeyCylinderStates.AllElements:

                    return LanguageManager["OptionsLockchart_SelectElements_AllElements_LabelRadio_TXT"];

                case SelectionKeyCylinderStates.ActiveElements:

                    return LanguageManager["OptionsLockchart_SelectElements_ActiveElements_LabelRadio_TXT"];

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
