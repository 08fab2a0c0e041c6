/*
 * Declares the actions class for controller job notifications. It inherits ActionsBase and
 * implements its interface, but adds nothing beyond an empty constructor.
 */
using ElvoTor;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using Services = ElvoTor.Services;
using ElvoTor.Types.Events;
using ElvoTor.DataModel;
using ElvoTor.Properties;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    public class JobsInControllerNotificationsActions : ActionsBase, IJobsInControllerNotificationActions
    {
        public JobsInControllerNotificationsActions()
        {
        }

    }
}
