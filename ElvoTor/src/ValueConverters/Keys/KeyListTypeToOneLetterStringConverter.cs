/*
 * Maps a key list item type to its short localized label, using one language key per type. Any
 * other value gives an empty string. The language manager is resolved once per instance, but the
 * label texts are fetched on every call rather than cached.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyListTypeToOneLetterStringConverter : IValueConverter
    {
        /// <summary>
        /// Retrieves the language manager
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                if (_LanguageManager == null)
                {
                    // Resolved on the first Convert call, not in the constructor. Creating the
                    // converter therefore does not need the service locator to be ready.
                    _LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _LanguageManager;
            }
        }
        private ILanguageManager _LanguageManager;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value, or any value that is not a KeyListItemType, gives an empty string.
            if (value == null || value.GetType() != typeof(KeyListItemType))
            {
                return "";
            }

            KeyListItemType Type = (KeyListItemType)value;

            switch (Type)
            {
                case KeyListItemType.KeyLine:
                    return LanguageManager["keylist_type_keyline_short"];

                case KeyListItemType.MechanicalKey:
                    return LanguageManager["keylist_type_mechanicalkey_short"];

                case KeyListItemType.KeyGroup:
                    return LanguageManager["keylist_type_keygroup_short"];

                case KeyListItemType.ElectronicKey:
                    return LanguageManager["keylist_type_electronickey_short"];

                // Enum values outside the four named members also give an empty string.
                default:
                    return "";

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
