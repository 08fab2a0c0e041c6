/*
 * Formats a Cylinder as a single line of text. The line has three localized labels, each followed
 * by " : " and the cylinder's name, second name and marking, and the three parts are joined by " -
 * ". Labels are looked up on every call through a language manager resolved lazily per instance.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Jobs
{
    public class CylinderJobListToStringConverter : IValueConverter
    {
        #region Private Properties
        /// <summary>
        /// Retrieves the language manager
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                if (_LanguageManager == null)
                {
                    // Each converter instance keeps its own cached reference, unlike the static
                    // cache in BooleanToStringConverter.
                    _LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _LanguageManager;
            }
        }
        private ILanguageManager _LanguageManager;

        #endregion

        #region Constructor
        public CylinderJobListToStringConverter() { }
        #endregion

        #region IValueConverter members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The exact type comparison means a subclass of Cylinder also gives an empty string.
            if (value == null || value.GetType() != typeof(Cylinder))
            {
                return "";
            }

            Cylinder MyCylinder = value as Cylinder;

            // A null property is concatenated as empty text. A cylinder named "A1" with no second
            // name and marking "M" gives "<name label> : A1 - <second label> :  - <marking label>
            // : M".
            return LanguageManager["cylinder_name"] + " : " + MyCylinder.Name + " - " +
                   LanguageManager["cylinder_secondname"] + " : " + MyCylinder.SecondName + " - " +
                   LanguageManager["cylinder_marking"] + " : " + MyCylinder.Marking;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
