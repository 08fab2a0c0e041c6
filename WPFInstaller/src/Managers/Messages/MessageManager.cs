/*
 * Routes messages to handlers grouped by the message's type parameter T. Subscribe records each
 * handler with a dispatcher. Process delivers synchronously through Dispatcher.Invoke, while Send
 * queues through BeginInvoke. Both skip types blocked by StopProcessingMessage until
 * ResumeProcessingMessage is called. Handlers are matched by delegate target and method, so a
 * freshly created but equivalent delegate still unsubscribes the original, and Dispose empties
 * every handler list and the subscriber map.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.Messages.DataModel;
using WPFInstaller.Managers.Messages.Interfaces;

namespace WPFInstaller.Managers.Messages
{
    public class MessageManager : ManagerBase, IMessageManager, IManagerBase, IDisposable
    {
        #region Private Fields

        private object _lockingObject = new object();

        /// <summary>
        /// One list per message type, keyed by typeof(T) at the call site, so
        /// Send&lt;MessageBase&gt;(derivedMessage) reaches MessageBase subscribers, not those of
        /// the derived type.
        /// </summary>
        private ConcurrentDictionary<System.Type, List<MessageManagerSubscriberInfo>> _subscribers;
        /// <summary>
        /// Used as a set: only the keys matter and the stored byte is always 0.
        /// </summary>
        private ConcurrentDictionary<System.Type, byte> _blockedMessageTypes;

        private Dispatcher _uiDispatcher;
        #endregion Private Fields

        #region Constructors

        public MessageManager(Dispatcher uiDispatcher)
        {
            _subscribers = new ConcurrentDictionary<System.Type, List<MessageManagerSubscriberInfo>>();
            _blockedMessageTypes = new ConcurrentDictionary<System.Type, byte>();
            // Stored as given; a null uiDispatcher makes useForUI handlers run inline on whichever
            // thread sends the message.
            _uiDispatcher = uiDispatcher;
        }


        #endregion Constructors

        #region Manager Base Members

        /// <summary>
        /// Replaces the ManagerBase no-op so disposing drops all subscriptions; blocked message
        /// types are left in place.
        /// </summary>
        public override void Dispose()
        {
            DisposeCore();
        }

        #endregion Manager Base Members

        public void Subscribe<T>(System.Action<T> action, bool useForUI = false) where T : MessageBase
        {
            // CurrentDispatcher belongs to the subscribing thread, so later deliveries to this
            // handler are marshalled back to that thread rather than to the UI.
            if (!useForUI) StartSubscribe<T>(action, Dispatcher.CurrentDispatcher);
            if (useForUI) StartSubscribe<T>(action, _uiDispatcher);
        }

        public void Unsubscribe<T>(System.Action<T> action) where T : MessageBase
        {
            StartUnsubscribe(action);
        }

        public void Process<T>(T message) where T : MessageBase
        {
            StartProcess(message);
        }

        public void Send<T>(T message) where T : MessageBase
        {
            StartSend(message);
        }

        /// <summary>
        /// Adds T unless it is already blocked. Only messages of a blocked type are suppressed.
        /// </summary>
        public void StopProcessingMessage<T>()
        {
            _blockedMessageTypes.TryAdd(typeof(T), 0);
        }

        /// <summary>
        /// Removes the blocked entry for T, keeping entries of other types.
        /// </summary>
        public void ResumeProcessingMessage<T>()
        {
            _blockedMessageTypes.TryRemove(typeof(T), out _);
        }

        #region Private Methods

        #region Subscribtion Methods

        private void StartSubscribe<T>( 
            System.Action<T> action, 
            Dispatcher dispatcher
            ) where T : MessageBase
        {
            List<MessageManagerSubscriberInfo> actions = null;

            // Subscription for message first time
            if (!_subscribers.TryGetValue(typeof(T), out actions))
            {
                actions = new List<MessageManagerSubscriberInfo>();
                actions.Add(
                    new MessageManagerSubscriberInfo(
                        action,
                        dispatcher
                        )
                    );

                _ = _subscribers.TryAdd(typeof(T), actions);
                return;
            }

            // Subscription for message subscribed before
            if (IsSubscriberExist(actions, action, dispatcher))
            {
                return;
            }

            // The same handler on a different dispatcher counts as a separate entry and is called
            // once per dispatcher.
            actions.Add(new MessageManagerSubscriberInfo(action, dispatcher));
        }

        private void StartUnsubscribe<T>(
            System.Action<T> action
            ) where T : MessageBase
        {
            List<MessageManagerSubscriberInfo> actions = null;

            // Unlike IsSubscriberExist, the dispatcher is not compared, so every entry with this
            // target and method is removed, whichever thread it was subscribed from.
            if (_subscribers.TryGetValue(typeof(T), out actions))
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    // Target is compared by reference; for a static method both targets are null
                    // and therefore match.
                    if (((System.Action<T>)actions[i].Action).Target == action.Target)
                    {
                        if (((System.Action<T>)actions[i].Action).Method.Equals(action.Method))
                        {
                            actions.RemoveAt(i);
                            // Steps back so the entry that shifted into slot i is checked next;
                            // for [A, A, B], removing index 0 returns i to 0 and the second A is
                            // removed too.
                            i--;
                            continue;
                        }
                    }
                }

                // Dropping the emptied list lets the next Subscribe for this type take the
                // first-time path.
                if (actions.Count == 0)
                {
                    _ = _subscribers.TryRemove(typeof(T), out actions);
                }
            }
        }

        #region Subscribe Method Additions

        /// <summary>
        /// Duplicate test for StartSubscribe: an entry matches only when target, method and
        /// dispatcher are all the same.
        /// </summary>
        private bool IsSubscriberExist<T>(
            List<MessageManagerSubscriberInfo> actions, 
            System.Action<T> action, 
            Dispatcher dispatcher
            ) where T : MessageBase
        {
            for (int i = 0; i < actions.Count; i++)
            {
                // The cast holds because entries under typeof(T) are only ever added by
                // StartSubscribe<T> as Action<T>.
                if (((System.Action<T>)actions[i].Action).Target == action.Target)
                {
                    if (((System.Action<T>)actions[i].Action).Method.Equals(action.Method))
                    {
                        if(actions[i].Dispatcher == dispatcher)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion Subscribe Method Additions

        #endregion Subscribtion Methods

        #region Message Processing and Sending Methods

        private void StartProcess<T>(T message) where T : MessageBase
        {

            // A blocked type returns before any lookup, so its messages are dropped, not held back
            // for after ResumeProcessingMessage.
            if (IsMessageBlockedForProcessing<T>()) return;

            List<MessageManagerSubscriberInfo> actions = null;

            if (_subscribers.TryGetValue(typeof(T), out actions))
            {
                // Entries with a null Action are purged from the shared list itself, not just
                // skipped for this call.
                RemoveEmptyActions(actions);

                // Iterating a snapshot lets a handler subscribe or unsubscribe during delivery
                // without breaking the loop; such changes take effect from the next message.
                List<MessageManagerSubscriberInfo> actionsCopy = new List<MessageManagerSubscriberInfo>(actions);

                foreach (var item in actionsCopy)
                {
                    if (item.Dispatcher == null)
                    {
                        ((System.Action<T>)item.Action)(message);
                    }
                    else
                    {
                        // Invoke returns only after the handler has run on its dispatcher, so
                        // Process finishes all deliveries before returning and a handler's
                        // exception reaches the caller.
                        item.Dispatcher.Invoke(
                            (System.Action<T>)item.Action, 
                            DispatcherPriority.Normal, 
                            message
                            );
                    }
                }
            }
        }

        private void StartSend<T>(T message) where T : MessageBase
        {
            if (IsMessageBlockedForProcessing<T>()) return;

            List<MessageManagerSubscriberInfo> actions = null;

            if (_subscribers.TryGetValue(typeof(T), out actions))
            {
                RemoveEmptyActions(actions);

                List<MessageManagerSubscriberInfo> actionsCopy = new List<MessageManagerSubscriberInfo>(actions);

                foreach (var item in actionsCopy)
                {
                    if (item.Dispatcher == null)
                    {
                        ((System.Action<T>)item.Action)(message);
                    }
                    else
                    {
                        // BeginInvoke only queues the call, so Send can return before
                        // dispatcher-bound handlers run, while a null-dispatcher handler still
                        // runs inline first.
                        DispatcherOperation op = item.Dispatcher.BeginInvoke(
                            (System.Action<T>)item.Action, 
                            DispatcherPriority.Normal, 
                            message
                            );
                    }
                }
            }
        }

        private void RemoveEmptyActions(List<MessageManagerSubscriberInfo> actions)
        {
            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // entry into slot i; for [null, null, X] both removals happen at index 0 before X is
            // kept.
            for (int i = 0; i < actions.Count;)
            {
                if (actions[i].Action == null)
                {
                    actions.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        #endregion Message Processing and Sending Methods

        private void DisposeCore()
        {
            lock (_lockingObject)
            {
                // ToList takes a snapshot of the lists; each list is emptied as well as the map,
                // so code still holding a list sees no subscribers.
                foreach (var item in _subscribers.Values.ToList())
                {
                    item.Clear();
                }

                _subscribers.Clear();
            }
        }

        private bool IsMessageBlockedForProcessing<T>()
        {
            // Exact type match only: blocking a base type does not block messages sent with a
            // derived T.
            return _blockedMessageTypes.ContainsKey(typeof(T));
        }


        #endregion Private Methods
    }
}
