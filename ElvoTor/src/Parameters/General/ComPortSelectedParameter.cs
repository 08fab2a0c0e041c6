/*
 * Wraps one string naming the selected port in a ParameterBase so it can travel as a parameter
 * object. The constructor is the only place in this class that sets it.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.General
{
    #region Public Class - ComPortSelectedParameter (Parameter to be sent by Register Serial Port command and received by the Inspector to be taken in account)
    /// <summary>
    /// Parameter carrying the selected serial port
    /// </summary>
    public class ComPortSelectedParameter : ParameterBase
    {
        #region Private Properties 
        /// <summary>
        /// Starts empty, but the constructor always overwrites it, so a null argument leaves the
        /// property null rather than empty.
        /// </summary>
        private string _ComPortNumberSelected = string.Empty;
        #endregion



        #region Public Properties 
        /// <summary>
        /// Port number registered
        /// </summary>
        public string ComPortNumberSelected
        {
            get { return _ComPortNumberSelected; }
            // Internal setter, so code in the same assembly can still replace the value after
            // construction.
            internal set { _ComPortNumberSelected = value; }
        }

        public ComPortSelectedParameter(string comPortNumberSelected)
        {
            ComPortNumberSelected = comPortNumberSelected;
        }
        #endregion
    }
    #endregion
}
