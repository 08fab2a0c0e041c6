/*
 * Code-behind for the landing fragment (FragmentType.Landing). It builds the XAML tree, then takes
 * a ViewModelFragmentMain from the view-model manager as DataContext.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Fragments.General;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Fragments;

namespace ElvoTor.Fragments.General
{
    /// <summary>
    /// Interaction logic for FragmentMain.xaml
    /// </summary>
    public partial class FragmentMain : Fragment
    {
        public FragmentMain(string fragmentID) : base(fragmentID, FragmentType.Landing)
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentMain>();
        }

        public override void Dispose()
        {
            // Base cleanup runs first. The view model is then returned to the manager and the
            // binding source cleared.
            base.Dispose();
            var viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
        }
    }
}
