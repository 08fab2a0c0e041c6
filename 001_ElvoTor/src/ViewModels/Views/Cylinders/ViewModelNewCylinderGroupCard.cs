using ElvoTor.ViewModels.Bases;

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
    }
}
