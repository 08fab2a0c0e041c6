/*
 * Payload-free MessageBase subclass whose type alone announces a change to the idle setting.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Configuration
{
    public class ConfigurationIdleChangedMessage : MessageBase
    {
        public ConfigurationIdleChangedMessage() : base()
        {
        }
    }
}
