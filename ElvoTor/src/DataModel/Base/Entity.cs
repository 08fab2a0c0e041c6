using ElvoTor.DataModel.Interfaces;
using ElvoTor.DataModel.Validators.DataModel;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ElvoTor.DataModel.Base
{
    /// <summary>
    /// Base class of the entities: change notification through Changed, and per-field validation
    /// through IDataErrorInfo, routed to Validate by property name.
    /// </summary>
    public abstract class Entity : IEntity, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Changed(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }

        /// <summary>
        /// Entities override this to check the named property. By default every field is valid.
        /// </summary>
        protected virtual CustomValidationResult Validate(string columnName)
        {
            return new CustomValidationResult();
        }

        public string this[string columnName]
        {
            get
            {
                CustomValidationResult result = Validate(columnName);
                // IDataErrorInfo expects null when there is no error.
                return result.Validated ? null : result.ValidationErrorMessage;
            }
        }

        public string Error
        {
            get { return null; }
        }
    }
}
