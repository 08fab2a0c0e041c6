namespace ElvoTor.UIModel.Columns
{
    public enum ColumnsDataModelType
    {
        /// <summary>
        /// Zero is the default, so a value that was never set reads as Unknown, not Binding.
        /// </summary>
        Unknown                    = 0,
        Binding                    = 1
    }
}
