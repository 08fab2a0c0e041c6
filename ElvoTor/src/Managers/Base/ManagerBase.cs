/*
 * Gives every manager property change notification and an empty Dispose that subclasses may
 * override.
 */
using ElvoTor.Utils.Base;

namespace ElvoTor.Managers.Base
{
    public class ManagerBase : PropertyChangedNotifier
    {
        public ManagerBase() { }

        public virtual void Dispose() { }
    }
}
