/*
 * Gives localized text for remote PDs: what type of PD it is and its connection state. Both
 * methods compare the enum against known members, look up a fixed label key in the language
 * manager resolved lazily from the service locator, and return an empty string for anything else.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.RemotePDs;
using ElvoTor.Utils.DependencyInjection;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Telerik.Windows.Controls;

namespace ElvoTor.Conversions
{
    public static class RemotePDConversions
    {
        private static ILanguageManager _languageManager;
        private static ILanguageManager languageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());

        public static string RemotePDTypeToString(RemotePDType remotePDType)
        {
            // Wall PDs are shown with the online label and mobile PDs with the wireless label.
            if (remotePDType == RemotePDType.WallPD)
            {
                return languageManager["LBL_REMOTE_PD_TYPE_ONLINE"];
            }
            else if (remotePDType == RemotePDType.MobilePD)
            {
                return languageManager["LBL_REMOTE_PD_TYPE_WIRELESS"];
            }

            return "";
        }

        public static string ConnectionStatusToString(ConnectionStatus connectionStatus)
        {
            // Unknown and Disabled have their own labels, so only values outside all four states
            // show as blank.
            switch (connectionStatus)
            {
                case ConnectionStatus.Connected:
                    return languageManager["LBL_REMOTE_PD_REMOTE_PD_CONNECTED"];
                case ConnectionStatus.NotConnected:
                    return languageManager["LBL_REMOTE_PD_NOT_CONNECTED"];
                case ConnectionStatus.Unknown:
                    return languageManager["LBL_REMOTE_PD_UNKNOWN"];
                case ConnectionStatus.Disabled:
                    return languageManager["LBL_REMOTE_PD_DISABLED"];
            }

            return "";
        }
    }
}
