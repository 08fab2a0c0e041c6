/*
 * Carries one ScheduleTemplate, set in the constructor with no null check and not reassignable
 * from outside the class.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.ScheduleTemplates
{
	public class ScheduleTemplateChangedMessage : MessageBase
	{
		public ScheduleTemplateChangedMessage(ScheduleTemplate scheduleTemplate)
		{
			ScheduleTemplate = scheduleTemplate;
		}

		public ScheduleTemplate ScheduleTemplate { get; private set; }
	}
}
