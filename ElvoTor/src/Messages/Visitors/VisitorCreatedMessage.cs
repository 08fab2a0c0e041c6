/*
 * Carries a Person as Visitor, stored unchecked and fixed once constructed.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Visitors
{
	public class VisitorCreatedMessage : MessageBase
	{
		public VisitorCreatedMessage(Person visitor)
		{
			Visitor = visitor;
		}

		public Person Visitor { get; private set; }
	}
}
