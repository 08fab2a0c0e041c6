/*
 * Collects an exception's type, message and stack trace as text, then lets callers append extra
 * lines after a one-time separator; ToString returns everything gathered so far.
 */
using System;
using System.Text;

namespace WPFInstaller.Utils.Exceptions
{
    public class ExceptionData
    {
        /// <summary>
        /// Set by the first AddCustomData call, so the separator is written only once, just before
        /// the first custom line.
        /// </summary>
        private bool _customMessagesWereAdded = false;
        private StringBuilder _generatedMessages = new StringBuilder();

        public ExceptionData(Exception exception)
        {
            AddExceptionData(exception);
        }

        public void AddCustomData(string data)
        {
            if (!_customMessagesWereAdded)
                _generatedMessages.AppendLine(Environment.NewLine + "------Environment.NewLine------" + Environment.NewLine);

            _customMessagesWereAdded = true;
            _generatedMessages.AppendLine(data);
        }

        public override string ToString()
        {
            return _generatedMessages.ToString();
        }

        void AddExceptionData(Exception ex)
        {
            _generatedMessages.AppendLine("Type: " + ex.GetType().FullName);
            _generatedMessages.AppendLine("Message: " + ex.Message);
            _generatedMessages.AppendLine("Stack trace: " + ex.StackTrace);
        }
    }
}
