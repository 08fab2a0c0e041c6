/*
 * Schedule view fragment: it creates its own view model and, on Dispose, destroys it, clears
 * DataContext and then calls FlushMemory.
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
    public partial class FragmentViewSchedule : Fragment
    {
        public FragmentViewSchedule(String fragmentID) : base(fragmentID, FragmentType.ScheduleView)
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentViewSchedule>();
        }
        public override void Dispose()
        {
            base.Dispose();
            var context = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
            context = null;
            // Clearing DataContext detaches the bindings from the view model that has just been
            // destroyed.
            this.DataContext = null;
            // FlushMemory runs only after the view model and DataContext references have been
            // dropped.
            new MemoryManagement().FlushMemory();
        }
    }
}
