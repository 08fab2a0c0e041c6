/*
 * MessageBase subtype with no payload; receivers act on its type alone.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.General
{
	public class RequestTerminateApplicationMessage : MessageBase
	{
		public RequestTerminateApplicationMessage() { }
	}
}
