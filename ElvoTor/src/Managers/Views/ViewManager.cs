/*
 * Opens, tracks and closes application windows by view ID. Creation and closing run through the
 * dispatcher given at construction using Invoke, which waits for completion, so callers on other
 * threads get a finished result. Each window is stored under its upper-cased ID, which makes IDs
 * case-insensitive, and its view model receives that ID before DeferredConstructor runs. A window
 * leaves the registry only through CloseView or Dispose.
 */
using ElvoTor.Context;
using ElvoTor.CustomControls.Windows;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Views.Exceptions;
using ElvoTor.Managers.Views.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;


namespace ElvoTor.Managers.Views
{
    public class ViewManager : ManagerBase, IViewManager
    {

        private Dispatcher _Dispatcher;
        private Dictionary<string, IMoveableWindow> _ViewsDictionary;

        #region Constructor & ManagerDefaults
        public ViewManager(Dispatcher dispatcher) : base()
        {
            _Dispatcher = dispatcher;
            _ViewsDictionary = new Dictionary<string, IMoveableWindow>();
        }

        public override void Dispose()
        {
            // Closes a snapshot of the registered windows, so the dictionary is not enumerated
            // while windows close, then empties it.
            List<IMoveableWindow> viewsList = _ViewsDictionary.Values.ToList();
            int listViewCount = viewsList.Count;
            for (int iIndex = 0; iIndex < listViewCount; iIndex++)
            {
                viewsList[iIndex].Close();
                viewsList[iIndex].Dispose();
            }
            _ViewsDictionary.Clear();
        }
        #endregion

        public T ShowView<T>(string viewID) where T : IMoveableWindow, new()
        {
            return _Dispatcher.Invoke(() =>
            {
                var Ventana = CreateViewReturnWindow<T>(viewID);
                Ventana.Show();

                return Ventana;
            }
            );
        }

        public T ShowViewDialog<T>(string viewID) where T : IMoveableWindow, new()
        {
            return _Dispatcher.Invoke(() =>
            {
                var MainWindow = GetMainWindow();

                var Ventana = CreateViewReturnWindow<T>(viewID);
                // Sets the last MoveableWindow found as owner when one exists, then blocks in
                // ShowDialog; the window is returned only after it has closed.
                if (MainWindow != null)
                    (Ventana as Window).Owner = MainWindow;

                var result = Ventana.ShowDialog(); //No es buena idea usar el Result, porque hay ventanas que no lo devuelven
                return Ventana;
            }
            );
        }

        public void CloseView(string viewID)
        {
            IMoveableWindow Ventana = null;
            // The lookup runs on the calling thread, so an unknown ID throws here; "Main" and
            // "MAIN" find the same window.
            if (!_ViewsDictionary.TryGetValue(viewID.ToUpper(), out Ventana))
            {

                throw new ViewManagerViewIDNotFoundException(viewID);
            }

            _Dispatcher.Invoke(() =>
            {
                bool removed = _ViewsDictionary.Remove(viewID.ToUpper());

                Ventana.Close();
                Ventana.Dispose();
            }
            );

        }

        public bool ExistsView(string viewID)
        {
            IMoveableWindow Ventana = null;
            if (!_ViewsDictionary.TryGetValue(viewID.ToUpper(), out Ventana))
            {
                return false;
            }

            return true;
        }


        private TResult CreateViewReturnWindow<TResult>(string viewID) where TResult : IMoveableWindow, new()
        {
            IMoveableWindow Window = null;
            if (_ViewsDictionary.TryGetValue(viewID.ToUpper(), out Window))
            {
                throw new ViewManagerViewIDAlreadyExistsException(viewID);
            }

            TResult NewWindow = default(TResult);

            // The window's constructor must leave a ViewModelBase in DataContext; otherwise the
            // casts below yield null and setting ViewID throws.
            NewWindow = new TResult();

            (NewWindow.DataContext as ElvoTor.ViewModels.Bases.ViewModelBase).ViewID = viewID;
            (NewWindow.DataContext as ElvoTor.ViewModels.Bases.ViewModelBase).DeferredConstructor();

            // The window is registered only after its view model is initialised, so a throwing
            // DeferredConstructor leaves no entry behind.
            _ViewsDictionary.Add(viewID.ToUpper(), NewWindow);


            return NewWindow;
        }

        private Window GetMainWindow()
        {
            var Windows = Application.Current.Windows;
            int totalWindows = Windows.Count;

            // Scans from the end of Application.Current.Windows and returns the last
            // MoveableWindow, or null if there is none.
            for (int iIndex = totalWindows - 1; iIndex >= 0; iIndex--)
            {
                if (Windows[iIndex] is MoveableWindow)
                {
                    return Windows[iIndex];
                }
            }


            return null;
        }
    }
}
