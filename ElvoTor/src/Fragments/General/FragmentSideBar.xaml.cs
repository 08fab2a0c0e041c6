/*
 * Code-behind for the sidebar fragment (FragmentType.SideBar). It creates a
 * ViewModelFragmentSideBar on construction and destroys it on Dispose, both through the
 * service-located view-model manager.
 */
using System.Windows;
using Telerik.Windows.Controls;
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.ViewModels.Fragments.General;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Fragments;

namespace ElvoTor.Fragments.General
{
    /// <summary>
    /// Interaction logic for FragmentSideBar.xaml
    /// </summary>
    public partial class FragmentSideBar : Fragment
    {
        public FragmentSideBar(string fragmentID) : base(fragmentID, FragmentType.SideBar)
        {
            InitializeComponent();
            // The manager is resolved through ServiceLocator.Current at each call rather than
            // stored, and the same lookup repeats in Dispose.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentSideBar>();
        }

        public override void Dispose()
        {
            base.Dispose();
            var viewModel = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
            DataContext = null;
        }
    }
}
