using ElvoTor.Managers.Base;
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Managers.Messages.Interfaces;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace ElvoTor.Managers.Messages
{
    /// <summary>
    /// Routes typed messages to subscribed actions, each run through the dispatcher captured when
    /// it subscribed. Subscribers are keyed by the exact message type, so subscribing to a base
    /// type does not receive derived messages.
    /// </summary>
    public class MessageManager : ManagerBase, IMessageManager
    {
        #region Private variables
        /// <summary>
        /// One list per message type. The dictionary is concurrent but the lists inside it are
        /// plain and are changed here without a lock.
        /// </summary>
        private ConcurrentDictionary<Type, List<MessageManagerSubscriberInfo>> messageSubscribers;
        /// <summary>
        /// Each key in this set holds back only the message type that was added.
        /// </summary>
        private ConcurrentDictionary<Type, byte> stopMessageProcessingMsgs;
        private Dispatcher uiDispatcher = null;

        /// <summary>
        /// Taken only by ClearSubscriptions.
        /// </summary>
        private object messageSubscriberLock = new object();
        #endregion

        #region Constructor
        /// <summary>
        /// uiDispatcher is used for subscriptions made with useForUI set to true.
        /// </summary>
        public MessageManager(Dispatcher uiDispatcher)
        {
            messageSubscribers = new ConcurrentDictionary<Type, List<MessageManagerSubscriberInfo>>();
            stopMessageProcessingMsgs = new ConcurrentDictionary<Type, byte>();
            this.uiDispatcher = uiDispatcher;
        }
        #endregion

        #region Base Functions
        /// <summary>
        /// Only empties the subscription lists. Messages already queued with BeginInvoke still run.
        /// </summary>
        public override void Dispose()
        {
            ClearSubscriptions();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Subscribe to a particular type of message
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action">Function to run when message is sent/processed</param>
        /// <param name="useForUI">True will execute action in the UI Dispatcher when message is received, otherwise set to false (default) to execute action in the thread that is registering the action.</param>
        public void Subscribe<T>(
            Action<T> action,
            bool useForUI = false)
            where T : MessageBase
        {            
            // Dispatcher.CurrentDispatcher returns the calling thread's dispatcher and creates one
            // if the thread has none. Actions queued to it only run while that thread pumps its
            // dispatcher.
            if (!useForUI)
                _AddSubscriber(action, Dispatcher.CurrentDispatcher);

            if (useForUI)
                _AddSubscriber(action, uiDispatcher);
        }

        /// <summary>
        /// Unsubscribe to a particular type of message
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action">Function to remove from subscriber list</param>
        public void Unsubscribe<T>(
            Action<T> action)
            where T : MessageBase
        {
            _DeleteSubscriber(action);
        }

        /// <summary>
        /// Process message
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="message">Message to send</param>
        public void Process<T>(
            T message)
            where T : MessageBase
        {
            _ProcessMessage(message);
        }

        /// <summary>
        /// Send message (queue up for processing)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="message">Message to send</param>
        public void Send<T>(
            T message) 
            where T : MessageBase
        {
            _SendMessage(message);
        }

        /// <summary>
        /// Stop subscribers from executing subscribed action until ResumeProcessingMessage is called.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void StopProcessingMessage<T>()
        {
            // A second call for a type that is already stopped adds nothing, so one
            // ResumeProcessingMessage call for that type resumes it again.
            stopMessageProcessingMsgs.TryAdd(typeof(T), 0);
        }

        /// <summary>
        /// Resume subscribers to execute subscribed action for a particular message.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void ResumeProcessingMessage<T>()
        {
            // Only T is resumed.
            stopMessageProcessingMsgs.TryRemove(typeof(T), out _);
        }
        #endregion

        #region Private Functions
        private void _AddSubscriber<T>(
            Action<T> action,
            Dispatcher dispatcher)
            where T : MessageBase
        {
            List<MessageManagerSubscriberInfo> subscriberInfo = null;

            // If the key and action hasn't been added in the list, then add the subscriber to the messageSubscribers
            if (!messageSubscribers.TryGetValue(typeof(T), out subscriberInfo))
            {
                subscriberInfo = new List<MessageManagerSubscriberInfo>();
                subscriberInfo.Add(new MessageManagerSubscriberInfo(action, dispatcher));
                // If another thread adds the same key first, TryAdd fails and this subscriber is
                // not stored.
                bool success = messageSubscribers.TryAdd(typeof(T), subscriberInfo);
                return;
            }

            // The same target and method on a different dispatcher counts as a separate
            // subscription.
            if (_CheckIfActionHasBeenRegistered(subscriberInfo, action, dispatcher))
                return;

            subscriberInfo.Add(new MessageManagerSubscriberInfo(action, dispatcher));
        }

        private void _DeleteSubscriber<T>(
            Action<T> action)
            where T : MessageBase
        {
            List<MessageManagerSubscriberInfo> subscriberInfo = null;

            if (messageSubscribers.TryGetValue(typeof(T), out subscriberInfo))
            {
                for (int i = 0; i < subscriberInfo.Count; ++i)
                {                    
                    // Matching is by target and method rather than delegate identity, so a new
                    // delegate built from the same method still unsubscribes.
                    if (((Action<T>)subscriberInfo[i].Action).Target == action.Target)
                    {
                        if (((Action<T>)subscriberInfo[i].Action).Method == action.Method)
                        {
                            subscriberInfo.RemoveAt(i);
                            --i;
                        }
                    }
                }

                // Removing the empty list lets the next Subscribe create a fresh entry.
                if (subscriberInfo.Count == 0)
                {
                    var success = messageSubscribers.TryRemove(typeof(T), out subscriberInfo);
                }
            }
        }

        private bool _CheckIfActionHasBeenRegistered<T>(            
            List<MessageManagerSubscriberInfo> subscriberInfo,
            Action<T> action,
            Dispatcher dispatcher)
            where T : MessageBase
        {
            for (int i = 0; i < subscriberInfo.Count; ++i)
            {
                if (((Action<T>)subscriberInfo[i].Action).Target == action.Target)
                {
                    if (((Action<T>)subscriberInfo[i].Action).Method == action.Method)
                    {
                        if (subscriberInfo[i].Dispatcher == dispatcher)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void _ProcessMessage<T>(
            T message)
            where T : MessageBase
        {
            // Stopped messages are dropped rather than held for later delivery.
            if (_IsMsgStoppedForProcessing<T>())
                return;

            List<MessageManagerSubscriberInfo> subscriberList = null;
            
            if (messageSubscribers.TryGetValue(typeof(T), out subscriberList))
            {
                // Entries with a null Action are removed from the shared list itself, not from the
                // copy.
                _CleanupEmptyActionSubscription(subscriberList);

                // Get a copy so if someone modifies the subscriber list we won't get an exception
                var subscriberInfo = new List<MessageManagerSubscriberInfo>(subscriberList);

                foreach (var subscriber in subscriberInfo)
                {
                    // Invoke blocks until the action finishes on the target dispatcher's thread.
                    // If that is the calling thread, the action runs at once.
                    if (subscriber.Dispatcher != null)
                        subscriber.Dispatcher.Invoke((Action<T>)subscriber.Action, DispatcherPriority.Normal, message);
                    else
                        ((Action<T>)subscriber.Action).Invoke(message);
                }
            }
        }

        /// <summary>
        /// Same as _ProcessMessage, except BeginInvoke queues each action and returns without
        /// waiting for it to run.
        /// </summary>
        private void _SendMessage<T>(
            T message)
            where T : MessageBase
        {
            if (_IsMsgStoppedForProcessing<T>())
                return;

            List<MessageManagerSubscriberInfo> subscriberList = null;

            if (messageSubscribers.TryGetValue(typeof(T), out subscriberList))
            {
                _CleanupEmptyActionSubscription(subscriberList);

                // Get a copy so if someone modifies the subscriber list we won't get an exception
                var subscriberInfo = new List<MessageManagerSubscriberInfo>(subscriberList);

                foreach (var subscriber in subscriberInfo)
                {
                    if (subscriber.Dispatcher != null)
                        subscriber.Dispatcher.BeginInvoke((Action<T>)subscriber.Action, DispatcherPriority.Normal, message);
                    else
                        ((Action<T>)subscriber.Action).Invoke(message);
                }
            }
        }

        private void _CleanupEmptyActionSubscription(
            List<MessageManagerSubscriberInfo> subscriberList)
        {
            // i only advances when nothing was removed, because RemoveAt shifts the next item into
            // index i.
            for (int i = 0; i < subscriberList.Count; )
            {
                if (subscriberList[i].Action == null)
                {
                    subscriberList.RemoveAt(i);
                }
                else
                    i++;
            }
        }

        private void ClearSubscriptions()
        {
            lock (messageSubscriberLock)
            {
                // ToList takes a snapshot of the values before the lists are cleared.
                foreach (var subscriberList in messageSubscribers.Values.ToList())
                {
                    // Emptying each list also empties it for any process or send call that already
                    // holds a reference to it.
                    subscriberList.Clear();
                }

                messageSubscribers.Clear();
            }
        }

        private bool _IsMsgStoppedForProcessing<T>()
        {
            return stopMessageProcessingMsgs.ContainsKey(typeof(T));
        }
        #endregion        
    }
}
