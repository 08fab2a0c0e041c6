/*
 * Code-behind for the user list fragment, though it lives in the CKeys namespace and is typed
 * FragmentType.CKeysUserList. It mirrors the CKey list fragment, using a ViewModelFragmentUserList
 * and a listener bound to gridView for Users.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Fragments.Users;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Fragments;
using ElvoTor.CustomControls.Utils;
using ElvoTor.Types.UI;

namespace ElvoTor.Fragments.CKeys
{
    /// <summary>
    /// Interaction logic for FragmentUserList.xaml
    /// </summary>
    public partial class FragmentUserList : Fragment
    {
        private ListDataLoadedListener listDataLoadedListener;

        public FragmentUserList(string fragmentID) : base(fragmentID, FragmentType.CKeysUserList)
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentUserList>();
            // Needs gridView, which exists only once InitializeComponent has run.
            listDataLoadedListener = new ListDataLoadedListener(gridView, ListEntityType.Users);
        }

        public override void Dispose()
        {
            base.Dispose();
            var viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
            // Disposed last, after the view model has been released and DataContext cleared.
            listDataLoadedListener.Dispose();
        }
    }
}
