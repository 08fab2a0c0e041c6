/*
 * Turns a cylinder status into a boolean flag whose meaning is chosen by the converter parameter:
 * "IsReturnBrokenCode", "IsRemoveBrokenCode", "IsEnrollForHHT" or none. The single-value form maps
 * the status directly. The multi-value form first requires values[1] to be a true boolean, and
 * also values[2] when exactly three values are given. It then applies the same status table to
 * values[0]. Both ConvertBack methods throw, so bindings must be one-way.
 */
using ElvoTor.Types.Cylinders;
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Cylinders
{
    /// <summary>
    /// Implementing both interfaces lets one resource serve a plain Binding and a MultiBinding.
    /// </summary>
    public class CylinderStatusToBooleanConverter : IValueConverter, IMultiValueConverter
    {
        public CylinderStatusToBooleanConverter()
        {
        }

        /// <summary>
        /// A null status gives false for every parameter. There is no type check, so a non-null
        /// value must be a boxed CylinderStatus for the unboxing cast to succeed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            { return false; }

            CylinderStatus thisValue = (CylinderStatus)value;

            switch (thisValue)
            {
                // Broken yields true only for the return and remove parameters. Null,
                // "IsEnrollForHHT" or any other text gives false.
                case CylinderStatus.Broken:
                    {
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return true;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                // Lost is treated exactly as Broken.
                case CylinderStatus.Lost:
                    {
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return true;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                // For InStock, return is false and remove is true. Any other parameter, including
                // "IsEnrollForHHT" and null, gives true.
                case CylinderStatus.InStock:
                    {

                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return false;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return true;
                            }
                        }


                        return true;
                    }
                // Installed follows the same table as InStock.
                case CylinderStatus.Installed:
                    {
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return false;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return true;
                            }
                        }
                        return true;

                    }
                // Planned is false for every parameter, including null.
                case CylinderStatus.Planned:
                    {
                        return false;
                    }
                // Statuses without a case give false for the three named parameters and true for
                // null or any other text. Example: an unlisted status with "IsEnrollForHHT" gives
                // false, and with no parameter gives true.
                default:
                    {
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return false;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return false;
                            }
                            if (parameter.ToString().Equals("IsEnrollForHHT"))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
            }
        }

        /// <summary>
        /// values must hold at least two elements, because values[1] is indexed without a length
        /// check. All the gates below have to pass before the status is looked at.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            { return false; }

            // values[1] must be a boxed true; null, a non-bool or false gives false. Example:
            // {Broken, true} with "IsRemoveBrokenCode" reaches the switch and returns true, while
            // {Broken, false} returns false.
            if (values[1] is bool == false)
            { return false; }

            if ((bool)values[1] == false)
            { return false; }

            // A non-bool third value gives false. Arrays longer than three skip this gate
            // entirely.
            if(values.Length == 3)
            { 
                if(values[2] is bool == false || (bool)values[2] == false) {
                    return false;
                }
            }

            // An unresolved status gives false. The status is unboxed without a null check, so
            // a null values[0] throws.
            if (values[0] == DependencyProperty.UnsetValue)
            { return false; }

            // From here the table repeats the single-value Convert case by case. A rule changed in
            // one must be changed in the other to keep both forms in agreement.
            CylinderStatus thisValue = (CylinderStatus)values[0];

            switch (thisValue)
            {
                case CylinderStatus.Broken:
                    {
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return true;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                case CylinderStatus.Lost:
                    {
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return true;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                case CylinderStatus.InStock:
                    {

                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return false;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return true;
                            }
                        }


                        return true;
                    }
                case CylinderStatus.Installed:
                    {
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return false;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return true;
                            }
                        }
                        return true;

                    }
                case CylinderStatus.Planned:
                    {
                        return false;
                    }
                default:
                    {
                        if (parameter != null)
                        {
                            if (parameter.ToString().Equals("IsReturnBrokenCode"))
                            {
                                return false;
                            }
                            if (parameter.ToString().Equals("IsRemoveBrokenCode"))
                            {
                                return false;
                            }  
                            if(parameter.ToString().Equals("IsEnrollForHHT"))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
            }

        }

        /// <summary>
        /// Neither form converts back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
