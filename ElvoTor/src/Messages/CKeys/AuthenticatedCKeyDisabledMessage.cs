/*
 * Empty MessageBase subtype with no payload; its type alone is the signal.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.CKeys
{
	public class AuthenticatedCKeyDisabledMessage : MessageBase
	{
		public AuthenticatedCKeyDisabledMessage() { }

	}
}
