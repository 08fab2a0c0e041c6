using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ElvoTor.Commands;
using ElvoTor.DataModel;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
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

        /// <summary>
        /// The other cylinders of the cylinder's system.
        /// </summary>
        public ObservableCollection<Cylinder> Cylinders { get; private set; }

        /// <summary>
        /// Leaves the chosen cylinder for the caller and closes the list.
        /// </summary>
        public ICommand SelectCylinderCommand { get; } = new SelectCylinderCommand();

        public override void DeferredConstructor()
        {
            // The setup parameter that the caller added before opening the view.
            Cylinder = ParameterManager.GetParameter<CylinderCopyAuthorizationSetupParameter>().Cylinder;
            Cylinders = new ObservableCollection<Cylinder>(ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(Cylinder.IDSystem).Where(c => c.ID != Cylinder.ID));
            CloseVisible = true;
        }
    }
}
