/*
 * Gives every manager property-change notification from PropertyChangedNotifier and an overridable
 * Dispose that does nothing here.
 */
using WPFInstaller.Utils.Base;

namespace WPFInstaller.Managers.Base
{
    public class ManagerBase : PropertyChangedNotifier
    {

        public ManagerBase()
        {
        }

        #region IManagerBase Members

        public virtual void Dispose()
        {
        }

        #endregion IManagerBase Members
    }
}
