/*
 * Opens, tracks and closes installer windows by view ID. Windows are created and shown on the
 * Dispatcher passed to the constructor, and each one is registered in a dictionary under its
 * upper-cased ID, so IDs are case-insensitive and an ID can be open only once. CreateWindow is the
 * shared step for ShowView and ShowViewDialog: it rejects duplicates, initializes the window's
 * view model with the ID and registers the window. CloseView and Dispose unregister, close and
 * dispose windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading ;
using WPFInstaller.CustomControls.Windows;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.Views.Exceptions;
using WPFInstaller.Managers.Views.Interfaces;
using WPFInstaller.ViewModels.Bases;
using System.Windows;

namespace WPFInstaller.Managers.Views 
{
    public class ViewManager : ManagerBase, IViewManager
    {
        #region Attributes

        private Dispatcher _Dispatcher;
        /// <summary>
        /// Keys are viewID.ToUpper(), so "Setup" and "SETUP" map to the same entry.
        /// </summary>
        private Dictionary<string, IMoveableWindow> _Windows;

        #endregion

        #region Constructors and Destructor

        public ViewManager(Dispatcher dispatcher) : base()
        {
            _Dispatcher = dispatcher;
            _Windows = new Dictionary<string, IMoveableWindow>();
        }

        #endregion

        #region Methods

        public override void Dispose() {            

            // Copia la lista de ventanas para evitar modificar la colección mientras se elimina.
            var windowsToClose = _Windows.Values.ToList();
            foreach (var window in windowsToClose)
            {
                window.Close();
                window.Dispose();
            }
            _Windows.Clear();
        }

        public T ShowView<T>(string viewID) where T : IMoveableWindow, new()
        {            
            return _Dispatcher.Invoke(() =>
            {
                // Crea y muestra la ventana de forma no modal.
                T view = CreateWindow<T>(viewID);
                view.Show();
                return view;
            });

        }
       
        public T ShowViewDialog<T>(string viewID) where T : IMoveableWindow, new()
        {
            return _Dispatcher.Invoke(() =>
            {
                // The owner is looked up before the new window is created, so the dialog is not
                // picked as its own owner.
                var owner = GetActiveWindow();
                T view = CreateWindow<T>(viewID);

                if (owner != null)
                {
                    (view as Window).Owner = owner;
                }

                // ShowDialog blocks until the dialog closes, so the returned view is already
                // closed, and its ID stays registered until CloseView or Dispose removes it.
                view.ShowDialog();
                return view;
            });

        }

        public void CloseView(string viewID) 
        {
            // Obtiene la ventana a cerrar.
            IMoveableWindow windowToClose = default;
            // The lookup runs on the calling thread before the dispatcher call, so a missing ID
            // throws to the caller without touching any window.
            if (!_Windows.TryGetValue(viewID.ToUpper(), out windowToClose))
            {
                throw new ViewManagerViewIDNotFoundException(viewID);
            }

            _Dispatcher.Invoke(() =>
            {
                bool removed = _Windows.Remove(viewID.ToUpper());
                windowToClose.Close();
                windowToClose.Dispose();
            });

        }

        public bool ExistsView(string viewID) 
        {
            IMoveableWindow view = null;

            if (!_Windows.TryGetValue(viewID.ToUpper(), out view))
            {
                return false;
            }

            return true;
        }

        private T CreateWindow<T>(string viewID) where T : IMoveableWindow, new()
        {
            // Comprueba si la vista que se quiere arrancar ya existe.
            if (_Windows.TryGetValue(viewID.ToUpper(), out _)) { throw new ViewManagerViewIDAlreadyExistsException(viewID); }

            T view = default(T);
            // The window's constructor must set DataContext to a ViewModelBase. ViewID is assigned
            // before DeferredConstructor so the view model's initialization can use it.
            view = new T();

            // Define ViewModel deferred constructor by viewManager.
            (view.DataContext as ViewModelBase).ViewID = viewID;
            (view.DataContext as ViewModelBase).DeferredConstructor();

            // Añade la vista al diccionario de ventanas.            
            _Windows.Add(viewID.ToUpper(), view);
            
            return view;

        }

        #endregion
        private Window GetActiveWindow()
        {
            var windows = System.Windows.Application.Current.Windows;
            // Scans from the end of Application.Current.Windows and returns the last
            // MoveableWindow found, or null when none is open.
            for (int i = windows.Count - 1; i >= 0; i--)
            {
                if (windows[i] is MoveableWindow)
                {
                    return windows[i];
                }
            }
            
            return null; // Devuelve null si no encuentra la ventana
        }
    }
}
