/*
 * Turns a CKey, or a bare CKeyStatus, into a true/false flag that tells one UI element whether to
 * show or enable itself; the binding's ConverterParameter names the element being asked about.
 * Both Convert methods first reduce the input to a status and a key type. They then switch on the
 * status and compare the parameter's text against a fixed set of names, returning true only on an
 * exact, case-sensitive match that the status, and sometimes the key type, allows. The multi-value
 * form adds a gate: its second value must be the boolean true, otherwise every query answers
 * false. Conversion back is not supported, so bindings must be one-way.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using ElvoTor.Types.CKeys;
using ElvoTor.DataModel;

namespace ElvoTor.ValueConverters.CKeys
{
    /// <summary>
    /// Implements both converter interfaces so the same resource can serve a single binding or a
    /// MultiBinding. It keeps no state between calls, so one instance can be shared.
    /// </summary>
    public class CKeyStatusToBooleanConverter : IValueConverter, IMultiValueConverter
    {

        #region Dependency-Properties
        #endregion

        #region Properties
        #endregion

        #region Construction and Initializing

        public CKeyStatusToBooleanConverter()
        {

        }

        /// <summary>
        /// Single-binding form. A null value gives false. Any object that is neither a CKeyStatus
        /// nor a CKey also ends with false, because the status stays None and no case matches.
        /// Example: a CKey that is HandedOut with type MasterLocalFunction yields true for
        /// "IsReceiveCKeyButtonEnabled" but false for "IsIssueCKeyButtonEnabled".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value == null)
            {
                return false;
            }

            // Stays 0 unless a whole CKey is passed; a zero ID blocks the true answer for
            // "IsMarkCKeyIsStockableButtonEnabled" in the InStock case.
            int CKeyHandedInID=0;

            CKeyStatus CKeyStatus = CKeyStatus.None;
            // The type stays None when only a status is bound, so every parameter that also checks
            // the key type answers false for a bare status.
            CKeyType CKeyType = CKeyType.None;

            if (value is CKeyStatus)
            {
                CKeyStatus = (CKeyStatus)value;
            }
            // A CKey supplies status, type and hand-in ID together; the two type tests cannot both
            // match the same object, so their order does not matter.
            if (value is CKey)
            {
                CKeyStatus = ((CKey)value).Status;
                CKeyType = ((CKey)value).Type;
                CKeyHandedInID = ((CKey)value).IDHandIn;
            }

            // Statuses without a case here, such as None, fall through to the final false.
            switch (CKeyStatus)
            {
                // Broken and Lost answer alike: only "IsCKeyBroken" is true, so a lost key also
                // counts as broken for that query.
                case CKeyStatus.Broken:

                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("IsCKeyBroken"))
                        {
                            return true;
                        }
                    }

                    return false;

                case CKeyStatus.Lost:

                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("IsCKeyBroken"))
                        {
                            return true;
                        }
                    }

                    return false;

                // A handed-out key always answers true for edit-enabled and handed-out; the
                // receive, assign and issue buttons depend on the key type.
                case CKeyStatus.HandedOut:

                    if (parameter != null)
                    {

                        if (parameter.ToString().Equals("IsCKeyEditEnabled"))
                        {

                            return true;

                        }

                        if (parameter.ToString().Equals("IsCKeyHandedOut"))
                        {

                            return true;

                        }

                        // Receiving is allowed for Normal, SubMaster and MasterLocalFunction keys,
                        // while the assign and issue checks below allow only Normal and SubMaster.
                        if (parameter.ToString().Equals("IsReceiveCKeyButtonEnabled"))
                        {
                            if (CKeyType==CKeyType.Normal || CKeyType==CKeyType.SubMaster)
                            {
                                    return true;
                            }
                            if (CKeyType==CKeyType.MasterLocalFunction)
                            {
                                    return true;
                            }
                        }

                        if (parameter.ToString().Equals("IsIssuePersonAssignCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                    return true;
                            }
                        }

                        if (parameter.ToString().Equals("IsIssueCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                    return true;
                            }
                        }


                    }

                    return false;

                // In stock: "IsCKeyHandedOut" is also true here, as is marking as lost; the assign
                // and issue buttons again need a Normal or SubMaster key.
                case CKeyStatus.InStock:

                    if (parameter != null)
                    {

                        // Needs a nonzero hand-in ID, which only a CKey input can supply. With ID
                        // 0, none of the later checks match this parameter, so the result is
                        // false.
                        if (parameter.ToString().Equals("IsMarkCKeyIsStockableButtonEnabled") && CKeyHandedInID != 0)
                        {

                            return true;

                        }

                        if (parameter.ToString().Equals("IsCKeyHandedOut"))
                        {

                            return true;

                        }

                        if (parameter.ToString().Equals("IsMarkCKeyAsLostButtonEnabled"))
                        {

                            return true;

                        }

                        if (parameter.ToString().Equals("IsIssuePersonAssignCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                return true;
                            }
                        }

                        if (parameter.ToString().Equals("IsIssueCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                return true;
                            }
                        }


                    }

                    return false;

            }

            return false;



        }

        /// <summary>
        /// MultiBinding form. values[0] is the key or status and values[1] a boolean that must be
        /// true; if it is false or not a bool, the answer is false before the status is looked at.
        /// Compared with the single form, every handled status also answers true for "IsDisabled",
        /// and "IsCKeyEditEnabled" and the stockable check are not recognised. Example: { InStock
        /// Normal CKey, true } with "IsIssueCKeyButtonEnabled" gives true; the same with false
        /// gives false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return false;
            }

            if (!(values[1] is bool))
            {
                return false;
            }

            if (!(bool)values[1])
            {
                return false;
            }

            // No hand-in ID is read here, since no parameter in this form depends on it.
            CKeyStatus CKeyStatus = CKeyStatus.None;
            CKeyType CKeyType = CKeyType.None;


            if (values[0] is CKeyStatus)
            {
                CKeyStatus = (CKeyStatus)values[0];
            }
            if (values[0] is CKey)
            {
                CKeyStatus = ((CKey)values[0]).Status;
                CKeyType = ((CKey)values[0]).Type;
            }

            switch (CKeyStatus)
            {
                // "IsDisabled" is true for Broken, Lost, HandedOut and InStock alike; only
                // statuses outside these cases give false for it.
                case CKeyStatus.Broken:


                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("IsDisabled"))
                        {

                            return true;
                        }

                        if (parameter.ToString().Equals("IsCKeyBroken"))
                        {
                            return true;
                        }
                    }

                    return false;

                case CKeyStatus.Lost:


                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("IsDisabled"))
                        {

                            return true;
                        }

                        if (parameter.ToString().Equals("IsCKeyBroken"))
                        {
                            return true;
                        }
                    }

                    return false;

                case CKeyStatus.HandedOut:
                    if (parameter != null)
                    {

                        if (parameter.ToString().Equals("IsDisabled"))

                        {

                            return true;

                        }

                        if (parameter.ToString().Equals("IsCKeyHandedOut"))
                        {

                            return true;

                        }


                        if (parameter.ToString().Equals("IsReceiveCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                return true;
                            }
                                if (CKeyType == CKeyType.MasterLocalFunction)
                            {
                                return true;
                            }
                        }

                        if (parameter.ToString().Equals("IsIssuePersonAssignCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                return true;
                            }
                        }

                        if (parameter.ToString().Equals("IsIssueCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                return true;
                            }
                        }


                    }

                    return false;

                case CKeyStatus.InStock:

                    if (parameter != null)
                    {

                        if (parameter.ToString().Equals("IsDisabled"))
                        {

                            return true;
                        }

                        if (parameter.ToString().Equals("IsCKeyHandedOut"))
                        {

                            return true;

                        }

                        if (parameter.ToString().Equals("IsMarkCKeyAsLostButtonEnabled"))
                        {

                            return true;

                        }

                        if (parameter.ToString().Equals("IsIssuePersonAssignCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                return true;
                            }
                        }

                        if (parameter.ToString().Equals("IsIssueCKeyButtonEnabled"))
                        {
                            if (CKeyType == CKeyType.Normal || CKeyType == CKeyType.SubMaster)
                            {
                                return true;
                            }
                        }

                    }

                    return false;



            }

            return false;


        }
        #endregion

        #region Methods
        #endregion

        #region Event Functions
        #endregion

        #region IValueConverter

        /// <summary>
        /// Throws, so any binding that tries to write a value back through this converter fails;
        /// bindings using it must be OneWay.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            throw new NotImplementedException("Is not used on resource");

        }

        /// <summary>
        /// Same for the MultiBinding direction.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {

            throw new NotImplementedException("Is not used on resource");

        }


        #endregion
    }
}
