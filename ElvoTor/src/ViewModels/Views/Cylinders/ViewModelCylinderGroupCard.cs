using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Model of the cylinder group card.
    /// </summary>
    public class ViewModelCylinderGroupCard : ViewModelBase
    {
        public ViewModelCylinderGroupCard()
        {
        }

        public CylinderListItemCylinderGroupAdapter CylinderListItemCylinderGroupAdapter { get; set; }

        public CylinderGroup CylinderGroup { get; set; }

        /// <summary>
        /// The group's cylinders (checked) and the ungrouped ones; saving keeps the checked ones in
        /// the group.
        /// </summary>
        public ObservableCollection<CylinderInCylinderGroupItem> Cylinders { get; private set; }

        public ICommand UpdateCylinderGroupCommand { get; private set; }

        /// <summary>
        /// The element is read from the card parameter that the card command added.
        /// </summary>
        public override void DeferredConstructor()
        {
            // The parameter's Element must be a CylinderListItemCylinderGroupAdapter, or the cast throws.
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
            CylinderListItemCylinderGroupAdapter = (CylinderListItemCylinderGroupAdapter)parameter.Element;
            CylinderGroup = CylinderListItemCylinderGroupAdapter.UnderlyingCylinderGroup;
            Cylinders = ServiceLocator.Current.GetService<ICylinderGroupActions>().GetGroupedAndUngroupedCylinders(CylinderGroup);
            UpdateCylinderGroupCommand = new RelayCommand(OnUpdateCylinderGroup);

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            CloseVisible = true;
        }

        /// <summary>
        /// The card stays open, showing the first error, when the group is not valid, and when it is
        /// not saved (its name is taken).
        /// </summary>
        private void OnUpdateCylinderGroup(object parameter)
        {
            ForceToSaveFocusedElement();
            CustomValidationResult result = new CylinderGroupValidator().ValidateCard(CylinderGroup);
            if (!result.Validated)
            {
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }
            if (ServiceLocator.Current.GetService<ICylinderGroupActions>().UpdateCylinderGroup(CylinderGroup, Cylinders))
            {
                ViewManager.CloseView(ViewID);
            }
        }
    }
}
