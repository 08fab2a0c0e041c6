/*
 * Carries the person chosen for a hand-out as a dynamic object, paired with a HandOutPersonType
 * value. Both are set once by the constructor.
 */
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Messages.HandOuts
{
    public class HandOutPersonSelectedMessage : MessageBase
    {
        public HandOutPersonSelectedMessage(dynamic person, HandOutPersonType personType)
        {
            Person = person;
            PersonType = personType;
        }

        public dynamic Person { get; private set; }
        public HandOutPersonType PersonType { get; private set; }
    }
}
