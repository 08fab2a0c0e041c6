/*
 * Colors the two halves of a cylinder type indicator with one of three brushes read from the
 * application resources. Convert accepts a CylinderListItemTypeType, or a CylinderType, which it
 * casts to that enum by numeric value. The converter parameter "FirstPosition" or "SecondPosition"
 * picks the half being drawn. Pure and group types ignore the parameter, while mixed and one-sided
 * types switch brush by position. The brushes are settable, so markup can replace the resource
 * values after the constructor has loaded them.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ElvoTor.ValueConverters.Cylinders
{
    public class CylinderListTypeTypeToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Backing fields for the three brushes; each holds what the constructor loaded until a
        /// property setter replaces it.
        /// </summary>
        private SolidColorBrush _Electronic;
        private SolidColorBrush _Mechanical;
        private SolidColorBrush _Group;
        public SolidColorBrush ElectronicType { 
            
            get { return _Electronic; }
            set { 
                _Electronic = value;
            }
        }

        public SolidColorBrush MechanicalType
        {

            get { return _Mechanical; }
            set
            {
                _Mechanical = value;
            }
        }
        public SolidColorBrush GroupType
        {

            get { return _Group; }
            set
            {
                _Group = value;
            }
        }

        /// <summary>
        /// Runs before any property set in markup. FindResource needs a running Application and
        /// throws if a key is missing, and the cast requires each resource to be a SolidColorBrush.
        /// </summary>
        public CylinderListTypeTypeToBrushConverter()
        {
            ElectronicType = (SolidColorBrush)Application.Current.FindResource(nameof(UIColorProperties.TypeElectronicListColor));
            MechanicalType = (SolidColorBrush)Application.Current.FindResource(nameof(UIColorProperties.TypeMechanicalListColor));
            GroupType = (SolidColorBrush)Application.Current.FindResource(nameof(UIColorProperties.TypeGroupListColor));
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // The cast re-boxes a CylinderType as a CylinderListItemTypeType with the same numeric
            // value, so the type test below accepts it.
            if (value != null && value.GetType() == typeof(CylinderType))
            {
                value = (CylinderListItemTypeType)value;
            }

            // Null or any other type falls back to the electronic brush instead of failing.
            if (value == null || value.GetType() == typeof(CylinderListItemTypeType) == false)
            {
                return ElectronicType;
            }
            
            var cylinderType = (CylinderListItemTypeType)value;
           

            switch (cylinderType)
            {
                // One-sided types need a non-null parameter, since ToString is called on it
                // unguarded. A parameter other than the two positions gives null, so nothing is
                // painted. Example: E_ with "SecondPosition" returns MechanicalType.
                case CylinderListItemTypeType.E_: 
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return ElectronicType;
                        }
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return MechanicalType;
                        }
                        return null;
                    }
                // _E mirrors E_: mechanical first, electronic second.
                case CylinderListItemTypeType._E:
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return MechanicalType;
                        }
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return ElectronicType;
                        }
                        return null;
                    }
                // Both halves get the same brush, so the parameter is not read and may be null.
                case CylinderListItemTypeType.EE: 
                    {
                        return ElectronicType; 
                        
                    }
                // M_ gives mechanical first and electronic second, and _M below is its mirror.
                case CylinderListItemTypeType.M_: 
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return MechanicalType;
                        }
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return ElectronicType;
                        }
                        return null;
                    }
                case CylinderListItemTypeType._M:
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return ElectronicType;
                        }
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return MechanicalType;
                        }
                        return null;
                    }
                case CylinderListItemTypeType.MM:
                    {
                        return MechanicalType;
                    }
                // Each half of a mixed type keeps its own brush. With no recognised position, EM
                // falls back to the mechanical brush and ME to the electronic one.
                case CylinderListItemTypeType.EM:
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return ElectronicType;
                        }
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return MechanicalType;
                        }
                        return MechanicalType; //Falls back to E-M
                    }
                case CylinderListItemTypeType.ME: 
                    {
                        if (parameter.ToString() == "FirstPosition")
                        {
                            return MechanicalType;
                        }
                        if (parameter.ToString() == "SecondPosition")
                        {
                            return ElectronicType;
                        }
                        return ElectronicType; //Falls Back to E-M
                    }
                case CylinderListItemTypeType.G:
                    {
                        return GroupType;
                    }
                // None is drawn like an electronic cylinder, the same as null input.
                case CylinderListItemTypeType.None:
                    {
                        return ElectronicType;
                    }
                // Enum values not listed above yield null.
                default:
                    {
                        return null;
                    }

                    
            }


            

        }

        /// <summary>
        /// Only one-way bindings work; any write-back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
