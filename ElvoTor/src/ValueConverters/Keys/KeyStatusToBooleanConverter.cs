/*
 * Decides whether a key action, named by the converter parameter, is allowed for a key's status,
 * and returns a Boolean. The single-value form takes a KeyStatus, an ElectronicKey or a
 * MechanicalKey. The multi-value form takes the same in its first slot and adds one or two Boolean
 * gates that must all be true. Both forms share one table of allowed action names per status. The
 * only difference is that the multi-value form also allows IssueKey for broken keys that have a
 * hand-in ID.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyStatusToBooleanConverter : IMultiValueConverter, IValueConverter
    {
        public KeyStatusToBooleanConverter() { }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null key gives false for every action.
            if (value == null) return false;

            // Status starts as None and IDHandIn as 0. A value of any other type therefore reaches
            // the default case and gives false, and a bare KeyStatus can never pass the IDHandIn
            // tests.
            Int32 IDHandIn = 0;
            KeyStatus Status = KeyStatus.None;

            if (value is KeyStatus) Status = (KeyStatus)value;
            if (value is ElectronicKey) { Status = ((ElectronicKey)value).Status; IDHandIn = ((ElectronicKey)value).IDHandIn; }
            if (value is MechanicalKey) { Status = ((MechanicalKey)value).Status; IDHandIn = ((MechanicalKey)value).IDHandIn; }
            
            switch (Status)
            {
                // GEBROCHEN
                case KeyStatus.Broken:
                    // Action names are compared exactly, and case-sensitively, through ToString. A
                    // misspelled name gives false, and a null parameter gives false for every
                    // status.
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("InEdit")) return true;
                        if (parameter.ToString().Equals("AllEditFunctions")) return true;
                    }

                    return false;

                // VERLOREN
                case KeyStatus.Lost:
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("InEdit")) return true;
                        if (parameter.ToString().Equals("AllEditFunctions")) return true;
                    }

                    return false;

                // AUSGEGEBEN
                case KeyStatus.HandedOut:
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("FinalizeHandOut")) return true;
                        if (parameter.ToString().Equals("MarkMastersHanded")) return true;
                        if (parameter.ToString().Equals("MarkMastersNotHanded")) return true;
                        if (parameter.ToString().Equals("InMatrix")) return true;
                        if (parameter.ToString().Equals("ViewArticleTypes")) return true;
                        if (parameter.ToString().Equals("AllEditFunctions")) return true;
                    }

                    return false;

                // VORRÄTIG
                case KeyStatus.InStock:
                    if (parameter != null)
                    {
                        // A key in stock allows IssueKey only when IDHandIn is nonzero. For
                        // example, a MechanicalKey with IDHandIn 7 gives true, while the bare
                        // value KeyStatus.InStock gives false because IDHandIn stays 0.
                        if (parameter.ToString().Equals("IssueKey") && IDHandIn != 0) return true;
                        if (parameter.ToString().Equals("MarkMastersHanded")) return true;
                        if (parameter.ToString().Equals("EditKey")) return true;
                        if (parameter.ToString().Equals("InMatrix")) return true;
                        if (parameter.ToString().Equals("ViewArticleTypes")) return true;
                        if (parameter.ToString().Equals("AllEditFunctions")) return true;
                    }

                    return false;

                // None, and any status not listed, allows no action.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Acts as a gate in front of the same status checks.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) return false;
            // values[1] must be a boxed true. For example, {key, true} goes on, while {key, false}
            // or {key, null} returns false at once.
            if (!(values[1] is Boolean)) return false;
            if (!(Boolean)values[1]) return false;
            // A third entry that is not a Boolean gives false.
            if (values.Length == 3 && !(values[2] is Boolean && (Boolean)values[2])) return false;
            
            Int32 IDHandIn = 0;
            KeyStatus Status = KeyStatus.None;

            // values[0] is read the same way as the single value, so a null first entry leaves
            // Status at None and gives false.
            if (values[0] is KeyStatus) Status = (KeyStatus)values[0];
            if (values[0] is ElectronicKey) { Status = ((ElectronicKey)values[0]).Status; IDHandIn = ((ElectronicKey)values[0]).IDHandIn; }
            if (values[0] is MechanicalKey) { Status = ((MechanicalKey)values[0]).Status; IDHandIn = ((MechanicalKey)values[0]).IDHandIn; }

            switch (Status)
            {
                // GEBROCHEN
                case KeyStatus.Broken:
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("InEdit")) return true;
                        if (parameter.ToString().Equals("AllEditFunctions")) return true;
                        // This is the one action the multi-value form allows beyond the
                        // single-value form.
                        if (parameter.ToString().Equals("IssueKey") && IDHandIn != 0) return true;
                    }

                    return false;

                // VERLOREN
                case KeyStatus.Lost:
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("InEdit")) return true;
                        if (parameter.ToString().Equals("AllEditFunctions")) return true;
                    }

                    return false;

                // AUSGEGEBEN
                case KeyStatus.HandedOut:
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("FinalizeHandOut")) return true;
                        if (parameter.ToString().Equals("MarkMastersHanded")) return true;
                        if (parameter.ToString().Equals("MarkMastersNotHanded")) return true;
                        if (parameter.ToString().Equals("InMatrix")) return true;
                        if (parameter.ToString().Equals("ViewArticleTypes")) return true;
                        if (parameter.ToString().Equals("AllEditFunctions")) return true;
                    }

                    return false;

                // VORRÄTIG
                case KeyStatus.InStock:
                    if (parameter != null)
                    {
                        if (parameter.ToString().Equals("IssueKey") && IDHandIn != 0) return true;
                        if (parameter.ToString().Equals("MarkMastersHanded")) return true;
                        if (parameter.ToString().Equals("EditKey")) return true;
                        if (parameter.ToString().Equals("InMatrix")) return true;
                        if (parameter.ToString().Equals("ViewArticleTypes")) return true;
                        if (parameter.ToString().Equals("AllEditFunctions")) return true;
                    }

                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Both ConvertBack methods throw, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("This method is not supposed to be called.");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("This method is not supposed to be called.");
        }
    }
}
