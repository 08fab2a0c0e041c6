using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

namespace ElvoTor.ValueConverters.Images
{
    /// <summary>
    /// Converter from byte array to a byteatmap
    /// </summary>
    public class ByteArrayToBitmapConverter:IValueConverter
	{
		#region "Methods - IValueConverter"
		/// <summary>
		/// Convert a byte array into an <see cref="ImageSource"/>
		/// </summary>
		/// <param name="value">byte array</param>
		/// <param name="targetType">bitmap = ImageSource</param>
		/// <param name="parameter">Not used</param>
		/// <param name="culture"><see cref="CultureInfo"/></param>
		/// <returns>bitmap <see cref="BitmapImage"/></returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any failure, such as a bad cast, an empty array or undecodable image data, ends in
			// the catch and shows no image.
			try
			{
				if (value == null || value == DependencyProperty.UnsetValue ) 
				{
					return null;
				}
				
				byte[] image = (byte[])value;
				
				if (parameter != null)
				{	
					// Trimming happens only when the binding asks for it through one of the two
					// trim parameters.
					if ((string)parameter == CLIQConstants.CLIQMananger.ValueConverters.IMages.TrimFirstElementUnicode || (string)parameter == CLIQConstants.CLIQMananger.ValueConverters.IMages.TrimFirstElementDefault)
					{
						// An empty array throws here and ends in the catch.
						byte firstElement = image[0];
						string firstElementToString = firstElement.ToString("X2");   //the first byte as two hex digits, as the FF constant is written
                        string expression = "^(80|170|254|255)$";     //regular expression for the first byte's value
                        if (Regex.IsMatch(firstElement.ToString(), expression))    //if it's in the expressions then
                        {
                            if (firstElementToString != CLIQConstants.CLIQMananger.ValueConverters.IMages.FF)   //if it's not 255 (0xFF)
                            {
                                image = image.Skip(1).ToArray();  //return a new byte array without the first byte
                            }
						}
					}
				}

				// The stream is left open because BitmapImage reads from StreamSource.
				MemoryStream ms = new(image);
				ms.Seek(0, SeekOrigin.Begin);
				BitmapImage bm = new();
				bm.BeginInit();
				bm.StreamSource = ms;
				bm.EndInit();
				return bm;
			}
			catch
			{
				return null;
			}
		}
		
        /// <summary>
        /// Not implemented
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
        #endregion
    }
}
