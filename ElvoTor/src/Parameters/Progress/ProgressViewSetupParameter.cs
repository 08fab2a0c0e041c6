/*
 * Bundles the settings for a progress view: the title, the text, whether cancel is allowed, the
 * action to run and the CancellationTokenSource that action can observe. The three constructors
 * choose the progress mode. The first hides the progress display, the other two turn it on, and
 * only the last sets a numeric range and position. All properties are get-only, so every value is
 * fixed once the object is built.
 */
using ElvoTor.Managers.Parameters.DataModel;
using System;
using System.Threading;

namespace ElvoTor.Parameters.Progress
{
    public class ProgressViewSetupParameter : ParameterBase
    {
        /// <summary>
        /// IndeterministicProgress stays false and the range keeps its defaults of 0 to 100.
        /// </summary>
        public ProgressViewSetupParameter(string title, bool allowCancel, string text, Action taskToPerform, CancellationTokenSource cancelTokenSource)
        {
            Title = title;
            ShowProgress = false;
            AllowCancel = allowCancel;
            Text = text;
            TaskToPerform = taskToPerform;
            CancelTokenSource = cancelTokenSource;
        }

        /// <summary>
        /// The range keeps its defaults of start 0, end 100 and current 0, so a determinate bar
        /// shown from here starts empty.
        /// </summary>
        public ProgressViewSetupParameter(string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress, CancellationTokenSource cancelTokenSource)
        {
            Title = title;

            AllowCancel = allowCancel;
            Text = text;
            TaskToPerform = taskToPerform;
            ShowProgress = true;
            IndeterministicProgress = indeterministicProgress;
            CancelTokenSource = cancelTokenSource;
        }
        /// <summary>
        /// No check ties the three numbers together; for example, start 0, end 50 and current 10
        /// are stored exactly as given.
        /// </summary>
        public ProgressViewSetupParameter(string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress, int startProgress, int endProgress, int currentProgress, CancellationTokenSource cancelTokenSource)
        {
            Title = title;

            AllowCancel = allowCancel;
            Text = text;
            TaskToPerform = taskToPerform;
            ShowProgress = true;
            IndeterministicProgress = indeterministicProgress;
            StartProgress = startProgress;
            EndProgress = endProgress;
            CurrentProgress = currentProgress;
            CancelTokenSource = cancelTokenSource;
        }

        #region Properties

        public string Title { get; } = "";
        public bool AllowCancel { get; }
        public string Text { get; } = "";
        /// <summary>
        /// No constructor assigns StepText, so it always stays the empty string.
        /// </summary>
        public string StepText { get; } = "";
        public Action TaskToPerform { get; }
        public bool ShowProgress { get; }
        public bool IndeterministicProgress { get; }
        public int StartProgress { get; }
        public int EndProgress { get; } = 100;
        public int CurrentProgress { get; }

        public CancellationTokenSource CancelTokenSource { get; }

        #endregion Properties
    }
}
