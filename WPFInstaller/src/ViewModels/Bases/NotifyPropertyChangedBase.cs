/*
 * Raises PropertyChanged so bound views refresh; a subclass calls Changed from a setter, and the
 * compiler supplies that property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WPFInstaller.ViewModels.Bases
{
    public class NotifyPropertyChangedBase: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Changed([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
