/*
 * Payload-free MessageBase subclass whose type alone announces a system key authentication.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Main
{
    public class SystemKeyAuthenticatedMessage : MessageBase
    {
        public SystemKeyAuthenticatedMessage() : base()
        {
        }
    }
}
