using System;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.MessageDialogs.Types;

namespace WPFInstaller.Managers.MessageDialogs.Interfaces
{
    /// <summary>
    /// Interface that defines the message dialog manager.
    /// </summary>
    public interface IMessageDialogManager : IManagerBase, IDisposable
    {
        #region Methods

        /// <summary>
        /// Shows a message type error and button ok.
        /// </summary>
        void ShowError(string message);

        /// <summary>
        /// Shows a message type information and button ok.
        /// </summary>
        void ShowInformation(string message);

        /// <summary>
        /// Shows a message type information and button cancel - retry.
        /// </summary>
        MessageDialogButtonType ShowInformation_Cancel_Retry(string message);

        /// <summary>
        /// Shows a message type information and button cancel - ok.
        /// </summary>
        MessageDialogButtonType ShowInformation_Cancel_OK(string message);

        /// <summary>
        /// Shows a message type information and button cancel - select.
        /// </summary>
        MessageDialogButtonType ShowInformation_Cancel_Select(string message);

        /// <summary>
        /// Shows a message type question and button ok.
        /// </summary>
        void ShowQuestion(string message);

        /// <summary>
        /// Shows a message type question and button no - yes.
        /// </summary>
        MessageDialogButtonType ShowQuestion_No_Yes(string message);

        /// <summary>
        /// Shows a message type question and button cancel - ok.
        /// </summary>
        MessageDialogButtonType ShowQuestion_Cancel_OK(string message);

        /// <summary>
        /// Shows a message type question and button no - cancel - yes.
        /// </summary>
        MessageDialogButtonType ShowQuestion_No_Cancel_Yes(string message);

        /// <summary>
        /// Shows a message type warning and button ok.
        /// </summary>
        void ShowWarning(string message);

        /// <summary>
        /// Method that shows an exception message and button ok.
        /// </summary>
        void ShowException(Exception e);

        #endregion
    }
}
