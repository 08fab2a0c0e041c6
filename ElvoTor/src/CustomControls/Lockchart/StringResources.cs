namespace ElvoTor.CustomControls.Lockchart
{
    /// <summary>
    /// Names of the splitter's parts and properties, held behind the program's hidden strings.
    /// </summary>
    internal static class StringResources
    {
        public static string Get(int id) => A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(id);
    }
}
