/*
 * Access codes with explicit values: single states OFF to MINUS are 2 to 5, and each pair is 6 + 4
 * × first + second in OFF, PLUS, ON, MINUS order, e.g. PLUSON = 6 + 4 + 2 = 12.
 */
namespace ElvoTor.FileFormats.ELS.Types
{
    public enum SGUFIAccessType
    {
        None,
            
        OFF = 2,
        PLUS = 3,
        ON = 4,
        MINUS = 5,

        OFFOFF = 6,
        OFFPLUS = 7,
        OFFON = 8,
        OFFMINUS = 9,

        PLUSOFF = 10,
        PLUSPLUS = 11,
        PLUSON = 12,
        PLUSMINUS = 13,

        ONOFF = 14,
        ONPLUS = 15,
        ONON = 16,
        ONMINUS = 17,

        MINUSOFF = 18,
        MINUSPLUS = 19,
        MINUSON = 20,
        MINUSMINUS = 21
    }
}
