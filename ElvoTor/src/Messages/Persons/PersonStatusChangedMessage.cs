/*
 * Payload-free message announcing a person status change; receivers are not told which person
 * changed.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Persons
{
    public class PersonStatusChangedMessage : MessageBase
    {
        public PersonStatusChangedMessage() : base() { }
    }
}
