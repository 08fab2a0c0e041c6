/*
 * Pairs a subscriber's handler with the dispatcher that should run it; both are set once in the
 * constructor and read-only from outside.
 */
using System.Windows;
using System.Windows.Threading;

namespace WPFInstaller.Managers.Messages.DataModel
{
    public class MessageManagerSubscriberInfo
    {
        #region Private Fields

        /// <summary>
        /// Kept as object so one list can hold handlers for any message type; MessageManager casts
        /// it back to Action&lt;T&gt; before calling it.
        /// </summary>
        private object _action;
        private Dispatcher _dispatcher;
        #endregion Private Fields

        #region Constructors

        public MessageManagerSubscriberInfo(object action, Dispatcher dispatcher)
        {
            Action = action;
            Dispatcher = dispatcher;
        }


        #endregion Constructors

        #region Public Properties

        public object Action { get => _action; private set => _action = value; }
        public Dispatcher Dispatcher { get => _dispatcher; private set => _dispatcher = value; }


        #endregion Public Properties
    }
}
