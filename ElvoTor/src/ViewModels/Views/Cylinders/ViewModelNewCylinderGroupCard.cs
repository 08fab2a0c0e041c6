using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Model of the new cylinder group card.
    /// </summary>
    public class ViewModelNewCylinderGroupCard : ViewModelBase
    {
        public ViewModelNewCylinderGroupCard()
        {
        }

        public CylinderGroup CylinderGroup { get; private set; }

        /// <summary>
        /// The ungrouped cylinders of the system; the checked ones go into the new group.
        /// </summary>
        public ObservableCollection<CylinderInCylinderGroupItem> Cylinders { get; private set; }

        public ICommand CreateCylinderGroupCommand { get; private set; }

        public override void DeferredConstructor()
        {
            CylinderGroup = new CylinderGroup();
            CylinderGroup.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
            Cylinders = ServiceLocator.Current.GetService<ICylinderGroupActions>().GetUngroupedCylinders(CylinderGroup.IDSystem);
            CreateCylinderGroupCommand = new RelayCommand(OnCreateCylinderGroup);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }

        /// <summary>
        /// The card stays open, showing the first error, when the group is not valid, and when it is
        /// not created (its name is taken).
        /// </summary>
        private void OnCreateCylinderGroup(object parameter)
        {
            ForceToSaveFocusedElement();
            CustomValidationResult result = new CylinderGroupValidator().ValidateCard(CylinderGroup);
            if (!result.Validated)
            {
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }
            if (ServiceLocator.Current.GetService<ICylinderGroupActions>().CreateCylinderGroup(CylinderGroup, Cylinders))
            {
                ViewManager.CloseView(ViewID);
            }
        }
    }
}
