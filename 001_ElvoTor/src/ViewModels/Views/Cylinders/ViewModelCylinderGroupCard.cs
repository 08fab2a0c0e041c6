using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.ViewModels.Bases;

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
        /// The element is read from the card parameter that the card command added.
        /// </summary>
        public override void DeferredConstructor()
        {
            // The parameter's Element must be a CylinderListItemCylinderGroupAdapter, or the cast throws.
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
            CylinderListItemCylinderGroupAdapter = (CylinderListItemCylinderGroupAdapter)parameter.Element;
            CylinderGroup = CylinderListItemCylinderGroupAdapter.UnderlyingCylinderGroup;

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            CloseVisible = true;
        }
    }
}
