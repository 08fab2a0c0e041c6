using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ElvoTor.ValueConverters.Lockchart
{
    /// <summary>
    /// Maps a SelectionKeyCylinderType to the icon shown for the "all", key or cylinder choice.
    /// </summary>
    public class SelectKeysOrCylindersToImageConverter : IValueConverter
    {
        #region Initialization

        /// <summary>
        /// Constructor method.
        /// </summary>
        public SelectKeysOrCylindersToImageConverter()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// This cached language manager is never read in Convert. Images come from application
        /// resources instead.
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
        /// Since this converter is used in conjunction with the <see cref="SelectionKeyCylinderType"/> enum
        /// type, this method returns an image.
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
        /// Returns the image for the Keys/Cylinders.
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The return value is either a BitmapImage or an empty string, so the binding target
            // must tolerate a string for null or non-matching input.
            if (value == null || value.GetType() != typeof(SelectionKeyCylinderType))
            {
                return "";
            }

            switch ((SelectionKeyCylinderType)value)
            {
                case SelectionKeyCylinderType.All:

                    // The direct BitmapImage cast throws if the resource exists with another
                    // ImageSource type. FindResource throws if the key is missing.
                    return (BitmapImage)Application.Current.FindResource("KeyListAll");

                case SelectionKeyCylinderType.CKey:

                    return (BitmapImage)Application.Current.FindResource("Key");

                case SelectionKeyCylinderType.Cylinder:

                    return (BitmapImage)Application.Current.FindResource("Cylinder");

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
