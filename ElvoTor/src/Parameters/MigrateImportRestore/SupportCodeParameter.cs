/*
 * Carries a single bool flag named Correct in a ParameterBase. The constructor sets it, and the
 * internal setter lets code in the same assembly change it later.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    public class SupportCodeParameter : ParameterBase
    {
        #region Private Properties 
        private bool _Correct = false;
        #endregion

        #region Public Properties 
        /// <summary>
        /// Whether the support code is correct
        /// </summary>
        public bool Correct
        {
            get { return _Correct; }
            internal set { _Correct = value; }
        }
        #endregion

        public SupportCodeParameter(bool correct)
        {
            Correct = correct;
        }
    }
}
