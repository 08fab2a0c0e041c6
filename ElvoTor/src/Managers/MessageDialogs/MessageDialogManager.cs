/*
 * Shows modal message dialogs of several kinds (error, information, question, warning, fixed texts
 * and exceptions) and returns the button the user chose where the caller needs it. Each public
 * method follows the same steps: it makes a random key and stores a ShowMessageDialogParameter
 * under it with the dialog type, text and buttons. It then shows ViewMessageDialog on the WPF UI
 * thread through the view manager, passing that key. Where a result is returned, it reads the
 * MessageDialogResultParameter stored under the same key. A Closed result is turned into a
 * method-specific fallback button.
 */
using System;
using System.Linq;
using System.Windows;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.DataModel;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Parameters;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Types.Others;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.General;

namespace ElvoTor.Managers.MessageDialogs;

public class MessageDialogManager(
    ) : ManagerBase(), IMessageDialogManager
{
    /// <summary>
    /// Backing fields for the three services. They stay null until the matching property below is
    /// first read.
    /// </summary>
    private IParameterManager? _parameterManager;
    private IViewManager? _viewManager;
    private ILanguageManager? _languageManager;

    /// <summary>
    /// Resolved from the service locator on first use and cached, not taken through the
    /// constructor. The service only has to be registered by the time a dialog is first shown. The
    /// null-forgiving operator means a missing registration is not reported here.
    /// </summary>
    private IParameterManager ParameterManager => _parameterManager ??= ServiceLocator.Current.GetService<IParameterManager>()!;
    private IViewManager ViewManager => _viewManager ??= ServiceLocator.Current.GetService<IViewManager>()!;
    private ILanguageManager LanguageManager => _languageManager ??= ServiceLocator.Current.GetService<ILanguageManager>()!;





    #region ShowError

    /// <summary>
    /// Fire-and-forget error dialog with a single OK button. Unlike the returning overloads, it
    /// never reads a result parameter back.
    /// </summary>
    public void ShowError(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Error, message,
            new MessageDialogButtons(MessageDialogButtonType.OK)));

        // Dispatcher.Invoke runs the delegate on the UI thread and blocks the calling thread until
        // it finishes. Callers on background threads can therefore use this method, and the dialog
        // view is always created on the dispatcher thread.
        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));
    }
    #endregion ShowError





    #region ShowInformation

    public void ShowInformation(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Information, message,
            new MessageDialogButtons(MessageDialogButtonType.OK)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));
    }

    /// <summary>
    /// Same dialog as the plain ShowInformation, but it also passes a HiddenShortcut in the
    /// parameter and returns the chosen button. Closed becomes Cancel, even though Cancel is not
    /// among the offered buttons.
    /// </summary>
    public MessageDialogButtonType ShowInformation(string message, HiddenShortcut hiddenShortcut)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Information, message,
            new MessageDialogButtons(MessageDialogButtonType.OK), hiddenShortcut));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        // Reads the result under the same key that was used to store the request. The read depends
        // on the dialog having stored its MessageDialogResultParameter by the time
        // Dispatcher.Invoke returns.
        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        // Closing the window is not passed on as Closed. For example, if the user closes the
        // dialog with the window's close control, ResultButton is Closed and the caller receives
        // Cancel, so callers only compare against real button values.
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.Cancel 
            : result.ResultButton;
    }

    /// <summary>
    /// Cancel and Retry buttons. Any result other than Closed is returned unchanged; Closed maps to
    /// Cancel.
    /// </summary>
    public MessageDialogButtonType ShowInformation_Cancel_Retry(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Information, message,
            new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.Retry, MessageDialogButtonType.Retry)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.Cancel 
            : result.ResultButton;
    }

    public MessageDialogButtonType ShowInformation_Cancel_OK(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Information, message,
            new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.OK, MessageDialogButtonType.OK)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.Cancel 
            : result.ResultButton;
    }

    /// <summary>
    /// No/Yes information dialog. Here Closed maps to No rather than Cancel, so a dismissed dialog
    /// reads as a refusal.
    /// </summary>
    public MessageDialogButtonType ShowInformation_No_Yes(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Information, message,
            new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Yes, MessageDialogButtonType.No)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.No 
            : result.ResultButton;
    }

    /// <summary>
    /// Only a Select button is offered. Closed also maps to Select, so this method can only return
    /// Select or whatever other value the dialog stored.
    /// </summary>
    public MessageDialogButtonType ShowInformation_Select(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Information, message,
            new MessageDialogButtons(MessageDialogButtonType.Select)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.Select 
            : result.ResultButton;
    }

    /// <summary>
    /// Cancel and Select buttons; dismissing the window yields Cancel.
    /// </summary>
    public MessageDialogButtonType ShowInformation_Cancel_Select(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Information, message,
            new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.Select, MessageDialogButtonType.Cancel)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.Cancel 
            : result.ResultButton;
    }

    /// <summary>
    /// Three-way choice built with four button arguments. Closed maps to No, not to Cancel, so
    /// closing the window differs from pressing Cancel.
    /// </summary>
    public MessageDialogButtonType ShowInformation_No_Cancel_Yes(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Information, message,
            new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Cancel, MessageDialogButtonType.Yes, MessageDialogButtonType.No)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.No 
            : result.ResultButton;
    }
    #endregion ShowInformation





    #region ShowQuestion

    /// <summary>
    /// Question-styled dialog with only OK. The result parameter is read into a local that is not
    /// returned, so the method returns nothing to the caller.
    /// </summary>
    public void ShowQuestion(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Question, message,
            new MessageDialogButtons(MessageDialogButtonType.OK)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
    }

    /// <summary>
    /// Same button set and Closed-to-No fallback as ShowInformation_No_Yes, but with the Question
    /// dialog type.
    /// </summary>
    public MessageDialogButtonType ShowQuestion_No_Yes(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Question, message,
            new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Yes, MessageDialogButtonType.No)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.No 
            : result.ResultButton;
    }

    /// <summary>
    /// Question variant of the No/Cancel/Yes dialog; a closed window again returns No.
    /// </summary>
    public MessageDialogButtonType ShowQuestion_No_Cancel_Yes(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Question, message,
            new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Cancel, MessageDialogButtonType.Yes, MessageDialogButtonType.No)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.No 
            : result.ResultButton;
    }

    /// <summary>
    /// Question variant with Cancel and OK; a closed window returns Cancel.
    /// </summary>
    public MessageDialogButtonType ShowQuestion_Cancel_OK(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Question, message,
            new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.OK, MessageDialogButtonType.OK)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.Cancel 
            : result.ResultButton;
    }
    #endregion ShowQuestion





    #region ShowWarning

    /// <summary>
    /// Warning dialog with OK only. Like ShowQuestion, it reads the result parameter but returns
    /// nothing.
    /// </summary>
    public void ShowWarning(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Warning, message,
            new MessageDialogButtons(MessageDialogButtonType.OK)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
    }
    #endregion ShowWarning





    #region ShowMessageBox

    /// <summary>
    /// Text comes from the language manager by key, not from the caller, so the message follows the
    /// current language.
    /// </summary>
    public void ShowUnderConstruction()
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.UnderConstruction, LanguageManager["45007007"], 
            new MessageDialogButtons(MessageDialogButtonType.OK)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));
    }

    public void ShowReadOnlyMode()
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        // Chooses between two language keys depending on whether an authenticated key is present
        // in the program context. The dialog type is ReadOnlyMode in both branches.
        if (Context.ProgramContext.Current.Authentication.AuthenticatedCKey != null)
        {
            ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.ReadOnlyMode, LanguageManager["45007092"], 
                new MessageDialogButtons(MessageDialogButtonType.OK)));
        }
        else
        {
            ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.ReadOnlyMode, LanguageManager["45007093"], 
                new MessageDialogButtons(MessageDialogButtonType.OK)));
        }
        
        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));
    }

    /// <summary>
    /// Uses the ReadOnlyMode dialog type and the same language key as the unauthenticated branch of
    /// ShowReadOnlyMode, so both paths show the same text.
    /// </summary>
    public void ShowNotEnoughRights()
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.ReadOnlyMode, LanguageManager["45007093"], 
            new MessageDialogButtons(MessageDialogButtonType.OK)));
        
        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));
    }

    public void ShowException(Exception e)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        // Exception.ToString() includes the exception type, message, inner exceptions and stack
        // trace. The dialog therefore shows the full diagnostic text rather than only e.Message.
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.Error, e.ToString(),
            new MessageDialogButtons(MessageDialogButtonType.OK)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));
    }
    #endregion ShowMessageBox

    #region ShowQuestion_Schedule

    /// <summary>
    /// Custom buttons KeepSchedule and UpdateFromKey with the ScheduleMismatch type. Closing the
    /// window returns KeepSchedule, so dismissing the dialog leaves the schedule as it is instead
    /// of updating it.
    /// </summary>
    public MessageDialogButtonType ShowQuestion_Schedule(string message)
    {
        string parameterUniqueName = this.GetParameterUniqueName();
        ParameterManager.AddParameter(new ShowMessageDialogParameter(parameterUniqueName, MessageDialogType.ScheduleMismatch, message,
            new MessageDialogButtons(MessageDialogButtonType.KeepSchedule, MessageDialogButtonType.UpdateFromKey, MessageDialogButtonType.KeepSchedule)));

        Application.Current.Dispatcher.Invoke(()
            => ShowMessageDialog(parameterUniqueName));

        var result = ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUniqueName);
        return result.ResultButton == MessageDialogButtonType.Closed 
            ? MessageDialogButtonType.KeepSchedule 
            : result.ResultButton;
    }
    #endregion ShowQuestion_Schedule

    #region Private Functions

    /// <summary>
    /// Builds the key that links the request parameter, the dialog view and the result parameter. A
    /// new Random is created on each call and Next() gives a non-negative int below int.MaxValue,
    /// for example 1834567 becomes "1834567". Nothing here checks the key against keys already
    /// stored.
    /// </summary>
    private string GetParameterUniqueName()
    {
        var random = new Random();
        return random.Next().ToString();
    }

    /// <summary>
    /// Runs on the UI thread inside Dispatcher.Invoke. The view manager gets the key so the dialog
    /// can look up its ShowMessageDialogParameter. The public methods ignore this return value and
    /// read the result parameter themselves.
    /// </summary>
    private MessageDialogButtonType ShowMessageDialog(string parameterUnqiueName)
    {
        ViewMessageDialog messageDialog = this.ViewManager.ShowViewDialog<ViewMessageDialog>(parameterUnqiueName);

        // If the parameter manager reports a MessageDialogResultParameter, the button stored under
        // this key is returned. Otherwise the dialog counts as closed without a choice and Closed
        // is returned.
        return ParameterManager.ExistsParameter<MessageDialogResultParameter>()
            ? ParameterManager.GetParameter<MessageDialogResultParameter>(parameterUnqiueName).ResultButton 
            : MessageDialogButtonType.Closed;
    }
    #endregion Private Functions
}
