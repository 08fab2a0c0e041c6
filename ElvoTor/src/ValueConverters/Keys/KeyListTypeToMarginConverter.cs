/*
 * Computes the left indent and right padding of a key-list cell from its row adapter type, so that
 * groups and keys appear nested beneath lines. The result depends on which fragment fills the main
 * slot, whether the hand-out receipt view is open, and the user's KeyListShowStructure setting.
 */
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Fragments;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyListTypeToMarginConverter : IValueConverter
    {
        public KeyListTypeToMarginConverter() { }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null row gets no indent and only the thin right edge.
            if (value == null)
                return new Thickness(0, 0, 0.5, 0);

            // Nur im Ausgabe-Fragment
            if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.HandOut)
            {
                // Im geöffneten Ausgabe-Detail-Popup
                if (ServiceLocator.Current.GetService<IViewManager>().ExistsView("HandOutsReceipt"))
                {
                    // While that view exists, every non-null value gets this same margin, whatever
                    // its adapter type.
                    return new Thickness(0.5, 0, 1, 0);
                }

                if (value is KeyListItemMechanicalKeyAdapter) return new Thickness(10, 0, 0.5, 0);
                if (value is KeyListItemKeyGroupAdapter) return new Thickness(10, 0, 0.5, 0);
                if (value is KeyListItemElectronicKeyAdapter) return new Thickness(20, 0, 0.5, 0);
            }
            else
            {
               
                if (value is KeyListItemMechanicalKeyAdapter)
                {
                    Int32 KeyListShowStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.KeyListShowStructure;

                    // The values 1 and 2 of this setting remove the indent of mechanical keys
                    // here, and of electronic keys below. With any other value, such as 0,
                    // mechanical keys are indented 10 here and electronic keys 20. Key groups stay
                    // at 10 in every case.
                    if (KeyListShowStructure == 1 || KeyListShowStructure == 2) return new Thickness(0, 0, 0.5, 0);
                    return new Thickness(10, 0, 0.5, 0);
                }

                if (value is KeyListItemKeyGroupAdapter) return new Thickness(10, 0, 0.5, 0);
                if (value is KeyListItemElectronicKeyAdapter)
                {
                    Int32 KeyListShowStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.KeyListShowStructure;

                    if (KeyListShowStructure == 1 || KeyListShowStructure == 2) return new Thickness(0, 0, 0.5, 0);
                    return new Thickness(20, 0, 0.5, 0);
                }
            }

            // Key lines and any other adapter types land here without an indent, in both fragment
            // branches.
            return new Thickness(0.5, 0, 1, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("This method is not supposed to be called.");
        }
    }
}
