/*
 * Creates view models, tags them with a view ID and tracks them in a list until they are
 * destroyed. Dispose tears down each tracked view model through DestroyViewModel, which removes it
 * from the list, disposes it and clears the caller's reference.
 */
using System.Collections.Generic;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.ViewModels.Interfaces;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.Managers.ViewModels
{
    public class ViewModelManager : ManagerBase, IViewModelManager
    {
        #region Attributes

        public List<ViewModelBase> _ViewModels = new List<ViewModelBase>();

        #endregion

        #region Constructors and Destructor

        public ViewModelManager() : base()
        {

        }

        public override void Dispose()
        {
            for (int i = 0, n = _ViewModels.Count; i < n; i++)
            {
                // Takes the last element each time because DestroyViewModel removes it, so the
                // count captured in n matches the number of iterations; for example, three models
                // are destroyed at index 2, then 1, then 0.
                object viewModel = _ViewModels[_ViewModels.Count - 1];
                DestroyViewModel(ref viewModel);
            }
        }

        #endregion

        #region Methods

        public T CreateViewModel<T>(string viewID) where T : ViewModelBase, new()
        {
            T viewModel = new T();
            viewModel.ViewID = viewID;
            _ViewModels.Add(viewModel);
            return viewModel;
        }

        public T CreateViewModel<T>() where T : ViewModelBase, new()
        {
            return CreateViewModel<T>("");
        }

        public void DestroyViewModel(ref object viewModel)
        {
            bool removed = _ViewModels.Remove((ViewModelBase)viewModel);
            (viewModel as ViewModelBase).Dispose();
            viewModel = null;
        }
        #endregion

    }
}
