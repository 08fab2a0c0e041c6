using System;
using System.Linq.Expressions;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Names of properties given as expressions, for the validation and change messages.
    /// </summary>
    public static class Reflection
    {
        public static string GetPropertyName<T>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
