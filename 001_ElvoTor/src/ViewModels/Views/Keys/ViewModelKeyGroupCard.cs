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
    }
}
