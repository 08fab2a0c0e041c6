/*
 * Signals that job notifications should be refreshed; it carries no data.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Jobs
{
	public class RefreshJobNotificationsMessage : MessageBase
    {
        public RefreshJobNotificationsMessage() { }
    }
}
