/*
 * Remote list fragment: it creates its view model and attaches a data-loaded listener to the
 * listRemotes grid for the Remote entity type. Dispose destroys the view model and then disposes
 * the listener.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.CustomControls.Utils;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Remote;
using System;

namespace ElvoTor.Fragments.Remote
{
    public partial class FragmentRemoteList : Fragment
    {
        /// <summary>
        /// Held in a field so that Dispose can release the listener that the constructor attached
        /// to listRemotes.
        /// </summary>
        private ListDataLoadedListener ldl;
        public FragmentRemoteList(String fragmentID) : base(fragmentID, FragmentType.RemoteList)
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel< ViewModelFragmentRemoteList>();
            ldl = new ListDataLoadedListener(listRemotes, ListEntityType.Remote);
        }
        public override void Dispose()
        {
            base.Dispose();
            var context = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
            // Disposing the listener here detaches it from the grid along with the fragment.
            ldl.Dispose();
        }
    }
}
