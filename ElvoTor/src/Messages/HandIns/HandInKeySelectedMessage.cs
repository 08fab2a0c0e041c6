/*
 * Carries the key chosen for a hand-in, typed dynamic so any object is accepted.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandIns
{
    public class HandInKeySelectedMessage : MessageBase
    {
        public HandInKeySelectedMessage(dynamic key)
        {
            Key = key;
        }

        public dynamic Key { get; private set; }
    }
}
