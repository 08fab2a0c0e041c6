using ElvoTor.Context;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using static ElvoTor.UIModel.Columns.Columns;

namespace ElvoTor.ValueConverters.Lockchart
{
    /// <summary>
    /// Picks the left and right margin of the text next to a key-list row, from the fragment shown
    /// in Slot3, open views, the user's columns and the LockchartShowStructure setting.
    /// </summary>
    public class LockchartKeyListTypeToMarginConverter : IValueConverter
    {
        #region Initialization

        /// <summary>
        /// Constructor method.
        /// </summary>
        public LockchartKeyListTypeToMarginConverter()
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Since this converter is used in conjunction with the <see cref="KeyListItemBase"/> class
        /// it returns the margin that the next text block must have.
        /// </summary>
        /// <param name="value">
        /// A instance of the class <see cref="KeyListItemBase"/>.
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
        /// Returns the margin that the next text block must have.
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // With no row item, the indent is zero and only the 0.5 right margin is kept.
            if (value == null) { return new Thickness(0, 0, 0.5, 0); }
            
            // This reads CurrentFragment of the main slot with no null check, so a fragment must be loaded
            // there whenever this binding is evaluated.
            if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.HandOut)
            {
                // While the keychart editor key list view exists, this fixed margin wins over any
                // per-type indent in the hand-out branch.
                if (ServiceLocator.Current.GetService<IViewManager>().ExistsView(ViewType.KeychartEditor_KeyList))
                {
                    return new Thickness(0.5, 0, 1, 0);
                }

                if (value is KeyListItemMechanicalKeyAdapter)
                {
                    // Mechanical keys and key groups get a 10 indent, and electronic keys get 20,
                    // so electronic keys appear one level deeper.
                    return new Thickness(10, 0, 0.5, 0); 
                }
                else if (value is KeyListItemKeyGroupAdapter)
                {
                    return new Thickness(10, 0, 0.5, 0);
                }
                else if (value is KeyListItemElectronicKeyAdapter)
                {
                    return new Thickness(20, 0, 0.5, 0);
                }
            }
            else
            {
                // This column check only applies in the Lockchart fragment. Other fragments skip
                // it and go straight to the per-type indents below.
                if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
                {
                    if (
                    ServiceLocator.Current.GetService<IColumnsService>()
                    .GetColumnsByUser(UIModel.Columns.ColumnsSection.LockchartKeys, 
                        ProgramContext.Current.System.CurrentSystem.ID,
                        ProgramContext.Current.Authentication.AuthenticatedUser.ID)
                        .Fields.ToList().Find(c => c.Field == KeyList_Type) == null)
                    {
                        // If the user's key columns leave out KeyList_Type, every row is given
                        // zero indent here, before the adapter type is even looked at.
                        return new Thickness(0, 0, 0.5, 0);
                    }
                }

                if (value is KeyListItemMechanicalKeyAdapter)
                {
                    // In structure modes 1, 2 and 7 mechanical keys are not indented; every other
                    // mode indents them by 10.
                    int showStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;

                    if (
                        showStructure == 1 
                        || showStructure == 2 
                        || showStructure == 7
                        )
                    {
                        return new Thickness(0, 0, 0.5, 0);
                    }
                    else
                    {
                        return new Thickness(10, 0, 0.5, 0);
                    }
                }
                else if (value is KeyListItemKeyGroupAdapter)
                {
                    return new Thickness(10, 0, 0.5, 0);
                }
                else if (value is KeyListItemElectronicKeyAdapter)
                {
                    // Electronic keys get zero indent in modes 1, 2, 3, 5, 7 and 8, and an indent
                    // of 20 in every other mode. For example, mode 4 gives Thickness(20, 0, 0.5,
                    // 0).
                    int showStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;

                    if (
                        showStructure == 1 
                        || showStructure == 2 
                        || showStructure == 7
                        )
                    {
                        return new Thickness(0, 0, 0.5, 0);
                    }

                    switch (showStructure)
                    {
                        case 3:
                        case 5:
                        case 8:
                            return new Thickness(0, 0, 0.5, 0);
                    }

                    return new Thickness(20, 0, 0.5, 0);
                }
            }

            // Reached by any value that is not one of the three adapter types, and by the hand-out
            // branch when none of them match.
            return new Thickness(0.5, 0, 1, 0);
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
