using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace ElvoTor.ViewModels.Bases
{
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters can call Changed()
        /// with no argument. Nothing happens when there are no subscribers.
        /// </summary>
        protected void Changed([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Takes the property as an expression, as in Changed(() => Title).
        /// </summary>
        protected void Changed<T>(Expression<Func<T>> property)
        {
            Changed(((MemberExpression)property.Body).Member.Name);
        }
    }
}
