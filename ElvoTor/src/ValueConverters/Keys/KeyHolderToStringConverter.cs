/*
 * Turns a key holder's integer ID into that person's complete name. The lookup is scoped to the ID
 * of the program's current system, so that context must be set before conversion. Employees are
 * searched first and visitors second, through two services that are resolved lazily into static
 * fields shared by every instance. The name text itself comes from PersonUtils.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ElvoTor.ValueConverters.Keys
{
    public class KeyHolderToStringConverter : IValueConverter
    {
        #region Private Properties
        /// <summary>
        /// Retrieves th service which operates with the employees
        /// </summary>
        private static IEmployeesService EmployeesService
        {
            get
            {
                if (_EmployeesService == null)
                {
                    // Resolved on first use and then kept for the lifetime of the type, for all
                    // instances.
                    _EmployeesService = ServiceLocator.Current.GetService<IEmployeesService>();
                }
                return _EmployeesService;
            }
        }
        private static IEmployeesService _EmployeesService;

        /// <summary>
        /// Retrieves th service which operates with the visitors
        /// </summary>
        private static IVisitorsService VisitorsService
        {
            get
            {
                if (_VisitorsService == null)
                {
                    _VisitorsService = ServiceLocator.Current.GetService<IVisitorsService>();
                }
                return _VisitorsService;
            }
        }
        private static IVisitorsService _VisitorsService;
        #endregion

        #region Constructor
        public KeyHolderToStringConverter() { }
        #endregion

        #region IValueConverter members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue appears while a binding source is not yet available. It is treated like
            // null.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return "";
            }

            // This is an unboxing cast, so the value must be a boxed int. A long or a string
            // throws InvalidCastException.
            int id = (int)value;
            Person person = EmployeesService.GetEmployeeByID(ProgramContext.Current.System.CurrentSystem.ID, id);
            // Employees take precedence. An ID found in both services resolves to the employee.
            if(person == null)
            {
                person = VisitorsService.GetVisitorByID(ProgramContext.Current.System.CurrentSystem.ID, id);
            }
            // When neither service finds the ID, person is still null here and is passed on as it
            // is.
            return new PersonUtils().GetPersonCompleteName(person);

            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
