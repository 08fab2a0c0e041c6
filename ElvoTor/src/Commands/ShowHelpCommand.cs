/*
 * Opens the help document for the current language in a document viewer dialog. If no help file
 * exists for the language, it falls back to a fixed file name. The path is passed through a
 * SetupDocumentParameter stored before the viewer opens.
 */
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.Report;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.IO;
using System.Security.Principal;

namespace ElvoTor.Commands
{
    public class ShowHelpCommand : CmdBase
    {
        #region Fields
        /// <summary>
        /// Help file names are built as this prefix, then a language id, then the postfix.
        /// </summary>
        private readonly string helpFilePathPrefix = "ElvoTor_3.1_";
        private readonly string helpFilePathPostfix = ".html";
        #endregion

        #region Constructors
        public ShowHelpCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                //Find html document according to current language
                string fullHtmlHelpFilePath = helpFilePathPrefix + LanguageManager.IDLanguage + helpFilePathPostfix;
                // With a language id of 1031, the name is the prefix plus "1031.html", checked
                // inside the help location. The fallback name built below is not checked for
                // existence.
                if (!File.Exists(Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetHelpLocation(), fullHtmlHelpFilePath)))
                    fullHtmlHelpFilePath = helpFilePathPrefix + 167191 + helpFilePathPostfix;

                // Gets both the combined full path and the bare file name. The help location is
                // resolved again here rather than reused from the check.
                ParameterManager.AddParameter(new SetupDocumentParameter(Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetHelpLocation(), fullHtmlHelpFilePath), fullHtmlHelpFilePath, true, false, true, true, true, true, true, true, true, true, true, true, false, false, false));
                // Impersonate with a zero token makes the thread run as the process identity while
                // the dialog is shown. Disposing the context when the using block ends restores
                // the previous identity.
                using (WindowsIdentity.Impersonate(System.IntPtr.Zero))
                {
                    // The viewer is opened only after the document parameter has been added above.
                    var dialog = ViewManager.ShowViewDialog<Views.Document.ViewDocumentViewer>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(177270));
                }
            };
        }
        #endregion
    }
}
