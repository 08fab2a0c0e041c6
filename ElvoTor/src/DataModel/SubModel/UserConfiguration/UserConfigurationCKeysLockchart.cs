namespace ElvoTor.DataModel.SubModel.UserConfiguration
{
    /// <summary>
    /// How the user left the C-Key lockchart view: header, splitters, zoom and orientation.
    /// </summary>
    public class UserConfigurationCKeysLockchart
    {
        public bool HeaderExpanded { get; set; }

        public double SplitterLeft { get; set; }

        public double SplitterTop { get; set; }

        public int ZoomValue { get; set; }

        public bool Flipped { get; set; }
    }
}
