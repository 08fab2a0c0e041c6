/*
 * Passes a Telerik RadPdfViewer control in a ParameterBase. Because it is a reference, the
 * receiver works on the same control instance the sender holds.
 */
using ElvoTor.Managers.Parameters.DataModel;
using Telerik.Windows.Controls;

namespace ElvoTor.Parameters.Report
{
    #region Public Class - PdfViewerParameter (Parameter sent from the DocumentViewer with the necessary data)
    /// <summary>
    /// Parameters to be sent from the DocumentViewer to PdfViewer
    /// </summary>
    public class PdfViewerParameter : ParameterBase
    {
        #region Private Properties 
        /// <summary>
        /// Stays null if the constructor receives null.
        /// </summary>
        private RadPdfViewer _RadPdfViewer = null;
        #endregion



        #region Public Properties 
        public RadPdfViewer RadPdfViewer
        {
            get { return _RadPdfViewer; }
            // Internal setter, so code in the same assembly can swap the control after
            // construction.
            internal set { _RadPdfViewer = value; }
        }

        public PdfViewerParameter (RadPdfViewer radPdfViewer)
        {
            RadPdfViewer = radPdfViewer;
        }
        #endregion
    }
    #endregion
}
