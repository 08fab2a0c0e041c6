/*
 * Handles a cylinder pick. It stores a CylinderCopyAuthorizationSelectedParameter for the chosen
 * Cylinder, then closes the picker view.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.Cylinders;

namespace ElvoTor.Commands
{
    public class SelectCylinderCommand : CmdBase
    {
        #region Constructors
        public SelectCylinderCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // Arguments that are not a Cylinder, including null, are ignored and the view
                // stays open.
                if (arg is Cylinder)
                {
                    // The parameter is added before the close call, so it is already stored when
                    // the view goes away.
                    ParameterManager.AddParameter(new CylinderCopyAuthorizationSelectedParameter((Cylinder)arg));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326788));
                }
            };
        }
        #endregion
    }
}
