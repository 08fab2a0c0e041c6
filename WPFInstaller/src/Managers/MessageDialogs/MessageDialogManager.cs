/*
 * Shows modal message dialogs and reports which button ended them. Each public method makes a
 * string id and stores a ShowMessageDialogParameter under it in the shared parameter manager. It
 * then has the WPF dispatcher run ShowMessageDialog, which opens a ViewMessageDialog for that id.
 * Methods that return a choice then read a MessageDialogResultParameter under the same id and turn
 * Closed into a fallback button. The parameter and view managers are fetched from ServiceLocator
 * on first use and kept afterwards.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.MessageDialogs.DataModel;
using WPFInstaller.Managers.MessageDialogs.Parameters;
using WPFInstaller.Managers.MessageDialogs.Types;
using WPFInstaller.Managers.Parameters.Interfaces;
using WPFInstaller.Managers.Views.Interfaces;
using WPFInstaller.Utils.DependencyInjection;
using WPFInstaller.Views.General;

namespace WPFInstaller.Managers.MessageDialogs
{
    public class MessageDialogManager : ManagerBase, Interfaces.IMessageDialogManager
    {
        /// <summary>
        /// Cached service, filled by the ParameterManager property the first time it is read.
        /// </summary>
        private IParameterManager MParameterManager;
        private IViewManager MViewManager;

        public MessageDialogManager()
        {
        }

        //Parameter
        private IParameterManager ParameterManager
        {
            get
            {
                // The lookup is cached only once it gives a non-null service; a null result is
                // looked up again on the next access.
                if (MParameterManager == null)
                {
                    MParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                }

                return MParameterManager;
            }
        }

        //View
        private IViewManager ViewManager
        {
            get
            {
                // Same lazy lookup as ParameterManager: a null service is fetched again on the
                // next access.
                if (MViewManager == null)
                {
                    MViewManager = ServiceLocator.Current.GetService<IViewManager>();
                }

                return MViewManager;
            }
        }

        //Show Message Dialog: ShowError
        public void ShowError(string message)
        {
            // The id must be created before the parameter is added, because the dialog view finds
            // its request by this same id.
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Error, message,
                new MessageDialogButtons(MessageDialogButtonType.OK)));

            // Dispatcher.Invoke blocks the caller until ShowMessageDialog returns. Called from the
            // UI thread, it runs the delegate directly.
            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
        }

        //Show Message Dialog: ShowInformation
        public void ShowInformation(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Information, message,
                new MessageDialogButtons(MessageDialogButtonType.OK)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
        }

        public MessageDialogButtonType ShowInformation_Cancel_Retry(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Information, message,
                new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.Retry,
                    MessageDialogButtonType.Retry)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
            // The lambda above drops ShowMessageDialog's return value, so the result is read again
            // here by the same id.
            var result = ParameterManager.GetParameter<MessageDialogResultParameter>(id);
            // A Closed result is reported as Cancel, so callers of this method never receive
            // Closed.
            return result.ResultButton == MessageDialogButtonType.Closed
                ? MessageDialogButtonType.Cancel
                : result.ResultButton;
        }

        public MessageDialogButtonType ShowInformation_Cancel_OK(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Information, message,
                new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.OK,
                    MessageDialogButtonType.OK)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
            var result = ParameterManager.GetParameter<MessageDialogResultParameter>(id);
            // For example, if the window is closed without a button click, the result is Closed
            // and the caller gets Cancel.
            return result.ResultButton == MessageDialogButtonType.Closed
                ? MessageDialogButtonType.Cancel
                : result.ResultButton;
        }

        public MessageDialogButtonType ShowInformation_Cancel_Select(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Information, message,
                new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.Select,
                    MessageDialogButtonType.Cancel)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
            var result = ParameterManager.GetParameter<MessageDialogResultParameter>(id);
            // Select is returned only when that button was pressed; Cancel and closing the window
            // both give Cancel.
            return result.ResultButton == MessageDialogButtonType.Closed
                ? MessageDialogButtonType.Cancel
                : result.ResultButton;
        }

        public void ShowQuestion(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Question, message,
                new MessageDialogButtons(MessageDialogButtonType.OK)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
            var result = ParameterManager.GetParameter<MessageDialogResultParameter>(id);
        }

        public MessageDialogButtonType ShowQuestion_No_Yes(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Question, message,
                new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Yes,
                    MessageDialogButtonType.No)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
            var result = ParameterManager.GetParameter<MessageDialogResultParameter>(id);
            // Here Closed falls back to No rather than Cancel.
            return result.ResultButton == MessageDialogButtonType.Closed
                ? MessageDialogButtonType.No
                : result.ResultButton;
        }

        public MessageDialogButtonType ShowQuestion_No_Cancel_Yes(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Question, message,
                new MessageDialogButtons(MessageDialogButtonType.No, MessageDialogButtonType.Cancel,
                    MessageDialogButtonType.Yes, MessageDialogButtonType.No)));

            // Invoke must finish before the result is read, since the result parameter is only
            // looked up once the dialog call has returned.
            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
            var result = ParameterManager.GetParameter<MessageDialogResultParameter>(id);
            // Closed maps to No even though Cancel is among the offered buttons.
            return result.ResultButton == MessageDialogButtonType.Closed
                ? MessageDialogButtonType.No
                : result.ResultButton;
        }

        public MessageDialogButtonType ShowQuestion_Cancel_OK(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Question, message,
                new MessageDialogButtons(MessageDialogButtonType.Cancel, MessageDialogButtonType.OK,
                    MessageDialogButtonType.OK)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
            var result = ParameterManager.GetParameter<MessageDialogResultParameter>(id);
            // Same Closed-to-Cancel mapping as ShowInformation_Cancel_OK; only the dialog type
            // differs.
            return result.ResultButton == MessageDialogButtonType.Closed
                ? MessageDialogButtonType.Cancel
                : result.ResultButton;
        }

        //Show Message Dialog: ShowWarning
        public void ShowWarning(string message)
        {
            var id = GetRandomValue();
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Warning, message,
                new MessageDialogButtons(MessageDialogButtonType.OK)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
            var result = ParameterManager.GetParameter<MessageDialogResultParameter>(id);
        }

        public void ShowException(Exception e)
        {
            var id = GetRandomValue();
            // Exception.ToString gives the exception type, message and stack trace, so the dialog
            // shows all of them rather than only the message.
            ParameterManager.AddParameter(new ShowMessageDialogParameter(id, MessageDialogType.Error, e.ToString(),
                new MessageDialogButtons(MessageDialogButtonType.OK)));

            Application.Current.Dispatcher.Invoke(new Action(() => ShowMessageDialog(id)));
        }

        //Get Random
        private string GetRandomValue()
        {
            // A new Random is created on every call. Next gives a non-negative int below
            // int.MaxValue, and it is returned as decimal text. This text is the key for both the
            // request and the result parameter.
            var rnd = new Random();
            return rnd.Next().ToString();
        }

        //Show Message Dialog
        private MessageDialogButtonType ShowMessageDialog(string componentID)
        {
            // The view is opened with componentID so it can find the ShowMessageDialogParameter
            // stored under that id.
            var mMessageDialog = ViewManager.ShowViewDialog<ViewMessageDialog>(componentID);
            // The existence check is made for any MessageDialogResultParameter, not for this
            // componentID. When none exists, Closed is returned without a lookup by id.
            return !ParameterManager.ExistsParameter<MessageDialogResultParameter>()
                ? MessageDialogButtonType.Closed
                : ParameterManager.GetParameter<MessageDialogResultParameter>(componentID).ResultButton;
        }
    }
}
