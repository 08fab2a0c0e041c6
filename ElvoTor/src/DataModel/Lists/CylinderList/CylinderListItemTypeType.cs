namespace ElvoTor.DataModel.Lists.CylinderList
{
    public enum CylinderListItemTypeType
    {
        None,
        EM, // Electronic -> Mechanical
        ME, // Mechanical -> Electronic
        MM, // Mechanical -> Mechanical
        EE, // Electronic -> Electronic
        E_, // Electronic -> N/A
        _E, // N/A -> Electronic
        M_, // Mechanical -> N/A,
        _M, // N/A -> Mechanical
        /// <summary>
        /// G is the only member with a single side. The others pair two sides, and an underscore
        /// marks an absent side.
        /// </summary>
        G, // Only has one side
    }
}
