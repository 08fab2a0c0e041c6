namespace ElvoTor.FileFormats.XML.Types
{
    public enum XMLAACompany
    {
        /// <summary>
        /// Numeric values match SGUFICompany from 0 to 27, with UNSPECIFIED at 0; BELDERIA_UK and
        /// BELDERIA_US add 28 and 29.
        /// </summary>
        UNSPECIFIED,
        RENVETEC,
        BELDERIA,
        IKON,
        VACHETTE,
        SOLID,
        MEDECO,
        SARGENT,
        ARROW,
        LAPERCHE,
        TRIOVING,
        RUKO,
        MUL_T_LOCK,
        RENVETEC_US,
        RENVETEC_UK,
        RENVETEC_BALT,
        MEDECO_CANADA,
        FAB,
        AA_JAPAN,
        TESA,
        AA_NEW_ZEALAND,
        AA_AUSTRALIA,
        AA_SINGAPORE,
        AA_HONG_KONG,
        AA_CHINA,
        AA_INDIA,
        KESO,
        CORBIN_RUSSWIN,
        BELDERIA_UK,
        BELDERIA_US
    }
}
