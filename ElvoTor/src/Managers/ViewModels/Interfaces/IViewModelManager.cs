/*
 * Creates view models, optionally under a view ID, and destroys them.
 */
using ElvoTor.Managers.Base;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.Managers.ViewModels.Interfaces
{
    public interface IViewModelManager: IManagerBase
    {
        T CreateViewModel<T>(string viewID) where T: ViewModelBase, new();
        T CreateViewModel<T>() where T: ViewModelBase, new();
        /// <summary>
        /// Because the parameter is ref object, C# requires the caller to pass a variable typed
        /// exactly as object, and the implementation may reassign that variable.
        /// </summary>
        void DestroyViewModel(ref object viewModel);
    }
}
