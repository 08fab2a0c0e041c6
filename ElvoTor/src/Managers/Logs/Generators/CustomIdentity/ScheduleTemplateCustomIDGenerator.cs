/*
 * Formats a schedule template's log identity from three labelled parts. The first is the number of
 * its system, looked up through ISystemsService by the template's IDSystem; then come its name and
 * its numeric ID.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class ScheduleTemplateCustomIDGenerator
    {

        public ScheduleTemplateCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(ScheduleTemplate scheduleTemplate)
        {
            SystemData system = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(scheduleTemplate.IDSystem);
            string result = Resources.System + ": " + system.SystemNumber + ", ";
            result += Resources.Name + ": " + scheduleTemplate.Name + ", ";
            // For a template named "Night" with ID 7, the output ends with the Name label, ":
            // Night, ", the ID label and ": 7".
            result += Resources.ID + ": " + scheduleTemplate.ID.ToString();
            return result;
        }
    }
}
