using ElvoTor.DataModel;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Model of the list that selects the cylinder whose authorizations are copied.
    /// </summary>
    public class ViewModelSelectCylinderCopyAuthorizationList : ViewModelBase
    {
        public ViewModelSelectCylinderCopyAuthorizationList()
        {
        }

        public Cylinder Cylinder { get; private set; }

        public override void DeferredConstructor()
        {
            // The setup parameter that the caller added before opening the view.
            Cylinder = ParameterManager.GetParameter<CylinderCopyAuthorizationSetupParameter>().Cylinder;
        }
    }
}
