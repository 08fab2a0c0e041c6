namespace ElvoTor.Actions
{
    /// <summary>
    /// View ids of the key broken and lost dialogs; each id is its own name.
    /// </summary>
    public static class ViewIds
    {
        public const string VKeyBrokenLostCylindersList = nameof(VKeyBrokenLostCylindersList);
        public const string VKeyBrokenLostNotes = nameof(VKeyBrokenLostNotes);
        public const string VKeyBrokenLostOptions = nameof(VKeyBrokenLostOptions);
        public const string VKeyBrokenLostSelectCarrierType = nameof(VKeyBrokenLostSelectCarrierType);
        public const string VKeyBrokenLostSelectKey = nameof(VKeyBrokenLostSelectKey);
    }
}
