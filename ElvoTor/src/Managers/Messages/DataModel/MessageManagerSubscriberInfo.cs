/*
 * Holds one subscription: a callback and the Dispatcher it runs on, both set once at construction.
 */
using System.Windows.Threading;

namespace ElvoTor.Managers.Messages.DataModel
{
    public class MessageManagerSubscriberInfo
    {
        #region Constructor
        public MessageManagerSubscriberInfo(
            object action,
            Dispatcher dispatcher)
        {
            this.Action = action;            
            this.Dispatcher = dispatcher;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Kept as object so one list can hold any Action&lt;T&gt;; the manager casts it back
        /// before invoking it.
        /// </summary>
        public object Action
        {
            get;
            private set;
        }

        public Dispatcher Dispatcher
        {
            get;
            private set;
        }
        #endregion
    }
}
