using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Model of the key group card.
    /// </summary>
    public class ViewModelKeyGroupCard : ViewModelBase
    {
        public ViewModelKeyGroupCard()
        {
        }

        public KeyListItemKeyGroupAdapter KeyListItemKeyGroupAdapter { get; set; }

        public KeyGroup KeyGroup { get; set; }

        /// <summary>
        /// The element is read from the card parameter that the card command added.
        /// </summary>
        public override void DeferredConstructor()
        {
            // The parameter's Element must be a KeyListItemKeyGroupAdapter, or the cast throws.
            ShowCardParameter parameter = ParameterManager.GetParameter<ShowCardParameter>();
            KeyListItemKeyGroupAdapter = (KeyListItemKeyGroupAdapter)parameter.Element;
            KeyGroup = KeyListItemKeyGroupAdapter.UnderlyingKeyGroup;

            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            CloseVisible = true;
        }
    }
}
