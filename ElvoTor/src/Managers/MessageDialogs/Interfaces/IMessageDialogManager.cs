/*
 * Declares the prompts for errors, information, questions and warnings, plus fixed notices for
 * unfinished features, read-only mode, missing rights and exceptions. Methods returning void only
 * show a message. The others return a MessageDialogButtonType, and their suffix names buttons, as
 * in ShowQuestion_No_Cancel_Yes.
 */
using System;
using System.Windows;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Types.Others;

namespace ElvoTor.Managers.MessageDialogs.Interfaces
{
    public interface IMessageDialogManager: IManagerBase
    {
        void ShowError(string message);

        void ShowInformation(string message);
        /// <summary>
        /// Unlike the plain ShowInformation above, this overload takes a HiddenShortcut and returns
        /// a MessageDialogButtonType.
        /// </summary>
        MessageDialogButtonType ShowInformation(string message, HiddenShortcut hiddenShortcut);
        MessageDialogButtonType ShowInformation_Cancel_Retry(string message);
        MessageDialogButtonType ShowInformation_Cancel_OK(string message);
        MessageDialogButtonType ShowInformation_No_Yes(string message);
        MessageDialogButtonType ShowInformation_Select(string message);
        MessageDialogButtonType ShowInformation_Cancel_Select(string message);
        MessageDialogButtonType ShowInformation_No_Cancel_Yes(string message);

        void ShowQuestion(string message);
        MessageDialogButtonType ShowQuestion_No_Yes(string message);
        MessageDialogButtonType ShowQuestion_Cancel_OK(string message);
        MessageDialogButtonType ShowQuestion_No_Cancel_Yes(string message);
        MessageDialogButtonType ShowQuestion_Schedule(string message);

        void ShowWarning(string message);

        void ShowUnderConstruction();
        void ShowReadOnlyMode();
        void ShowNotEnoughRights();
        void ShowException(Exception e);
    }
}
