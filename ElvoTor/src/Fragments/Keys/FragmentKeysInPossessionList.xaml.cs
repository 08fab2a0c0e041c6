/*
 * Hosts the keys-in-possession list as a fragment. The constructor loads the XAML and gets its
 * view model from the view model manager, and Dispose hands that view model back to the same
 * manager and clears the binding.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.ViewModels.Fragments.Keys;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.CustomControls;
using Telerik.Windows.Controls.GridView;
using System.Windows;
using ElvoTor.DataModel;

namespace ElvoTor.Fragments.Keys
{
    public partial class FragmentKeysInPossessionList : Fragment
    {
        public FragmentKeysInPossessionList(string fragmentID)
            : base(fragmentID, FragmentType.KeysInPossessionList)
        {
            InitializeComponent();

            DataContext =
                ServiceLocator.Current
                    .GetService<IViewModelManager>()
                    .CreateViewModel<ViewModelFragmentKeysInPossessionList>();
        }

        public override void Dispose()
        {
            base.Dispose();

            object context = DataContext;
            // The manager takes the view model by reference through a local copy, so DataContext
            // itself is cleared on the next line.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
            DataContext = null;
        }
    }
}
