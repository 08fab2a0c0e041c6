using System;

namespace ElvoTor.Managers.DBUpdates.Utils
{
    /// <summary>
    /// Represents an attribute that stores information about a DBUpdate-enabled class.
    /// </summary>
    /// <remarks>
    /// This attribute is used with classes derived from DBUpdateBase to provide identification
    /// and documentation information for database update operations.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class)]
    public class DBUpdateInformationAttribute : Attribute
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DBUpdateInformationAttribute class.
        /// </summary>
        /// <param name="_id">An integer value representing the unique identifier for the DBUpdate.</param>
        /// <param name="_description">A string providing a brief description of the DBUpdate operation.</param>
        public DBUpdateInformationAttribute(int _id, string _description)
        {
            this.ID = _id;
            this.Description = _description;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the unique identifier for the DBUpdate operation.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Gets the description of the DBUpdate operation.
        /// </summary>
        public string Description { get; private set; }

        #endregion
    }
}
