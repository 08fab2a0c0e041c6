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
    }
}
