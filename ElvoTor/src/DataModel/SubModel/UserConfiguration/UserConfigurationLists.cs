namespace ElvoTor.DataModel.SubModel.UserConfiguration
{
    /// <summary>
    /// The user's list filters: which lists show all items, and the lockchart and key list
    /// state/structure filters.
    /// </summary>
    public class UserConfigurationLists
    {
        public bool KeyListShowAll { get; set; }

        public bool CylinderListShowAll { get; set; }

        public bool LockchartShowAll { get; set; }

        public bool LockchartShowOnlyElectronic { get; set; }

        public bool PersonListShowAll { get; set; }

        public bool RemoteListShowAll { get; set; }

        public int LockchartShowStates { get; set; }

        public int LockchartShowStructure { get; set; }

        public int KeyListShowStructure { get; set; }
    }
}
