using ElvoTor;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Comms;
using ElvoTor.DataModel.Comms.Messages.EscutchOn;
using ElvoTor.Models.DataValidationInfo;
using ElvoTor.Models.Dialogs;
using ElvoTor.Models.Dialogs.FilterCriteria.Comms;
using ElvoTor.Types.Comms;
using ElvoTor.Utils.LocalEnterpriseResourcesProvider;
using ElvoTor.Views.OnlineSessions.Controllers;
using ElvoTor.Views.OnlineSessions.Controllers.CylinderNotifications;
using ElvoTor.Views.OnlineSessions.Controllers.ElectronicKeyNotifications;
using ElvoTor.Views.OnlineSessions.Controllers.MechanicalKeyNotifications;
using ViewModels = ElvoTor.Models.ViewModels;
using Services = ElvoTor.Services;
using ElvoTor.Models.Dialogs.FilterCriteria.Common;
using ElvoTor.Types.Events;
using ElvoTor.DataModel;
using ElvoTor.Properties;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Actions for job notifications in controllers. This class declares no members beyond its
    /// constructor, so anything it offers comes from ActionsBase and the interface.
    /// </summary>
    public class JobsInControllerNotificationsActions : ActionsBase, IJobsInControllerNotificationActions
    {
        public JobsInControllerNotificationsActions()
        {
        }

    }
}
