/*
 * Carries a Person as Employee, set once in the constructor and not reassignable afterwards.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Employees
{
	public class EmployeeUpdatedMessage : MessageBase
	{
		public EmployeeUpdatedMessage(
			Person employee)
		{
			Employee = employee;
		}

		public Person Employee { get; private set; }
	}
}
