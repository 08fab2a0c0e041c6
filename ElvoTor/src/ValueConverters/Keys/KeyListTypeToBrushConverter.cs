/*
 * Chooses a brush for each key list item type. The four brushes are read from application
 * resources in the constructor and exposed as settable properties. Convert returns the brush for
 * the matching type, and null for anything else.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ElvoTor.DataModel.Lists.KeyList;
using Telerik.Windows.Data;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyListTypeToBrushConverter : IValueConverter
    {
        private SolidColorBrush _KeyLineType;
        private SolidColorBrush _MechanicalKeyType;
        private SolidColorBrush _KeyGroupType;
        private SolidColorBrush _ElectronicKeyType;
        public KeyListTypeToBrushConverter()
        {
            // FindResource throws ResourceReferenceKeyNotFoundException when a key is absent. The
            // cast throws if the resource is not a SolidColorBrush. Application.Current must
            // therefore be running, with these keys loaded, before the converter is created.
            KeyLineType = (SolidColorBrush)Application.Current.FindResource("default.2");
            MechanicalKeyType = (SolidColorBrush)Application.Current.FindResource("primary.400");
            KeyGroupType = (SolidColorBrush)Application.Current.FindResource("emerald.500");
            ElectronicKeyType = (SolidColorBrush)Application.Current.FindResource("violet.500");
        }

        
        /// <summary>
        /// Properties set in markup are applied after the constructor runs, so a value given in
        /// markup replaces the resource default.
        /// </summary>
        public SolidColorBrush KeyLineType
        {
            get { return _KeyLineType; }
            set { _KeyLineType = value; }
        }
        
        public SolidColorBrush MechanicalKeyType
        {
            get { return _MechanicalKeyType; }
            set { _MechanicalKeyType = value; }
        }
        
        public SolidColorBrush KeyGroupType
        {
            get { return _KeyGroupType; }
            set { _KeyGroupType = value; }
        }
        
        public SolidColorBrush ElectronicKeyType
        {
            get { return _ElectronicKeyType; }
            set { _ElectronicKeyType = value; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The exact type check lets only a boxed KeyListItemType through. For anything else,
            // the target receives a null brush.
            if (value == null || value.GetType() != typeof(KeyListItemType))
            {
                return null;
            }

            KeyListItemType Type = (KeyListItemType)value;

            switch (Type)
            {
                case KeyListItemType.KeyLine:
                    return this.KeyLineType;

                case KeyListItemType.MechanicalKey:
                    return this.MechanicalKeyType;

                case KeyListItemType.KeyGroup:
                    return this.KeyGroupType;

                case KeyListItemType.ElectronicKey:
                    return this.ElectronicKeyType;

                // Reached by enum values outside the four named members, for example a cast
                // integer.
                default:
                    return null;

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
