/*
 * Empty MessageBase subtype whose constructor sets nothing; the type is the signal.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Systems
{
	public class EncryptedFirmwaresChangedMessage : MessageBase
	{
		public EncryptedFirmwaresChangedMessage() 
		{ 
		}
	}
}
