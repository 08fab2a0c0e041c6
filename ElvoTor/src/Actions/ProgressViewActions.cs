/*
 * Opens, updates and closes progress views keyed by a view ID, and keeps one cancellation token
 * source per ID. Each show method runs on the UI dispatcher, replaces any earlier token source for
 * that ID, and passes setup data, including that source, to the view through the parameter manager
 * before showing it. Text and progress updates are not applied to the view here; they go through
 * the message manager as messages carrying the view ID. Work code polls IsCancelRequested or calls
 * CancelIfNeeded, and CloseViewProgress closes the view and disposes its token source.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Messages.Progress;
using ElvoTor.Parameters.Progress;
using ElvoTor.Views.General;

namespace ElvoTor.Actions
{
    public class ProgressViewActions : ActionsBase, IProgressViewActions
    {
        #region Attributes

        /// <summary>
        /// Holds at most one source per view ID. SetCancelationToken replaces an entry, and only
        /// CloseViewProgress removes one, and only when the view still exists.
        /// </summary>
        private Dictionary<string, CancellationTokenSource> cancelationTokenDict = new Dictionary<string, CancellationTokenSource>();

        #endregion

        #region Methods

        public void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform)
        {
            // Dispatcher.Invoke waits for the delegate to finish, so with the dialog form this
            // call returns only after the view has closed.
            App.Current.Dispatcher.Invoke(
                delegate
                {
                    // The source is stored before the parameter is built, so the view gets the
                    // same source that ForceCancel and IsCancelRequested later look up by ID.
                    this.SetCancelationToken(viewID, new CancellationTokenSource());
                    ProgressViewSetupParameter param = new ProgressViewSetupParameter(title, allowCancel, text, taskToPerform, this.GetCancelationToken(viewID));

                    this.ParameterManager.AddParameter(param);

                    ViewProgress view = this.ViewManager.ShowViewDialog<ViewProgress>(viewID);
                });
        }

        public void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress)
        {
            App.Current.Dispatcher.Invoke(
                delegate
                {
                    this.SetCancelationToken(viewID, new CancellationTokenSource());
                    ProgressViewSetupParameter param = new ProgressViewSetupParameter(title, allowCancel, text, taskToPerform, indeterministicProgress, this.GetCancelationToken(viewID));

                    this.ParameterManager.AddParameter(param);

                    // With no task to run, the caller does the work and closes the view, so it is
                    // not modal.
                    ViewProgress view = taskToPerform == null ? this.ViewManager.ShowView<ViewProgress>(viewID) : this.ViewManager.ShowViewDialog<ViewProgress>(viewID);
                });
        }

        public void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress, int startProgress, int endProgress, int currentProgress)
        {
            App.Current.Dispatcher.Invoke(
                delegate
                {
                    this.SetCancelationToken(viewID, new CancellationTokenSource());
                    ProgressViewSetupParameter param = new ProgressViewSetupParameter(title, allowCancel, text, taskToPerform, indeterministicProgress, startProgress, endProgress, currentProgress, this.GetCancelationToken(viewID));

                    this.ParameterManager.AddParameter(param);

                    ViewProgress view = this.ViewManager.ShowViewDialog<ViewProgress>(viewID);
                });
        }

        public void ShowProgressViewSimple(string viewID, string title, string text, Action taskToPerform)
        {
            App.Current.Dispatcher.Invoke(
                delegate
                {
                    this.SetCancelationToken(viewID, new CancellationTokenSource());
                    // The simple view never allows cancelling and never uses an indeterminate bar.
                    ProgressViewSetupParameter param = new ProgressViewSetupParameter(title, false, text, taskToPerform, false, this.GetCancelationToken(viewID));

                    this.ParameterManager.AddParameter(param);

                    // An open view with the same ID is closed so the new one replaces it. This
                    // close does not touch the token dictionary, because the new source is already
                    // stored above.
                    if (this.ViewManager.ExistsView(viewID))
                    {
                        this.ViewManager.CloseView(viewID);
                    }

                    // Shown without a dialog, so the dispatcher call returns straight after
                    // opening.
                    ViewProgressCopyPaste view = this.ViewManager.ShowView<ViewProgressCopyPaste>(viewID);
                });
        }

        public void CloseViewProgress(string viewID)
        {
            App.Current.Dispatcher.Invoke(
                delegate
                {
                    // The source is removed and disposed only when the view still exists. If the
                    // view is already gone, the entry stays until the next show for that ID
                    // replaces it.
                    if (this.ViewManager.ExistsView(viewID))
                    {
                        this.ViewManager.CloseView(viewID);

                        if (this.cancelationTokenDict.TryGetValue(viewID, out CancellationTokenSource source))
                        {
                            bool removed = this.cancelationTokenDict.Remove(viewID);
                            source.Dispose();
                        }
                    }
                });
        }

        /// <summary>
        /// Returns false for an ID with no entry, including after CloseViewProgress has removed it.
        /// </summary>
        public bool IsCancelRequested(string viewID)
        {
            if (this.cancelationTokenDict.TryGetValue(viewID, out CancellationTokenSource source))
            {
                return source.IsCancellationRequested;
            }

            return false;
        }

        /// <summary>
        /// Throws OperationCanceledException only if cancellation has already been requested on the
        /// source; otherwise, or for an unknown ID, it does nothing.
        /// </summary>
        public void Cancel(string viewID)
        {
            if (this.cancelationTokenDict.TryGetValue(viewID, out CancellationTokenSource source))
            {
                source.Token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Marks the source cancelled, so IsCancelRequested then returns true and Cancel throws for
        /// this ID.
        /// </summary>
        public void ForceCancel(string viewID)
        {
            if (this.cancelationTokenDict.TryGetValue(viewID, out CancellationTokenSource source))
            {
                source.Cancel();
            }
        }

        public void CancelIfNeeded(string viewID)
        {
            if (this.IsCancelRequested(viewID))
            {
                this.Cancel(viewID);
            }
        }

        public void ThrowProgressException(string viewID, Exception exception)
        {
            // The exception is not thrown here; it is packed with the view ID into a message for
            // the message manager.
            this.MessageManager.Process<ProgressViewExceptionThrownMessage>(new ProgressViewExceptionThrownMessage(viewID, exception));
        }

        /// <summary>
        /// newStepText defaults to an empty string when only the main text changes.
        /// </summary>
        public void SetProgressViewText(string viewID, string newText, string newStepText = "")
        {
            this.MessageManager.Process<ProgressViewChangeTextMessage>(new ProgressViewChangeTextMessage(viewID, newText, newStepText));
        }

        public void SetProgressViewBarMode(string viewID, bool progressBarVisible, bool useIndeterministicProgressBar)
        {
            this.MessageManager.Process<ProgressViewChangeProgressBarVisibilityMessage>(new ProgressViewChangeProgressBarVisibilityMessage(viewID, progressBarVisible, useIndeterministicProgressBar));
        }

        public void SetProgressViewTextAndProgressBarData(string viewID, string newText, int startProgress, int endProgress, int currentProgress)
        {
            this.MessageManager.Process<ProgressViewChangeTextAndProgressMessage>(new ProgressViewChangeTextAndProgressMessage(viewID, newText, startProgress, endProgress, currentProgress));
        }

        public void SetProgressViewProgressBarData(string viewID, int startProgress, int endProgress, int currentProgress)
        {
            this.MessageManager.Process<ProgressViewChangeProgressMessage>(new ProgressViewChangeProgressMessage(viewID, startProgress, endProgress, currentProgress));
        }

        /// <summary>
        /// Any earlier source for the ID is removed and disposed before the new one is added,
        /// because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private void SetCancelationToken(string viewID, CancellationTokenSource tokenSource)
        {
            if (this.cancelationTokenDict.TryGetValue(viewID, out CancellationTokenSource source))
            {
                bool removed = this.cancelationTokenDict.Remove(viewID);
                if (source != null)
                {
                    source.Dispose();
                }
            }

            this.cancelationTokenDict.Add(viewID, tokenSource);
        }

        /// <summary>
        /// Returns null if the ID has no entry. The show methods always call SetCancelationToken
        /// first, so they always get a source.
        /// </summary>
        private CancellationTokenSource GetCancelationToken(string viewID)
        {
            this.cancelationTokenDict.TryGetValue(viewID, out CancellationTokenSource source);

            return source;
        }

        #endregion
    }
}
