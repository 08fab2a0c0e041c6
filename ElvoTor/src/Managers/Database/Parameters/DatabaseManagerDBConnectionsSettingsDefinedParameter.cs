using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Parameters.DataModel;


namespace ElvoTor.Managers.Database.Parameters
{
    /// <summary>
    /// Class that represents the database manager DBConnections settings defined parameter
    /// </summary>
    public class DatabaseManagerDBConnectionsSettingsDefinedParameter : ParameterBase
    {
        #region Private Members
        /// <summary>
        /// Holds the connection information exactly as passed in, which may be null. The parameter
        /// only carries the value and exposes it read-only.
        /// </summary>
        private DatabaseConnectionInformation m_DBConnectionInformation;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dbConnectionInfo">Database connection information</param>
        public DatabaseManagerDBConnectionsSettingsDefinedParameter(DatabaseConnectionInformation dbConnectionInfo)
        {
            m_DBConnectionInformation = dbConnectionInfo;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Retrieves the dbConnection info
        /// </summary>
        public DatabaseConnectionInformation DBConnectionInformation
        {
            get { return m_DBConnectionInformation; }
        }
        #endregion
    }
}
