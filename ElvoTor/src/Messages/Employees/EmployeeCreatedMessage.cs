/*
 * Carries the Person passed in as Employee; the value is fixed after construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Employees
{
	public class EmployeeCreatedMessage : MessageBase
	{
		public EmployeeCreatedMessage(
			Person employee)
		{
			Employee = employee;
		}

		public Person Employee { get; private set; }
	}
}
