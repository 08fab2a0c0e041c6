using System;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.Messages.DataModel;

namespace WPFInstaller.Managers.Messages.Interfaces
{
    /// <summary>
    /// Interface that defines a message manager.
    /// </summary>
    public interface IMessageManager : IManagerBase, IDisposable
    {
        #region Methods
        /// <summary>
        /// Method used to subscribe a method of specific type.
        /// </summary>
        void Subscribe<T>(Action<T> action, bool useForUI = false) where T : MessageBase;

        /// <summary>
        /// Method used to unsubscribe from messages.
        /// </summary>
        void Unsubscribe<T>(Action<T> action) where T : MessageBase;

        /// <summary>
        /// Method that send and process a message to all suscribers.
        /// </summary>
        void Process<T>(T message) where T : MessageBase;

        /// <summary>
        /// Method that send a message to be process.
        /// </summary>
        void Send<T>(T message) where T : MessageBase;

        /// <summary>
        /// Method that stops the process of a message.
        /// </summary>
        void StopProcessingMessage<T>();

        /// <summary>
        /// Method that resumes the process of a message.
        /// </summary>
        void ResumeProcessingMessage<T>();
        #endregion
    }
}
