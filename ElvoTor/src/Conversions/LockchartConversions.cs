/*
 * Turns a lockchart access side into its localized label. Sides A and B each have a key in the
 * language manager obtained from the service locator, and any other value yields an empty string.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Telerik.Windows.Controls;

namespace ElvoTor.Conversions
{
    public static class LockchartConversions
    {
        private static ILanguageManager _languageManager;
        private static ILanguageManager languageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        public static string LockchartAccessSideToString(LockchartAccessSide side)
        {
            // An if-chain rather than a switch, with the same effect: unmatched sides fall through
            // to the empty return.
            if (side == LockchartAccessSide.A)
            {
                return languageManager["LBL_LOCKCHART_ACCESS_SIDE_A"];
            }
            else if (side == LockchartAccessSide.B)
            {
                return languageManager["LBL_LOCKCHART_ACCESS_SIDE_B"];
            }
            return "";
        }
    }
}
