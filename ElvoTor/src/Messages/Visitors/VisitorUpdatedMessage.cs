/*
 * Carries a Person under the Visitor property, assigned once in the constructor without
 * validation.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Visitors
{
	public class VisitorUpdatedMessage : MessageBase
	{
		public VisitorUpdatedMessage(Person visitor)
		{
			Visitor = visitor;
		}

		public Person Visitor { get; private set; }
	}
}
