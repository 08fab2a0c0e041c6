/*
 * Returns an SGUFIImportContext as a ParameterBase result. The context is assigned once by the
 * constructor and can't be reassigned, because the setter is private.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    public class ParseA2BFileResultParameter : ParameterBase
    {
        #region Private Properties 
        /// <summary>
        /// Stays null if the constructor is given null.
        /// </summary>
        private SGUFIImportContext _ImportContext = null;
        #endregion

        #region Public Properties 
        /// <summary>
        /// SGUFI Import Context
        /// </summary>
        public SGUFIImportContext ImportContext
        {
            get { return _ImportContext; }
            private set { _ImportContext = value; }
        }
        #endregion

        public ParseA2BFileResultParameter(SGUFIImportContext importContext)
        {
            ImportContext = importContext;
        }
    }
}
