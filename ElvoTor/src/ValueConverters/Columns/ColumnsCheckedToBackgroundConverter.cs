using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using ElvoTor.UIModel.Columns;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

namespace ElvoTor.ValueConverters.Columns
{

    /// <summary>
    /// Converter columns checked or no checked into a highlighted background, to distragir user devices
    /// </summary>
    public class ColumnsCheckedToBackgroundConverter : IMultiValueConverter
	{
		#region Methods - IMultiValueConverter
		/// <summary>
		/// Convert column checked into a highlighted background, to distragir user devices
		/// </summary>
		/// <param name="values">First element <see cref="ColumnsInformation"/> is the column checked or not checked, second element <see cref="ColumnsInformation"/> is the column moving arround by user</param>
		/// <param name="targetType"><see cref="Brush"/> type</param>
		/// <param name="parameter">Not used</param>
		/// <param name="culture"><see cref="CultureInfo"/></param>
		/// <returns>Returns <see cref="Brush"/> to highlight a column or not</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// A null values array gives a transparent background.
			if (values == null)
				return Brushes.Transparent;

            // values[0] must be a ColumnsInformation or null; any other type throws on the cast.
            ColumnsInformation columnsInformation = (ColumnsInformation)values[0];
			if (columnsInformation == null) return Brushes.Transparent;
            bool isChecked = columnsInformation.IsChecked;
			//Is it moving arround 
			
			if (values[1] != null )
			{
				// The dragged column, values[1], takes priority: a column matching it by Field
				// gets the drag brush whatever its checked state.
				if (values[1].GetType() == typeof(ColumnsInformation))
				{
					if (columnsInformation.Field == ((ColumnsInformation)values[1]).Field)
						return Application.Current.FindResource(CLIQConstants.ElvoTor.ValueConverters.Columns.ColumnsCheckedColumnUnderDragBrush);	//DraggingColor;
				}
			}
			// Checked columns get one brush when they can be reordered and another when they are
			// kept in place.
			if (isChecked)
			{
				if (!columnsInformation.IsReorderable)
					return Application.Current.FindResource(CLIQConstants.ElvoTor.ValueConverters.Columns.ColumnsCheckedColumnKeptBrush);
				return Application.Current.FindResource(CLIQConstants.ElvoTor.ValueConverters.Columns.ColumnsCheckedColumnMovableBrush);
			}
			// Brushes are looked up in application resources, so the keys must exist there or
			// FindResource throws.
			return Application.Current.FindResource(CLIQConstants.ElvoTor.ValueConverters.Columns.ColumnsCheckedColumUnckeckedBrush);   //ColumnsUnCheckedColor;
		}

        /// <summary>
        /// Not implemented, returns null
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
		#endregion
	}
}
