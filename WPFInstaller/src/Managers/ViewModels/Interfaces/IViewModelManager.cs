using System;
using WPFInstaller.Managers.Base;
using WPFInstaller.ViewModels.Bases;

namespace WPFInstaller.Managers.ViewModels.Interfaces
{
    /// <summary>
    /// Interface that defines a view model manager.
    /// </summary>
    public interface IViewModelManager : IManagerBase, IDisposable
    {
        #region Methods

        /// <summary>
        /// Method that create a view model to a view.
        /// </summary>
        T CreateViewModel<T>(string viewID) where T : ViewModelBase, new();

        /// <summary>
        /// Method that create a view model to a view.
        /// </summary>
        T CreateViewModel<T>() where T : ViewModelBase, new();

        /// <summary>
        /// Method that destroys a view model from a view.
        /// </summary>
        void DestroyViewModel(ref object viewModel);

        #endregion
    }
}
