/*
 * Payload-free MessageBase subclass whose type alone announces a license change.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Configuration
{
    public class LicenseChangedMessage : MessageBase
    {
        public LicenseChangedMessage() : base()
        {
        }
    }
}
