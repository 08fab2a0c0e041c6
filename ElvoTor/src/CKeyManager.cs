namespace ElvoTor
{
    // Stand-in: the fixed password that protects full backups is not among the sources. Like the
    // other names the code refers to whose values the sources lack, it holds its own name, so
    // backups made here restore here, but not those made with the original value.
    public static class CKeyManager
    {
        public const string FixedCLIQOpenPassword = nameof(FixedCLIQOpenPassword);
    }
}
