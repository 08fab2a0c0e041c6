using System;
using ElvoTor.Managers.Parameters.Exceptions.Base;

namespace ElvoTor.Managers.Parameters.Exceptions
{
    /// <summary>
    /// Represents an error when a parameter is not found.
    /// </summary>
    public class ParameterManagerParameterNotFoundException : ParameterManagerBaseException
    {
        #region Properties

        /// <summary>
        /// Gets the type of the parameter that was not found.
        /// </summary>
        public Type ParameterType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the id of the parameter that was not found.
        /// </summary>
        public string IDParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the user error text, use this to inform the user about this problem.
        /// </summary>
        public override string ToUserText()
        {
            // The user-facing text comes from the language manager rather than the empty message
            // passed to the base.
            return LanguageManager["CLIQPARAMETERMANAGER_66702"];
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of ParameterManagerParameterNotFoundException.
        /// </summary>
        public ParameterManagerParameterNotFoundException(Type parameterType, string idParameter)
            : base("", null)
        {
            // Kept so handlers can tell which type and ID were missing; the ID is empty when the
            // lookup was by type.
            ParameterType = parameterType;
            IDParameter = idParameter;
        }

        /// <summary>
        /// Initializes a new instance of ParameterManagerParameterNotFoundException.
        /// </summary>
        public ParameterManagerParameterNotFoundException(Type parameterType, string idParameter, Exception innerException)
            : base("", innerException)
        {
            ParameterType = parameterType;
            IDParameter = idParameter;
        }

        /// <summary>
        /// Initializes a new instance of ParameterManagerParameterNotFoundException.
        /// </summary>
        public ParameterManagerParameterNotFoundException(Type parameterType, string idParameter, string message, Exception innerException)
            : base(message, innerException)
        {
            ParameterType = parameterType;
            IDParameter = idParameter;
        }

        #endregion
    }
}
