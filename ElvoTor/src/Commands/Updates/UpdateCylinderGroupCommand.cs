/*
 * Saves the CylinderGroup from the command parameter through ICylinderGroupsService and announces
 * it with a CylinderGroupUpdatedMessage; CanExecute always returns true.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.CylinderGroups;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Commands.Updates
{

    #region Types
    public class UpdateCylinderGroupCommand : CmdBase
    {
        // Methods
        public UpdateCylinderGroupCommand()
        {
            this._CanExecuteMethod = new Predicate<object>(this.CanExecute);
            this._ExecuteMethod = new Action<object>(this.Execute);
        }

        #region Methods
        private bool CanExecute(object x)
        {
            return true;
        }

        private void Execute(object x)
        {
            // The update runs before the message is built, so an exception from the service means
            // no message is sent. The second message argument is always null here.
            ServiceLocator.Current.GetService<ICylinderGroupsService>().UpdateCylinderGroup((CylinderGroup)x);
            CylinderGroup cylinderGroupToUpdate = (CylinderGroup)x;
            MessageManager.Send(new CylinderGroupUpdatedMessage(cylinderGroupToUpdate, null));
        }
        #endregion
    }
    #endregion
}
