/*
 * Hosts the settings view with a view model created by the view-model manager in the constructor.
 * Dispose returns it to the same manager after base disposal and before DataContext is cleared.
 */
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Settings;

namespace ElvoTor.Fragments.Settings;

/// <summary>
///     Interaction logic for FragmentSettings.xaml
/// </summary>
public partial class FragmentSettings : CustomControls.Fragments.Fragment
{
    #region Constructors

    public FragmentSettings(string fragmentID) :
        base(fragmentID, FragmentType.Settings)
    {
        InitializeComponent();

        DataContext = ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().CreateViewModel<ViewModelFragmentSettings>();
    }

    #endregion

    #region Methods

    #region Disposal

    public override void Dispose()
    {
        base.Dispose();

        object viewModel = DataContext;
        // DestroyViewModel takes the local copy by reference; DataContext is cleared separately
        // afterwards.
        ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().DestroyViewModel(ref viewModel);
        viewModel = null;
        DataContext = null;
    }

    #endregion

    #endregion
}
