namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// AACompany
    /// </summary>
    public enum CLIQAPIAACompany : int
    {
        /// <summary>
        /// Unknown (-1) and None (255) are separate sentinels, outside the 0 to 29 company range.
        /// Values are explicit, so do not renumber existing members.
        /// </summary>
        Unknown = -1,
        None = 255,
        /// <summary>
        /// Generic
        /// </summary>
        Generic = 0,
        /// <summary>
        /// Members without summaries keep the same explicit numbering rule.
        /// </summary>
        Renvetec = 1,
        Belderia = 2,
        /// <summary>
        /// IKON
        /// </summary>
        IKON = 3,
        /// <summary>
        /// Vachette
        /// </summary>
        Vachette = 4,
        /// <summary>
        /// SOLID
        /// </summary>
        SOLID = 5,
        /// <summary>
        /// Medeco
        /// </summary>
        Medeco = 6,
        /// <summary>
        /// Sargent
        /// </summary>
        Sargent = 7,
        /// <summary>
        /// Arrow
        /// </summary>
        Arrow = 8,
        /// <summary>
        /// Laperche
        /// </summary>
        Laperche = 9,
        /// <summary>
        /// Trio-Vin
        /// </summary>
        TrioVing = 10,
        /// <summary>
        /// Ruko
        /// </summary>
        Ruko = 11,
        /// <summary>
        /// Mul-T-Lock
        /// </summary>
        Mul_T_Lock = 12,
        /// <summary>
        /// The regional variants take their own codes, 13 to 15.
        /// </summary>
        RENVETEC_US = 13,
        RENVETEC_UK = 14,
        RENVETEC_Balt = 15,
        /// <summary>
        /// Medeco_Canada
        /// </summary>
        Medeco_Canada = 16,
        /// <summary>
        /// FAB
        /// </summary>
        FAB = 17,
        /// <summary>
        /// AA-Japan
        /// </summary>
        AAJapan = 18,
        /// <summary>
        /// Tesa
        /// </summary>
        Tesa = 19,
        /// <summary>
        /// AA-New Zealand
        /// </summary>
        AANewZealand = 20,
        /// <summary>
        /// AA-Australia
        /// </summary>
        AAAustralia = 21,
        /// <summary>
        /// The codes from 22 to 29 continue in sequence. Add new companies at the end with new
        /// numbers.
        /// </summary>
        AASingapore = 22,
        AAHongKong = 23,
        AAChina = 24,
        AAIndia = 25,
        Keso = 26,
        CorbinRusswin = 27,
        Belderia_UK = 28,
        Belderia_US = 29,
    }
}
