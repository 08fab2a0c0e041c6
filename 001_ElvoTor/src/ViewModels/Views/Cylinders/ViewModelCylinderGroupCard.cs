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
    }
}
