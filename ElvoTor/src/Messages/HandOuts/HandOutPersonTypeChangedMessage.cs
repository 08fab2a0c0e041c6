/*
 * Carries the HandOutPersonType value newly chosen for hand-outs. It is set once by the
 * constructor and is read-only to receivers.
 */
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Messages.HandOuts
{
	public class HandOutPersonTypeChangedMessage : MessageBase
    {
        public HandOutPersonTypeChangedMessage(HandOutPersonType personType)
        {
            PersonType = personType;
        }

        public HandOutPersonType PersonType { get; private set; }
    }
}
