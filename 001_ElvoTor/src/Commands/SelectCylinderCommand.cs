using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.Cylinders;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Picks a cylinder for copying authorization. Anything but a Cylinder, including null, is
    /// ignored.
    /// </summary>
    public class SelectCylinderCommand : CmdBase
    {
        #region Constructors
        public SelectCylinderCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                if (arg is Cylinder)
                {
                    // The parameter is added before closing.
                    ParameterManager.AddParameter(new CylinderCopyAuthorizationSelectedParameter((Cylinder)arg));
                    ViewManager.CloseView(1326788);
                }
            };
        }
        #endregion
    }
}
