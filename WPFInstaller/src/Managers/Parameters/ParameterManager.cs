/*
 * Keeps a keyed store of ParameterBase objects that one part of the installer deposits and another
 * collects. Every read and write of the dictionary runs through the Dispatcher given at
 * construction, so callers on other threads are serialized on that dispatcher's thread.
 * AddParameter stores under param.ID and replaces any earlier entry. GetParameter looks up by an
 * explicit ID or by the type's full name and then removes the entry, so each deposit can be taken
 * once. ExistsParameter checks the type-name key without removing it.
 */
using System.Collections.Generic;
using System.Windows.Threading;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.Parameters.Exceptions;
using WPFInstaller.Managers.Parameters.DataModel;
using WPFInstaller.Managers.Parameters.Interfaces;

namespace WPFInstaller.Managers.Parameters
{
    public class ParameterManager : ManagerBase, IParameterManager
    {
        #region Attributes

        /// <summary>
        /// Keys are ParameterBase.ID values, so a parameter meant for the type-based overloads
        /// needs an ID equal to typeof(T).ToString(), the namespace-qualified class name.
        /// </summary>
        private Dictionary<string, ParameterBase> _Parameters;
        private Dispatcher _Dispatcher;

        #endregion

        #region Constructors and Destructor

        public ParameterManager(Dispatcher dispatcher) : base()
        {
            _Dispatcher = dispatcher;
            _Parameters = new Dictionary<string, ParameterBase>();
        }

        public override void Dispose()
        {
            _Parameters.Clear();
        }
        #endregion

        #region Public Methods

        public void AddParameter(ParameterBase param)
        {
            _Dispatcher.Invoke(() =>
            {
                ParameterBase existingParam;
                _Parameters.TryGetValue(param.ID, out existingParam);
                if (existingParam != null)
                {
                    // Removing first lets the following Add succeed, because Dictionary.Add throws
                    // on a duplicate key, so the last added parameter wins.
                    bool removed = _Parameters.Remove(param.ID);
                }
                _Parameters.Add(param.ID, param);
            });
        }

        public T GetParameter<T>() where T : ParameterBase
        {
            ParameterBase resultParam = null;

            _Dispatcher.Invoke(() =>
            {
                string id = typeof(T).ToString();
                _Parameters.TryGetValue(id, out resultParam);
                if (resultParam == null)
                {
                    throw new ParameterManagerParameterNotFoundException(typeof(T), "");
                }
                // Retrieval consumes the entry, so a second GetParameter for the same key throws
                // ParameterManagerParameterNotFoundException unless the parameter was added again.
                RemoveParameter(resultParam);
            });


            return (T)resultParam;
        }

        public T GetParameter<T>(string id) where T : ParameterBase
        {
            ParameterBase resultParam = null;

            _Dispatcher.Invoke(() =>
            {
                _Parameters.TryGetValue(id, out resultParam);
                if (resultParam == null)
                {
                    throw new ParameterManagerParameterNotFoundException(typeof(T), id);
                }
                RemoveParameter(resultParam);
            });

            return (T)resultParam;
        }

        public bool ExistsParameter<T>() where T : ParameterBase
        {
            ParameterBase resultParam = null;

            _Dispatcher.Invoke(() =>
            {
                string id = typeof(T).ToString();
                _Parameters.TryGetValue(id, out resultParam);
            });

            return resultParam != null;
        }
        #endregion

        #region Private Methods
        private void RemoveParameter(ParameterBase param)
        {
            bool removed = _Parameters.Remove(param.ID);
        }

        #endregion
    }
}
