/*
 * Holds one ConfirmationResultType value in a ParameterBase so a confirmation outcome can be
 * passed as a parameter object. The only constructor stores it through the internal setter.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Confirmation;

namespace ElvoTor.Parameters.General
{
    #region Public Class - ConfirmationWordResultParameter (Parameter to be received by the Confirmation Dialog and taken in account)
    /// <summary>
    /// Parameter carrying the result of the confirmation word dialog
    /// </summary>
    public class ConfirmationWordResultParameter : ParameterBase
    {
        #region Private Properties 
        /// <summary>
        /// No initializer is needed because the single constructor always assigns it. The enum
        /// default is never what a newly built object exposes.
        /// </summary>
        private ConfirmationResultType _ConfirmationResultType;
        #endregion



        #region Public Properties 
        /// <summary>
        /// Confirmation word result
        /// </summary>
        public ConfirmationResultType ConfirmationResultType
        {
            get { return _ConfirmationResultType; }
            // Internal setter, so the result can still be changed from within the same assembly.
            internal set { _ConfirmationResultType = value; }
        }

        public ConfirmationWordResultParameter(ConfirmationResultType confirmationResultType)
        {
            ConfirmationResultType = confirmationResultType;
        }
        #endregion
    }
    #endregion
}
