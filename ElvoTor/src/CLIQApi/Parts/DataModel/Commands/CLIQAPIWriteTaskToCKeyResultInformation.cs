/*
 * Pairs the result of writing a task to a C-Key with an integer task mark.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// CLIQ API Write task to C-Key result information class definition
    /// </summary>
    public class CLIQAPIWriteTaskToCKeyResultInformation
    {
        #region Private Attributes

        private int m_iTaskMark;
        private CLIQAPISendCKeyTaskResult m_iResult;

        #endregion

        #region Constructors

        /// <summary>
        /// The only constructor requires both values, so an instance never exists without a result
        /// and a mark, though both setters stay public for later changes.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation (CLIQAPISendCKeyTaskResult result, int taskMark)
        {
            Result = result;
            TaskMark = taskMark;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public int TaskMark
        {
            get
            {
                return m_iTaskMark;
            }

            set
            {
                m_iTaskMark = value;
            }
        }

        public CLIQAPISendCKeyTaskResult Result
        {
            get
            {
                return m_iResult;
            }

            set
            {
                m_iResult = value;
            }
        }

        #endregion
    }
}
