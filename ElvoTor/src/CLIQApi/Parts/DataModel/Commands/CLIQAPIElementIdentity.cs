/*
 * Plain mutable holder for an element's identity values with no validation, so each property keeps
 * its type's default until it is assigned.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// CLIQ API Element Identity class definition
    /// </summary>
    public class CLIQAPIElementIdentity
    {
        #region Private Attributes

        private CLIQAPIAACompany m_iAACompany;
        /// <summary>
        /// Null until assigned; nothing checks its length or content.
        /// </summary>
        private string m_iMKS;
        private int m_iUID;
        private int m_iGroup;
        private CLIQAPIFCode m_iFCode;

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor leaves every field at its default, so callers fill the
        /// object through the setters.
        /// </summary>
        public CLIQAPIElementIdentity()
        { }

        #endregion

        #region Properties

        public CLIQAPIAACompany AACompany
        {
            get
            {
                return m_iAACompany;
            }

            set
            {
                m_iAACompany = value;
            }
        }

        public string MKS
        {
            get
            {
                return m_iMKS;
            }

            set
            {
                m_iMKS = value;
            }
        }

        public CLIQAPIFCode FCode
        {
            get
            {
                return m_iFCode;
            }

            set
            {
                m_iFCode = value;
            }
        }

        /// <summary>
        /// Group and UID are plain ints with no range check, so negative values are accepted.
        /// </summary>
        public int Group
        {
            get
            {
                return m_iGroup;
            }

            set
            {
                m_iGroup = value;
            }
        }

        public int UID
        {
            get
            {
                return m_iUID;
            }

            set
            {
                m_iUID = value;
            }
        }

        #endregion
    }
}
