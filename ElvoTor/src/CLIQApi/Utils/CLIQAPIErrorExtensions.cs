using ElvoTor.CLIQApi.Exceptions.General;
using ElvoTor.CLIQApi.Types;
using System;
using System.Reflection;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Marks a CLIQAPIError member with the exception type that ThrowException raises for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ThrowCLIQExceptionAttribute : Attribute
    {
        public ThrowCLIQExceptionAttribute(Type exceptionType)
        {
            ExceptionType = exceptionType;
        }

        public Type ExceptionType { get; private set; }
    }

    public static class CLIQAPIErrorExtensions
    {
        /// <summary>
        /// Does nothing for OK. Any other value throws the exception named by its
        /// ThrowCLIQException attribute, or CLIQAPIUnknownErrorException with the error code.
        /// </summary>
        public static void ThrowException(this CLIQAPIError error)
        {
            if (error == CLIQAPIError.OK)
            {
                return;
            }

            FieldInfo field = typeof(CLIQAPIError).GetField(error.ToString());
            ThrowCLIQExceptionAttribute attribute = field?.GetCustomAttribute<ThrowCLIQExceptionAttribute>();

            if (attribute != null)
            {
                throw (Exception)Activator.CreateInstance(attribute.ExceptionType);
            }

            throw new CLIQAPIUnknownErrorException((int)error);
        }
    }
}
