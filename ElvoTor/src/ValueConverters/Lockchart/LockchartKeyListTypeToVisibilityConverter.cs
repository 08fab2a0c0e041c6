using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ElvoTor.Context;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using static ElvoTor.UIModel.Columns.Columns;

namespace ElvoTor.ValueConverters.Lockchart
{
    /// <summary>
    /// Hides the key-type image for key group and key line rows, but only when the user's key
    /// columns include KeyList_UnType. In every other case the image is shown.
    /// </summary>
    public class LockchartKeyListTypeToVisibilityConverter : IValueConverter
    {
        #region Initialization

        /// <summary>
        /// Constructor method.
        /// </summary>
        public LockchartKeyListTypeToVisibilityConverter()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Since this converter is used in conjunction with the <see cref="KeyListItemBase"/> class
        /// it returns whether the imagen is visible or not.
        /// </summary>
        /// <param name="value">
        /// A instance of the <see cref="KeyListItemBase"/> class.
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
        /// The <see cref="Visibility"/> value for the given parameters.
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // On every conversion, this loads the column set saved for the current system and the
            // authenticated user. It needs ProgramContext's current system and authenticated user
            // to be set, because their IDs are read directly.
            if (
                ServiceLocator.Current.GetService<IColumnsService>()
                .GetColumnsByUser(UIModel.Columns.ColumnsSection.LockchartKeys, 
                    ProgramContext.Current.System.CurrentSystem.ID,
                    ProgramContext.Current.Authentication.AuthenticatedUser.ID)
                    .Fields.ToList().Find(c => c.Field == KeyList_UnType) != null)
            {
                // The column is present, so only group and line adapters are collapsed. Any other
                // value, including null, stays visible.
                if (value is KeyListItemKeyGroupAdapter || value is KeyListItemKeyLineAdapter)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }

            // If that column is not among the user's fields, every row shows the image, whatever
            // the value.
            return Visibility.Visible;
            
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
