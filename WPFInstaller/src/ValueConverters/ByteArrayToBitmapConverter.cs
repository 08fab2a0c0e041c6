using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace WPFInstaller.ValueConverters
{
    /// <summary>
    /// The value converter class in charge of returning a bitmap image according 
    /// to the value parameter
    /// </summary>
    public class ByteArrayToBitmapConverter : IValueConverter
    {
        #region Public Methods
        /// <summary>
        /// Method called to convert a value
        /// </summary>
        /// <param name="value">Source value</param>
        /// <param name="targetType">Expected destination target type</param>
        /// <param name="parameter">Custom extra parameter defined in the Binding</param>
        /// <param name="culture">CultureInfo target to customize the conversion</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any failure, including a value that is not a byte array, yields null instead of an
            // exception, so the target shows no image.
            try
            {
                // A null source gives a null image.
                if (value == null) return null;
                byte[] bytes = (byte[])value;
                var stream = new MemoryStream(bytes);
                var streamCheck = stream.Seek(0, SeekOrigin.Begin);
                var image = new BitmapImage();
                // StreamSource must be set between BeginInit and EndInit. EndInit decodes the
                // data, and invalid image bytes throw there, which the catch below absorbs.
                image.BeginInit();
                image.StreamSource = stream;
                image.EndInit();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Method called to convert a value
        /// </summary>
        /// <param name="value">Source value</param>
        /// <param name="targetType">Expected destination target type</param>
        /// <param name="parameter">Custom extra parameter defined in the Binding</param>
        /// <param name="culture">CultureInfo target to customize the conversion</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack always throws, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
        #endregion
    }
}
