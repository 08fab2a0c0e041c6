#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Windows.Threading;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Managers.Parameters.Exceptions;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils.DependencyInjection;

#endregion

namespace ElvoTor.Managers.Parameters
{
    /// <summary>
    /// Manager for parameter management.
    /// </summary>
    public class ParameterManager : ManagerBase, IParameterManager
    {
        #region Consturctors

        /// <summary>
        /// Construtor
        /// </summary>
        public ParameterManager(Dispatcher dispatcher)
        {
            // All dictionary access below runs through this dispatcher, so the dictionary is only
            // touched on the dispatcher's thread and needs no lock of its own.
            this.dispatcher = dispatcher;

            this.parameters = new Dictionary<string, ParameterBase>();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Dispose object instance resources.
        /// </summary>
        public override void Dispose()
        {
            parameters.Clear();
        }

        #endregion

        #region IParameterManager Members

        /// <summary>
        /// Adds a parameter to the managed parameters, replacing any parameter with the same ID.
        /// </summary>
        public void AddParameter(ParameterBase param)
        {
            // Invoke blocks the caller until the delegate has run, so the parameter is stored
            // before AddParameter returns.
            this.dispatcher.Invoke(delegate
            {
                ParameterBase param2;

                // Removing first and then adding gives replace semantics; Add alone would throw on
                // a duplicate ID.
                if (parameters.TryGetValue(param.ID, out param2))
                {
                    parameters.Remove(param.ID);
                }

                parameters.Add(param.ID, param);
            });
        }

        /// <summary>
        /// Gets a parameter from the managed parameters. The type determines the requested parameter.
        /// </summary>
        public T GetParameter<T>() where T : ParameterBase
        {
            // Assigned inside the delegate; Invoke is synchronous, so the value is set before the
            // cast below.
            ParameterBase param = null;

            // NOTE!
            // We have to add this this call because some threads was coliding.
            this.dispatcher.Invoke(
            delegate
            {
                // The key is the full type name, so this overload finds only parameters whose ID
                // equals typeof(T).ToString().
                string key = typeof(T).ToString();

                this.parameters.TryGetValue(key, out param);

                if (param == null)
                {
                    // An exception thrown inside Invoke reaches the caller of GetParameter, so a
                    // missing key surfaces to the caller.
                    throw new ParameterManagerParameterNotFoundException(typeof(T), "");
                }

                // Reading a parameter consumes it: a second GetParameter for the same key throws
                // unless it was added again.
                this.RemoveParameter(param);
            });

            // Throws InvalidCastException if the stored object under this key is not a T.
            return (T)param;
        }

        /// <summary>
        /// Gets a parameter from the managed parameters. The type determines the requested parameter.
        /// </summary>
        public T GetParameter<T>(string id) where T : ParameterBase
        {
            ParameterBase param = null;

            // NOTE!
            // We have to add this this call because some threads was coliding.
            this.dispatcher.Invoke(
            delegate
            {
                // Looked up by the caller's ID rather than the type name; T only sets the cast and
                // the exception's type.
                string key = id;

                this.parameters.TryGetValue(key, out param);

                if (param == null)
                {
                    throw new ParameterManagerParameterNotFoundException(typeof(T), id);
                }

                // Same consume-on-read rule as the type-keyed overload.
                this.RemoveParameter(param);
            });

            return (T)param;
        }

        /// <summary>
        /// Returns true if the parameter exists; otherwise false.
        /// </summary>
        public bool ExistsParameter<T>() where T : ParameterBase
        {
            ParameterBase param = null;

            // NOTE!
            // We have to add this this call because some threads was coliding.
            this.dispatcher.Invoke(
            delegate
            {
                // Uses the same type-name key as GetParameter<T>(), and does not remove the entry,
                // so checking first is side-effect free.
                string key = typeof(T).ToString();

                this.parameters.TryGetValue(key, out param);
            });

            return param != null;
        }

        #endregion

        #region Methods

        private void RemoveParameter(ParameterBase param)
        {
            // Removes by the parameter's own ID, which is the key it was stored and found under.
            bool result = this.parameters.Remove(param.ID);
        }

        #endregion

        #region Attributes

        private Dictionary<string, ParameterBase> parameters;
        private Dispatcher dispatcher;

        #endregion
    }
}
