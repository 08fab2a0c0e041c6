/*
 * Carries two byte arrays for an authentication request: the authentication data and a second
 * random number.
 */
using System;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// CLIQ API Request Authentication Data class definition
    /// </summary>
    public class CLIQAPIRequestAuthenticationData
    {
        #region Private Attributes

        private Byte[] m_iAuthData;
        private Byte[] m_iRand2;

        #endregion

        #region Constructors

        public CLIQAPIRequestAuthenticationData()
        { }

        #endregion

        #region Properties

        public Byte[] AuthenticationData
        {
            get
            {
                return m_iAuthData;
            }

            // The array reference is stored as given, not copied, so later changes to the caller's
            // array show through this property; both arrays are null until set.
            set
            {
                m_iAuthData = value;
            }
        }

        public Byte[] RandomNumber2
        {
            get
            {
                return m_iRand2;
            }

            set
            {
                m_iRand2 = value;
            }
        }

        #endregion
    }
}
