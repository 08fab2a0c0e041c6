/*
 * Base class that raises INotifyPropertyChanged events for subclasses through a single protected
 * helper.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WPFInstaller.Utils.Base
{
    public class PropertyChangedNotifier : INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Protected Methods

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so a setter can simply call
        /// Changed(); the null-conditional call skips raising when no handler is attached.
        /// </summary>
        protected void Changed([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Protected Methods
    }
}
