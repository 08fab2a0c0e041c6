/*
 * Fetches an employee as a Person by system ID and employee ID. The employees service is resolved
 * from the service locator on first use and cached in a static field shared by every instance.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class EmployeeLazyFinder
    {
        private static IEmployeesService employeeService;

        private static IEmployeesService EmployeeService
        {
            get
            {
                if (employeeService == null)
                {
                    employeeService = ServiceLocator.Current.GetService<IEmployeesService>();
                }
                return employeeService;
            }
        }

        public Person Get(int idSystem, int idEmployee)
        {
            return EmployeeService.GetEmployeeByID(idSystem, idEmployee);
        }
    }
}
