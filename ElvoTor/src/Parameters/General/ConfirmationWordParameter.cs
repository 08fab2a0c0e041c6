/*
 * Carries one word string in a ParameterBase. The single constructor fills it through the internal
 * setter.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.General
{
    #region Public Class - ConfirmationWordParameter (Parameter to be sent to the Confirmation Dialog and used for confirmation word)
    /// <summary>
    /// Parameter carrying the word to be confirmed
    /// </summary>
    public class ConfirmationWordParameter : ParameterBase
    {
        #region Private Properties 
        /// <summary>
        /// The constructor always overwrites this default, so passing null yields a null Word, not
        /// an empty one.
        /// </summary>
        private string _Word = string.Empty;
        #endregion



        #region Public Properties 
        /// <summary>
        /// Confirmation word
        /// </summary>
        public string Word
        {
            get { return _Word; }
            // Internal setter, so code in the same assembly can change Word after construction.
            internal set { _Word = value; }
        }

        public ConfirmationWordParameter(string word)
        {
            Word = word;
        }
        #endregion
    }
    #endregion
}
