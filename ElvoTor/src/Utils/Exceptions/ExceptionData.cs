/*
 * Builds a plain-text report of an exception. The constructor writes its type name, message and
 * stack trace. AddCustomData appends extra lines under a single "## Additional:" heading, and
 * ToString returns all the text written so far.
 */
using System;
using System.Text;

namespace ElvoTor.Utils.Exceptions
{
    public class ExceptionData
    {
        private bool isFirst = false;
        private StringBuilder builder = new StringBuilder();

        public ExceptionData(Exception e)
        {
            AddExceptionInnerData(e);
        }

        public void AddCustomData(string data)
        {
            // The flag starts false and is set after the first call, so the heading is written
            // once, just before the first custom line.
            if (!isFirst)
            {
                StringBuilder line = builder.AppendLine("## Additional:");
            }
            isFirst = true;
            StringBuilder line2 = builder.AppendLine(data);
        }

        /// <summary>
        /// Only the passed exception is written; InnerException is not followed. A null argument
        /// fails at GetType.
        /// </summary>
        private void AddExceptionInnerData(Exception e) 
        {
            StringBuilder line3 = builder.AppendLine("Exception: " + e.GetType().FullName);
            StringBuilder line4 = builder.AppendLine("Message: " + e.Message);
            StringBuilder line5 = builder.AppendLine("StackTrace: " + e.StackTrace);
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }
}
