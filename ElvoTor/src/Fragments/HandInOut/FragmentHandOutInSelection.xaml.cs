/*
 * Hand-out/in selection fragment: it creates its view model through the view model manager and, on
 * Dispose, destroys the view model and clears DataContext.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.HandInOut;
using System;

namespace ElvoTor.Fragments.HandInOut
{
    public partial class FragmentHandOutInSelection : Fragment
    {
        public FragmentHandOutInSelection(String fragmentID) : base(fragmentID, FragmentType.HandOutInSelection)
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentHandOutInSelection>();
        }

        public override void Dispose()
        {
            base.Dispose();
            var context = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
            context = null;
            // Clearing DataContext after the view model is destroyed stops the view's bindings
            // from still pointing at it.
            this.DataContext = null;
        }
    }
}
