/*
 * Carries the key chosen for a hand-out, typed dynamic so its members are resolved at run time.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.HandOuts
{
    public class HandOutKeySelectedMessage : MessageBase
    {
        public HandOutKeySelectedMessage(dynamic key)
        {
            Key = key;
        }

        public dynamic Key { get; private set; }
    }
}
