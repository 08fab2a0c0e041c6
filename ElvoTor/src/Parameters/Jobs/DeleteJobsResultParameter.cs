using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Jobs
{
    #region Public Class - DeleteJobsResultParameter
    /// <summary>
    /// Result of a delete jobs command, cancelled or error in Controller parameters
    /// </summary>
    public class DeleteJobsResultParameter : ParameterBase
    {
        #region Private Properties 
        /// <summary>
        /// Both flags may be true together; a result with both false is what the defaults give when
        /// no failure is reported.
        /// </summary>
        private bool _Cancelled = false;
        private bool _ErrorInController = false;
        #endregion
        /// <summary>
        /// Class constructor with possibility to set a true value to the private members
        /// </summary>
        /// <param name="cancelled"></param>
        /// <param name="errorInController"></param>
        public DeleteJobsResultParameter(bool cancelled = false, bool errorInController = false)
        {
            Cancelled = cancelled;
            ErrorInController = errorInController;
        }       
        
        #region Public Properties 
        /// <summary>
        /// Been the operation cancelled by user
        /// </summary>
        public bool Cancelled
        {
            get { return _Cancelled; }
            internal set { _Cancelled = value; }
        }
        /// <summary>
        /// Has an error been given in the Controller
        /// </summary>
        public bool ErrorInController
        {
            get { return _ErrorInController; }
            internal set { _ErrorInController = value; }
        }
        #endregion
    }
    #endregion
}
