/*
 * Empty base class that every message type given to the manager must derive from.
 */
namespace ElvoTor.Managers.Messages.DataModel
{
    public class MessageBase
    {
        #pragma warning disable CS1591
        public MessageBase()
        {
        }
        #pragma warning restore CS1591
    }
}
