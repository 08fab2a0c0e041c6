/*
 * Code-behind for the CKey settings fragment, typed FragmentType.CKeySettings. Its DataContext
 * comes from the view-model manager on construction and is handed back to it on Dispose.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Fragments.CKeys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Fragments;

namespace ElvoTor.Fragments.CKeys
{
    /// <summary>
    /// Interaction logic for FragmentCKeySettings.xaml
    /// </summary>
    public partial class FragmentCKeySettings : Fragment
    {
        public FragmentCKeySettings(string fragmentID) : base(fragmentID, FragmentType.CKeySettings)
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentCKeySettings>();
        }

        public override void Dispose()
        {
            base.Dispose();
            var viewModel = DataContext;
            // Passing the local by ref means any reset the manager makes touches only viewModel
            // and not DataContext, which is why DataContext is set to null afterwards.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
        }
    }
}
