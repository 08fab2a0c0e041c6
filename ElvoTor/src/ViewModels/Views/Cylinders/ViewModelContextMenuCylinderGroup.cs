using ElvoTor.Commands;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// View model for the context menu of a cylinder group row. It offers the card command and the
    /// close button.
    /// </summary>
    public class ViewModelContextMenuCylinderGroup : ViewModelBase
    {
        public ViewModelContextMenuCylinderGroup()
        {
        }

        public CylinderListItemCylinderGroupAdapter CylinderListItemCylinderGroupAdapter { get; set; }

        public CylinderGroup CylinderGroup { get; set; }

        public System.Windows.Input.ICommand ShowCardCommand { get; set; }

        /// <summary>
        /// The group is read from the context menu parameter, which is there once the view model
        /// is created.
        /// </summary>
        public override void DeferredConstructor()
        {
            // The parameter's Element must be a CylinderListItemCylinderGroupAdapter, or the cast
            // throws.
            ShowContextMenuParameter parameterObject = ParameterManager.GetParameter<ShowContextMenuParameter>();
            CylinderListItemCylinderGroupAdapter = (CylinderListItemCylinderGroupAdapter)parameterObject.Element;
            CylinderGroup = CylinderListItemCylinderGroupAdapter.UnderlyingCylinderGroup;

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.ShowCardCommand = new ShowCardCommand();
            CloseVisible = true;
        }
    }
}
