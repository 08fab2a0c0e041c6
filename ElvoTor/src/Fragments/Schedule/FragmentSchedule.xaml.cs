/*
 * Schedule fragment: it creates its view model through the view model manager. Dispose destroys
 * the view model, drops the references to the schedule list and DataContext, and then calls
 * FlushMemory.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.MemoryManagement;
using ElvoTor.ViewModels.Fragments.Schedule;
using System;

namespace ElvoTor.Fragments.Schedule
{
    public partial class FragmentSchedule : Fragment
    {
        public FragmentSchedule(String fragmentID) : base(fragmentID, FragmentType.Schedule)
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentSchedule>();
        }
        public override void Dispose()
        {
            base.Dispose();
            var context = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
            context = null;
            // Setting the lvschedule field to null drops the fragment's reference to the list
            // control before the memory flush below.
            this.lvschedule = null;
            this.DataContext = null;
            // FlushMemory is called last, after every reference this fragment held has been set to
            // null.
            new MemoryManagement().FlushMemory();
        }
    }
}
