using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.HandInOut
{
    /// <summary>
    /// Model of the key hand-out fragment.
    /// </summary>
    public class ViewModelFragmentHandOut : ViewModelFragment
    {
        public ViewModelFragmentHandOut()
        {
        }
    }
}
