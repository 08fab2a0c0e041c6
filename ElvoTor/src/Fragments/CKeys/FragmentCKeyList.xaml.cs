/*
 * Code-behind for the CKey list fragment. The constructor builds the XAML tree, takes a
 * ViewModelFragmentCKeyList from the view-model manager as DataContext, and attaches a
 * ListDataLoadedListener to gridView for CKeys. Dispose releases these in turn.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Fragments.CKeys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Fragments;
using ElvoTor.CustomControls.Utils;
using ElvoTor.Types.UI;
using System.Windows;

namespace ElvoTor.Fragments.CKeys
{
    /// <summary>
    /// Interaction logic for FragmentCKeyList.xaml
    /// </summary>
    public partial class FragmentCKeyList : Fragment
    {
        private ListDataLoadedListener listDataLoadedListener;

        public FragmentCKeyList(string fragmentID) : base(fragmentID, FragmentType.CKeyList)
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentCKeyList>();
            // gridView is the named XAML element that InitializeComponent assigns, so this must
            // run after that call.
            listDataLoadedListener = new ListDataLoadedListener(gridView, ListEntityType.CKeys);
        }

        public override void Dispose()
        {
            base.Dispose();
            var viewModel = DataContext;
            // The manager receives a local copy by ref, so DataContext is cleared separately
            // below.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            listDataLoadedListener.Dispose();
        }
    }
}
