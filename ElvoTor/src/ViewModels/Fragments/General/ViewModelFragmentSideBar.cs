/*
 * Sidebar fragment view model with no state or commands of its own.
 */
namespace ElvoTor.ViewModels.Fragments.General
{
    public class ViewModelFragmentSideBar : Bases.ViewModelFragment
    {
        
        public ViewModelFragmentSideBar()
        {
            
        }
        
    }
}
