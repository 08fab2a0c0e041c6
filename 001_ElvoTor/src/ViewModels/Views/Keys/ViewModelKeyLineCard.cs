using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Model of the key line card.
    /// </summary>
    public class ViewModelKeyLineCard : ViewModelBase
    {
        public ViewModelKeyLineCard()
        {
        }

        public KeyListItemKeyLineAdapter KeyListItemKeyLineAdapter { get; set; }

        public KeyLine KeyLine { get; set; }

        /// <summary>
        /// The element is read from the card parameter that the card command added.
        /// </summary>
        public override void DeferredConstructor()
        {
            // The parameter's Element must be a KeyListItemKeyLineAdapter, or the cast throws.
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
            KeyListItemKeyLineAdapter = (KeyListItemKeyLineAdapter)parameter.Element;
            KeyLine = KeyListItemKeyLineAdapter.UnderlyingKeyLine;

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            CloseVisible = true;
        }
    }
}
