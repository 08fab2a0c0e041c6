/*
 * Tracks every view model it creates in one list, so each can later be removed and disposed,
 * either singly through DestroyViewModel or all at once when the manager is disposed.
 */
using ElvoTor.Managers.Base;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;

namespace ElvoTor.Managers.ViewModels
{
    public class ViewModelManager : ManagerBase, Interfaces.IViewModelManager
    {
        #region Members declaration
        public List<ElvoTor.ViewModels.Bases.ViewModelBase> _ViewModels = new List<ElvoTor.ViewModels.Bases.ViewModelBase>();
        #endregion Members declaration


        #region ManagerBase Methods
        public override void Dispose()
        {
            // Runs once per item present at the start and always takes the current last item,
            // which DestroyViewModel removes; with 3 items the indices used are 2, 1, then 0,
            // leaving the list empty.
            for (int iIndex = _ViewModels.Count, i = 0; i < iIndex; i++)
            {
                object model = _ViewModels[_ViewModels.Count - 1];
                this.DestroyViewModel(ref model);
            }
        }
        #endregion ManagerBase Methods


        #region IViewModelManager

        public T CreateViewModel<T>(string viewID) where T : ViewModelBase, new()
        {
            T Ret = new T();
            Ret.ViewID = viewID;

            _ViewModels.Add(Ret);
            return Ret;
        }

        public T CreateViewModel<T>() where T : ViewModelBase, new()
        {
            return CreateViewModel<T>("");
        }

        /// <summary>
        /// Null is ignored; otherwise the object must be a ViewModelBase or the cast throws, and
        /// the caller's variable is set to null through ref.
        /// </summary>
        public void DestroyViewModel(ref object viewModel)
        {
            if (viewModel == null)
                return;

            bool result = _ViewModels.Remove((ViewModelBase)viewModel);

            ((ViewModelBase)viewModel).Dispose();
            viewModel = null;
        }

        #endregion IViewModelManager
    }



}
