namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    /// <summary>
    /// Language keys of the cylinder list messages; each key is its own name.
    /// </summary>
    public static class Message
    {
        public const string ms_00040893 = "ms_00040893";
        public const string ms_00040996 = "ms_00040996";
        public const string ms_00041027 = "ms_00041027";
        public const string ms_00041118 = "ms_00041118";
        public const string ms_00041199 = "ms_00041199";
        public const string ms_00041276 = "ms_00041276";
    }
}
