using ElvoTor.DataModel.SubModel.RemotePDs;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ElvoTor.ValueConverters.Remote
{
    /// <summary>
    /// Maps a RemotePDStatus to a text brush, so that inactive remote devices are drawn in a
    /// different colour from the rest.
    /// </summary>
    public class RemotePDStatusToBrushConverter : IValueConverter
    {
        #region Initialization

        /// <summary>
        /// Constructor method.
        /// </summary>
        public RemotePDStatusToBrushConverter()
        {
            // Both brushes are looked up once, when the converter is built, so Application.Current
            // and the "UseInactive" and "Neutral" resources must exist by then. If a key is
            // missing, FindResource throws and the converter cannot be created.
            RemotePDInactive = (SolidColorBrush)Application.Current.FindResource("UseInactive");
            DefaultFontColor = (SolidColorBrush)Application.Current.FindResource("Neutral");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value indicating the brush for the remote PD inactive status.
        /// </summary>
        public SolidColorBrush RemotePDInactive { get; set; }

        /// <summary>
        /// Gets or sets the value indicating the default font brush.
        /// </summary>
        public SolidColorBrush DefaultFontColor { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Since this converter is used in conjunction with the <see cref="RemotePDStatus"/> enum
        /// type, this method returns the brush for the inactive status or the default brush
        /// according with the status provided.
        /// </summary>
        /// <param name="value">
        /// RemotePDStatus value.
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
        /// <returns></returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A null value gives an empty string instead of a brush. The binding target then
            // receives that string.
            if (value == null)
            {
                return "";
            }

            // This cast throws if the value is anything other than a boxed RemotePDStatus. Only
            // Inactive gets the special brush; every other status falls through to the default
            // font colour.
            if ((RemotePDStatus)value == RemotePDStatus.Inactive)
            {              
                return RemotePDInactive;
            }

            return DefaultFontColor;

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
            throw new NotImplementedException();
        }

        #endregion
    }
}
