/*
 * Carries a single ScheduleTemplate given to the constructor; the private setter keeps the value
 * fixed for the message's lifetime.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.ScheduleTemplates
{
	public class ScheduleTemplateCreatedMessage : MessageBase
	{
		public ScheduleTemplateCreatedMessage(ScheduleTemplate scheduleTemplate)
		{
			ScheduleTemplate = scheduleTemplate;
		}

		public ScheduleTemplate ScheduleTemplate { get; private set; }
	}
}
