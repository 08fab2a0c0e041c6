/*
 * Treats an electronic key as programmed only when all three checks pass: its programmed mode is
 * Functional, and its CLIQ group and CLIQ UID are both above zero. A null key throws on the first
 * property access.
 */
using ElvoTor.DataModel;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.Keys;

namespace ElvoTor.Utils.Keys
{
    public class ElectronicKeyUtils
    {
        public bool IsProgrammed(ElectronicKey electronicKey)
        {
            if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return false;
            }

            if (electronicKey.CLIQGroup <= 0)
            {
                return false;
            }

            if (electronicKey.CLIQUID <= 0 )
            {
                return false;
            }

            return true;
        }
    }
}
