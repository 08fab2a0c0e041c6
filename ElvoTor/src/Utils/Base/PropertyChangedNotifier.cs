/*
 * Base for bindable classes: a subclass calls Changed after setting a property, and any
 * PropertyChanged subscribers receive that property's name.
 */
using ElvoTor.DataModel;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace ElvoTor.Utils.Base
{
    public class PropertyChangedNotifier:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Changed([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Same as Changed(string), naming the property by a lambda such as () => Name.
        /// </summary>
        protected void Changed<T>(Expression<Func<T>> property)
        {
            // The lambda body must be a plain member access such as () => Name; any other body
            // makes this cast throw.
            Changed(((MemberExpression)property.Body).Member.Name);
        }
    }
}
