/*
 * Carries the ScheduleTemplate given to the constructor, stored without validation and exposed
 * read-only to other classes.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.ScheduleTemplates
{
	public class ScheduleTemplateDeletedMessage : MessageBase
	{
		public ScheduleTemplateDeletedMessage(ScheduleTemplate scheduleTemplate)
		{
			ScheduleTemplate = scheduleTemplate;
		}

		public ScheduleTemplate ScheduleTemplate { get; private set; }
	}
}
