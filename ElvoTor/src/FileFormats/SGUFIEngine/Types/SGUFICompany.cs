/*
 * Companies with explicit codes: None is -1, distinct from Generic at 0, and the rest run
 * contiguously from 1 to 27. Those codes line up with the XMLAACompany members of matching names,
 * so renumbering either enum would break that alignment.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFICompany
    {
        None = -1,
        Generic = 0,
        Renvetec = 1,
        Belderia = 2,
        IKON = 3,
        Vachette = 4,
        SOLID = 5,
        Medeco = 6,
        Sargent = 7,
        Arrow = 8,
        Laperche = 9,
        TrioVing = 10,
        Ruko = 11,
        Mul_T_Lock = 12,
        RENVETEC_US = 13,
        RENVETEC_UK = 14,
        RENVETEC_Balt = 15,
        Medeco_Canada = 16,
        FAB = 17,
        AAJapan = 18,
        Tesa = 19,
        AANewZealand = 20,
        AAAustralia = 21,
        AASingapore = 22,
        AAHongKong = 23,
        AAChina = 24,
        AAIndia = 25,
        Keso = 26,
        CorbinRusswin = 27
    }
}
