/*
 * Extends the element identity with a programming mode, an authentication status, a mode byte and
 * a time zone offset, so one object carries both the base identity and these extra values.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// CLIQ API Element Identity Extended class definition
    /// </summary>
    public class CLIQAPIElementIdentityExtended : CLIQAPIElementIdentity
    {
        #region Private Attributes

        private CLIQAPIProgrammingMode m_iProgrammingMode;
        private CLIQAPIAuthenticationStatus m_iAuthenticationStatus;
        /// <summary>
        /// Stored as a byte, so any raw value from 0 to 255 fits and none is checked.
        /// </summary>
        private byte m_iMode;
        /// <summary>
        /// A plain int with no unit conversion or range check applied here.
        /// </summary>
        private int m_iTimeZoneOffset;

        #endregion

        #region Constructors

        /// <summary>
        /// Base fields also stay at their defaults, since the base constructor is parameterless and
        /// sets nothing.
        /// </summary>
        public CLIQAPIElementIdentityExtended()
        { }

        #endregion

        #region Properties

        public CLIQAPIProgrammingMode ProgrammingMode
        {
            get
            {
                return m_iProgrammingMode;
            }

            set
            {
                m_iProgrammingMode = value;
            }
        }

        public CLIQAPIAuthenticationStatus AuthenticationStatus
        {
            get
            {
                return m_iAuthenticationStatus;
            }

            set
            {
                m_iAuthenticationStatus = value;
            }
        }

        public byte Mode
        {
            get
            {
                return m_iMode;
            }

            set
            {
                m_iMode = value;
            }
        }

        public int TimeZoneOffset
        {
            get
            {
                return m_iTimeZoneOffset;
            }

            set
            {
                m_iTimeZoneOffset = value;
            }
        }

        #endregion
    }
}
