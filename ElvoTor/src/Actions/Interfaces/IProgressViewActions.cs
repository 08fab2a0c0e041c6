/*
 * Declares progress views keyed by a string viewID, which every other method takes to address the
 * same view.
 */
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface IProgressViewActions
    {
        /// <summary>
        /// Successive overloads add an indeterminate-progress flag, then start, end and current
        /// progress values.
        /// </summary>
        void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform);
        void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress);
        void ShowProgressView(string viewID, string title, bool allowCancel, string text, Action taskToPerform, bool indeterministicProgress, int startProgress, int endProgress, int currentProgress);
        void ShowProgressViewSimple(string viewID, string title, string text, Action taskToPerform);
        void CloseViewProgress(string viewID);

        /// <summary>
        /// Cancellation is split into querying, requesting, forcing and a conditional
        /// CancelIfNeeded. ThrowProgressException passes an exception for the view with the given
        /// id.
        /// </summary>
        void ThrowProgressException(string viewID, Exception exception);

        bool IsCancelRequested(string viewID);

        void Cancel(string viewID);

        void ForceCancel(string viewID);

        void CancelIfNeeded(string viewID);

        /// <summary>
        /// newStepText defaults to an empty string.
        /// </summary>
        void SetProgressViewText(string viewID, string newText, string newStepText = "");

        void SetProgressViewBarMode(string viewID, bool progressBarVisible, bool useIndeterministicProgressBar);
        void SetProgressViewTextAndProgressBarData(string viewID, string newText, int startProgress, int endProgress, int currentProgress);

        void SetProgressViewProgressBarData(string viewID, int startProgress, int endProgress, int currentProgress);
    }
}
