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
    /// Maps a SelectionKeyCylinderType to its localized label for the keys/cylinders selector.
    /// </summary>
    public class SelectKeysOrCylindersToStringConverter : IValueConverter
    {
        #region Initialization

        /// <summary>
        /// Constructor method.
        /// </summary>
        public SelectKeysOrCylindersToStringConverter()
        {

        }

        #endregion

        #region Properties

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
        /// Since this converter is used in conjunction with the <see cref="SelectionKeyCylinderType"/> enum
        /// type, this method returns a string.
        /// </summary>
        /// <param name="value">
        /// SelectionKeyCylinderType value.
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
        /// Returns a string with the text for the Keys/Cylinders.
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Null and other types give an empty string. Unlike the other selection converters,
            // though, an unmatched enum member is still labelled, because of the default case.
            if (value == null || value.GetType() != typeof(SelectionKeyCylinderType))
            {
                return "";
            }
             
            switch ((SelectionKeyCylinderType)value)
            {
                case SelectionKeyCylinderType.All:

                    return LanguageManager["OptionsLockchart_SelectElements_TypeKeyCylinder_All_TXT"];

                case SelectionKeyCylinderType.CKey:

                    return LanguageManager["OptionsLockchart_SelectElements_TypeKeyCylinder_Keys_TXT"];

                case SelectionKeyCylinderType.Cylinder:

                    return LanguageManager["OptionsLockchart_SelectElements_TypeKeyCylinder_Cylinders_TXT"];

                default:
                    // Any enum member without its own case, such as a combined key-and-cylinder
                    // choice, shows the "Both" text instead of nothing.
                    return LanguageManager["OptionsLockchart_SelectElements_TypeKeyCylinder_Both_TXT"];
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
