/*
 * MessageBase subtype with only a parameterless constructor and no payload; the type is the
 * message.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.List
{
	public class PauseKeyListKeyDetectorRequestMessage : MessageBase
	{
		public PauseKeyListKeyDetectorRequestMessage() { }
	}
}
