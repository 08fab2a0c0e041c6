/*
 * Drives a progress window: setup values are read once from a shared ProgressViewSetupParameter,
 * then text and progress updates arrive as messages from the background work and are filtered by
 * this view's ViewID. DeferredConstructor must run its steps in order, since ShowCloseButton reads
 * AllowCancel, which GetParameters fills in. The Loaded command starts the supplied action on the
 * thread pool, and the cancel command signals the CancellationTokenSource that came with the setup
 * parameter. Dispose unsubscribes the same handlers that RegisterForMessages added.
 */
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.Progress;
using ElvoTor.Parameters.Progress;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.MemoryManagement;
using ElvoTor.ViewModels.Bases;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.General
{
    public class ViewModelProgress : ViewModelBase
    {
        #region Constructors
        public ViewModelProgress() :
            base()
        { }
        #endregion

        #region Private fields
        /// <summary>
        /// Work supplied by the setup parameter; it only runs when LoadedCommand fires, and only if
        /// it is not null.
        /// </summary>
        private Action _TaskToPerform;
        /// <summary>
        /// The same source object handed over in the setup parameter, so cancelling it here is seen
        /// by any code that took a token from it.
        /// </summary>
        private CancellationTokenSource _CancelTokenSource;
        private CancellationToken _CancelToken;
        #endregion

        #region Public properties
        private string _Title = "";
        public string Title
        {
            get => _Title;
            set
            {
                _Title = value;
                Changed(nameof(Title));
            }
        }

        private bool _AllowCancel = false;
        public bool AllowCancel
        {
            get => _AllowCancel;
            set
            {
                _AllowCancel = value;
                Changed(nameof(AllowCancel));
            }
        }

        private string _Text = "";
        public string Text
        {
            get => _Text;
            set
            {
                _Text = value;
                Changed(nameof(Text));
            }
        }

        private string _StepText = "";
        public string StepText
        {
            get => _StepText;
            set
            {
                _StepText = value;
                // Only a non-empty value turns the step line on; an empty value leaves ShowStep as
                // it was, so it is never hidden again here.
                if (value != "") { ShowStep = true; }
                Changed(nameof(StepText));
            }
        }

        private bool _ShowProgress = false;
        public bool ShowProgress
        {
            get => _ShowProgress;
            set
            {
                _ShowProgress = value;
                Changed(nameof(ShowProgress));
            }
        }

        private bool _ShowStep = false;
        public bool ShowStep
        {
            get => _ShowStep;
            set
            {
                _ShowStep = value;
                Changed(nameof(ShowStep));
            }
        }


        private bool _IndeterministicProgress = false;
        public bool IndeterministicProgress
        {
            get => _IndeterministicProgress;
            set
            {
                _IndeterministicProgress = value;
                Changed(nameof(IndeterministicProgress));
            }
        }

        private int _StartProgress = 0;
        public int StartProgress
        {
            get => _StartProgress;
            set
            {
                // The numeric progress values and ProgressText skip notification when the value is
                // unchanged, which avoids redundant UI updates during frequent progress messages.
                if (_StartProgress == value) return;
                _StartProgress = value;
                Changed(nameof(StartProgress));
            }
        }

        private int _EndProgress = 0;
        public int EndProgress
        {
            get => _EndProgress;
            set
            {
                if (_EndProgress == value) return;
                _EndProgress = value;
                Changed(nameof(EndProgress));
            }
        }

        private int _CurrentProgress = 0;
        public int CurrentProgress
        {
            get => _CurrentProgress;
            set
            {
                if (_CurrentProgress == value) return;
                _CurrentProgress = value;
                Changed(nameof(CurrentProgress));
            }
        }

        private string _ProgressText = "";
        public string ProgressText
        {
            get => _ProgressText;
            set
            {
                if (_ProgressText == value) return;
                _ProgressText = value;
                Changed(nameof(ProgressText));
            }
        }
        #endregion

        #region Commands

        private ICommand _LoadedCommand;
        public ICommand LoadedCommand
        {
            get => _LoadedCommand;
            private set => _LoadedCommand = value;
        }

        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get => _CancelCommand;
            private set => _CancelCommand = value;
        }

        #endregion

        #region Constructor functions
        public override void DeferredConstructor()
        {
            // InitializeCommands and GetParameters must come before ShowCloseButton, which reads
            // AllowCancel and ViewID-based parameters, and subscriptions are added last, once the
            // initial values are set.
            InitializeCommands();
            GetParameters();
            ShowCloseButton();
            RegisterForMessages();
        }

        public override void Dispose()
        {
            // Unsubscribing removes the handlers by the same method groups used in
            // RegisterForMessages, so the message manager no longer calls into this disposed
            // instance.
            base.Dispose();
            UnregisterForMessages();

            new MemoryManagement().FlushMemory();
        }

        #region Initialising functions
        private void InitializeCommands()
        {
            LoadedCommand = new RelayCommand(LoadedCommand_Executed);
            CancelCommand = new RelayCommand(CancelCommand_Executed);
        }
        #endregion

        #region Constructor Special functions
        /// <summary>
        /// Get parameters has a limitation that the view must be created AFTER the SetupParameters are set.
        /// If you set the SetupParameter after creating the view, it will not find the parameters!
        /// </summary>
        private void GetParameters()
        {
            // The setup parameter is looked up by type only, not by ViewID, so whichever
            // ProgressViewSetupParameter is stored at that moment is used.
            if (ParameterManager.ExistsParameter<ProgressViewSetupParameter>())
            {
                var parameter = ParameterManager.GetParameter<ProgressViewSetupParameter>();
                Title = parameter.Title;
                AllowCancel = parameter.AllowCancel;
                Text = parameter.Text;
                // Setting StepText through the property also turns on ShowStep when the initial
                // step text is non-empty.
                StepText = parameter.StepText;
                ShowProgress = parameter.ShowProgress;
                IndeterministicProgress = parameter.IndeterministicProgress;
                StartProgress = parameter.StartProgress;
                EndProgress = parameter.EndProgress;
                CurrentProgress = parameter.CurrentProgress;

                _TaskToPerform = parameter.TaskToPerform;
                _CancelTokenSource = parameter.CancelTokenSource;
                // The token is captured once here and later passed to Task.Run in
                // LoadedCommand_Executed.
                _CancelToken = _CancelTokenSource.Token;
            }
            else
            {
                // Without a setup parameter there is no title, task or token to work with, so
                // construction fails rather than showing an empty window.
                throw new Exception("Progress View did not find any SetupParameter so it doesn't know what to do!");
            }
        }

        private void ShowCloseButton() 
        {
            // The close button is only visible when cancelling is allowed.
            CloseVisible = AllowCancel;
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        }
        #endregion

        #region Messaging functions

        private void RegisterForMessages()
        {
            // Every handler below first compares the message's ViewID with this view's ViewID, so
            // several progress views can listen at once and each applies only its own updates.
            MessageManager.Subscribe<ProgressViewChangeTextMessage>(Process_ProgressViewChangeTextMessage);
            MessageManager.Subscribe<ProgressViewChangeTextAndProgressMessage>(Process_ProgressViewChangeTextAndProgressMessage);
            MessageManager.Subscribe<ProgressViewChangeProgressMessage>(Process_ProgressViewChangeProgressMessage);
            MessageManager.Subscribe<ProgressViewChangeProgressBarVisibilityMessage>(Process_ProgressViewChangeProgressBarVisibilityMessage);
            // Exception messages are handled on the UI dispatcher, unlike the text and progress updates.
            MessageManager.Subscribe<ProgressViewExceptionThrownMessage>(Process_ProgressViewExceptionThrownMessage, useForUI: true);
        }

        private void UnregisterForMessages()
        {
            MessageManager.Unsubscribe<ProgressViewChangeTextMessage>(Process_ProgressViewChangeTextMessage);
            MessageManager.Unsubscribe<ProgressViewChangeTextAndProgressMessage>(Process_ProgressViewChangeTextAndProgressMessage);
            MessageManager.Unsubscribe<ProgressViewChangeProgressMessage>(Process_ProgressViewChangeProgressMessage);
            MessageManager.Unsubscribe<ProgressViewChangeProgressBarVisibilityMessage>(Process_ProgressViewChangeProgressBarVisibilityMessage);
            MessageManager.Unsubscribe<ProgressViewExceptionThrownMessage>(Process_ProgressViewExceptionThrownMessage);
        }

        private void Process_ProgressViewExceptionThrownMessage(ProgressViewExceptionThrownMessage message)
        {
            // Messages for other progress views are ignored.
            if (message.ViewID != ViewID) { return; }

            // The view is closed before the exception is thrown again, so the progress window is
            // gone when the exception propagates from the UI dispatcher.
            ViewManager.CloseView(message.ViewID);
            throw message.Exception;
        }

        private void Process_ProgressViewChangeTextMessage(ProgressViewChangeTextMessage message) 
        {
            if (message.ViewID != ViewID) { return; }

            Text = message.NewText;
            // Both texts are replaced; a non-empty step text shows the step line through the
            // StepText setter.
            StepText = message.NewStepText;
        }

        private void Process_ProgressViewChangeTextAndProgressMessage(ProgressViewChangeTextAndProgressMessage message)
        {
            if (message.ViewID != ViewID) { return; }

            Text = message.NewText;
            StartProgress = message.StartProgress;
            EndProgress = message.EndProgress;
            CurrentProgress = message.CurrentProgress;
            // Recomputes the percentage text from the three values just set.
            UpdateProgressText();
        }

        private void Process_ProgressViewChangeProgressMessage(ProgressViewChangeProgressMessage message)
        {
            if (message.ViewID != ViewID) { return; }

            StartProgress = message.StartProgress;
            EndProgress = message.EndProgress;
            CurrentProgress = message.CurrentProgress;
            UpdateProgressText();
        }


        private void Process_ProgressViewChangeProgressBarVisibilityMessage(ProgressViewChangeProgressBarVisibilityMessage message)
        {
            if (message.ViewID != ViewID) { return; }

            // Switching the bar's visibility or mode resets all three values to zero, so
            // UpdateProgressText then reports "Indeterministic".
            ShowProgress = message.ProgressBarVisible;
            IndeterministicProgress = message.UseIndeterministic;
            StartProgress = 0;
            EndProgress = 0;
            CurrentProgress = 0;
            UpdateProgressText();
        }

        #endregion

        #endregion

        #region Event functions

        private void LoadedCommand_Executed(object parameter)
        {
            if (_TaskToPerform != null)
            {
                // Passing the token means the action is skipped if the token is already cancelled
                // before the task starts; once running, the action has to check the token itself
                // to stop. The returned task is not awaited or stored.
                Task task = Task.Run(_TaskToPerform, _CancelToken);
            }
        }

        private void CancelCommand_Executed(object parameter)
        {
            // This only signals cancellation; the view is not closed here, and the running action
            // decides how to react.
            _CancelTokenSource.Cancel();
        }

        #endregion

        #region Special functions

        /// <summary>
        /// Builds the "N% complete" text from StartProgress, EndProgress and CurrentProgress.
        /// </summary>
        private void UpdateProgressText() 
        {
            // A zero range from both ends is treated as having no known total, which is also the
            // state after a visibility message.
            if (StartProgress == 0 && EndProgress == 0)
            {
                ProgressText = "Indeterministic";
                return;
            }

            // With StartProgress 0 and CurrentProgress 0 nothing has been done yet, so the
            // division below is not needed.
            if(StartProgress == 0 && CurrentProgress == 0) 
            {
                ProgressText = "0% complete";
                return;
            }

            int ProgressPercentage = 0;

            // Equal nonzero bounds are reported as 100%, which also keeps the division below from
            // dividing by zero.
            if (EndProgress == StartProgress)
            {
                ProgressPercentage = 100;
            }
            else
            {
                // The division uses 100.0 so it is done in floating point before rounding up; for
                // example StartProgress 0, EndProgress 3 and CurrentProgress 1 give 33.33, which
                // Math.Ceiling turns into 34% complete.
                ProgressPercentage = (int)Math.Ceiling(CurrentProgress * 100.0 / (EndProgress - StartProgress));
            }

            ProgressText = ProgressPercentage.ToString() + "% complete";
        }

        #endregion
    }
}
