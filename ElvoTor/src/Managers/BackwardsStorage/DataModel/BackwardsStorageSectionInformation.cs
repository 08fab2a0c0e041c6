namespace ElvoTor.Managers.BackwardsStorage.DataModel
{
    /// <summary>
    /// Defines a section information
    /// </summary>
    public class BackwardsStorageSectionInformation
    {
        #region Constructor
        /// <summary>
        /// Default constructor of class BackwardsStorageSectionInformation
        /// </summary>
        public BackwardsStorageSectionInformation()
        {
            // Empty name and -1 versions mark a section whose information has not been filled in
            // yet.
            Name = "";
            MajorVersion = -1;
            MinorVersion = -1;
            // Sections are single entries by default; set this flag for sections that hold a list
            // of items.
            IsList = false;
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Name of the section
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Major version of the section
        /// </summary>
        public int MajorVersion { get; set; }
        /// <summary>
        /// Minor version of the section
        /// </summary>
        public int MinorVersion { get; set; }
        /// <summary>
        /// Flag to determine if this section is a list of items
        /// </summary>
        public bool IsList { get; set; }
        #endregion
    }
}
