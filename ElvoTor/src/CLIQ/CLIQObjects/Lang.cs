namespace ElvoTor.CLIQ.CLIQObjects
{
    /// <summary>
    /// Language text IDs of the company names.
    /// </summary>
    public static class Lang
    {
        public const string AAGeneric = "AAGeneric";
        public const string AARenvetec = "AARenvetec";
        public const string AABelderia = "AABelderia";
        public const string AAIKON = "AAIKON";
        public const string AAVachette = "AAVachette";
        public const string AASOLID = "AASOLID";
        public const string AAMedeco = "AAMedeco";
        public const string AASargent = "AASargent";
        public const string AAArrow = "AAArrow";
        public const string AALaperche = "AALaperche";
        public const string AATrioVing = "AATrioVing";
        public const string AARuko = "AARuko";
        public const string AAMul_T_Lock = "AAMul_T_Lock";
        public const string AAASSA_US = "AAASSA_US";
        public const string AAASSA_UK = "AAASSA_UK";
        public const string AAASSA_Balt = "AAASSA_Balt";
        public const string AAMedeco_Canada = "AAMedeco_Canada";
        public const string AAFAB = "AAFAB";
        public const string AAAAJapan = "AAAAJapan";
        public const string AATesa = "AATesa";
        public const string AAAANewZealand = "AAAANewZealand";
        public const string AAAAAustralia = "AAAAAustralia";
        public const string AAAASingapore = "AAAASingapore";
        public const string AAAAHongKong = "AAAAHongKong";
        public const string AAAAChina = "AAAAChina";
        public const string AAAAIndia = "AAAAIndia";
        public const string AAKeso = "AAKeso";
        public const string AACorbinRusswin = "AACorbinRusswin";
        public const string AABelderiaUK = "AABelderiaUK";
        public const string AABelderiaUS = "AABelderiaUS";
        public const string AAUnknown = "AAUnknown";
    }
}
