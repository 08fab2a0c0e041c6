using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Parameters.Keys;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Model of the electronic key time synchronization card.
    /// </summary>
    public class ViewModelElectronicKeySyncTimeCard : ViewModelBase
    {
        public ViewModelElectronicKeySyncTimeCard()
        {
        }

        public KeyListItemElectronicKeyAdapter KeyListItemElectronicKeyAdapter { get; private set; }

        public override void DeferredConstructor()
        {
            // The setup parameter that the caller added before opening the view.
            KeyListItemElectronicKeyAdapter = ParameterManager.GetParameter<ShowKeySyncTimeCardParameter>().KeyListItemElectronicKeyAdapter;
        }
    }
}
