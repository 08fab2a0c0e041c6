using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Model of the cylinder group context menu.
    /// </summary>
    public class ViewModelContextMenuCylinderGroup : ViewModelBase
    {
        public ViewModelContextMenuCylinderGroup()
        {
        }
    }
}
