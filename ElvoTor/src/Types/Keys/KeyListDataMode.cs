/*
 * Key list modes; 0 is Normal, and each filtered mode has the odd number next to its normal one.
 */
namespace ElvoTor.Types.Keys
{
    public enum KeyListDataMode
    {
        Normal = 0,
        Filtered = 1,
        HandOutNormal = 2,
        HandOutFiltered = 3,
        HandInNormal = 4,
        HandInFiltered = 5
    }
}
