namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Property names of the data model, as the list items raise them in change notifications and
    /// match them in validation.
    /// </summary>
    public static class Strings
    {
        public const string DataModel_Name = "Name";
        public const string DataModel_SecondName = "SecondName";
        public const string DataModel_Marking = "Marking";
        public const string DataModel_AltMarking = "AltMarking";
        public const string DataModel_Lists_NodeState = "NodeState";
        public const string DataModel_Lists_ClickNodeCommand = "ClickNodeCommand";
        public const string DataModel_SubModel_Color = "Color";
        public const string DataModel_SubModel_LengthA = "LengthA";
        public const string DataModel_SubModel_LengthB = "LengthB";
        public const string DataModel_SubModel_ArticleNumber = "ArticleNumber";
    }
}
