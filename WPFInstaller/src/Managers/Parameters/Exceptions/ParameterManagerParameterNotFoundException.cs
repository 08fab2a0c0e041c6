/*
 * Exception raised by ParameterManager when a requested parameter key is absent from its
 * dictionary. It records the requested parameter type and ID for diagnostics, and ToUserText gives
 * a fixed message for display. The three constructors differ only in message and inner exception,
 * and the first two pass an empty message to the base class.
 */
using System;
using WPFInstaller.Managers.Parameters.Exceptions.Base;

namespace WPFInstaller.Managers.Parameters.Exceptions
{
    public class ParameterManagerParameterNotFoundException : ParameterManagerBaseException
    {
        /// <summary>
        /// When the lookup was made by type alone, ParameterManager passes an empty idParameter, so
        /// ParameterType is the field that identifies the request.
        /// </summary>
        public ParameterManagerParameterNotFoundException(System.Type parameterType, string idParameter) : base("", null)
        {
            ParameterType = parameterType;
            IDParameter = idParameter;
        }

        public ParameterManagerParameterNotFoundException(System.Type parameterType, string idParameter, Exception innerException) : base("", innerException)
        {
            ParameterType = parameterType;
            IDParameter = idParameter;
        }

        public ParameterManagerParameterNotFoundException(System.Type parameterType, string idParameter, string message, Exception innerException) : base(message, innerException)
        {
            ParameterType = parameterType;
            IDParameter = idParameter;
        }

        #region Properties

        private System.Type _ParameterType;
        public System.Type ParameterType
        {
            get => _ParameterType;
            private set => _ParameterType = value;
        }

        private string _IDParameter;
        public string IDParameter
        {
            get => _IDParameter;
            private set => _IDParameter = value;
        }

        #endregion

        #region Public Methods

        public override string ToUserText()
        {
            return "Parameter not found in the Parameters dictionary while trying to Get it number.\nPlease contact with Application's administrator.";
        }

        #endregion
    }
}
