/*
 * Declares a message hub keyed by MessageBase subtype, where handlers subscribe per type and
 * processing of a type can be paused and resumed.
 */
using System;
using ElvoTor.Managers.Base;

namespace ElvoTor.Managers.Messages.Interfaces
{
    public interface IMessageManager: IManagerBase
    {
        void Subscribe<T>(Action<T> action, bool useForUI = false) where T: DataModel.MessageBase;
        void Unsubscribe<T>(Action<T> action) where T: DataModel.MessageBase;
        void Process<T>(T message) where T: DataModel.MessageBase;
        void Send<T>(T message) where T: DataModel.MessageBase;
        /// <summary>
        /// Unlike the other members, T here has no MessageBase constraint, so any type argument
        /// compiles.
        /// </summary>
        void StopProcessingMessage<T>();
        void ResumeProcessingMessage<T>();
    }
}
