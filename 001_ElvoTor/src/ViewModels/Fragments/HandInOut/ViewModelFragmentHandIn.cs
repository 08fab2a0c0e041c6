using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.HandInOut
{
    /// <summary>
    /// Model of the key hand-in fragment.
    /// </summary>
    public class ViewModelFragmentHandIn : ViewModelFragment
    {
        public ViewModelFragmentHandIn()
        {
        }
    }
}
