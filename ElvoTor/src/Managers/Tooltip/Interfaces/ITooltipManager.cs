/*
 * Looks up tooltip text by string ID, and a shortcut string by TooltipType value.
 */
using System.Windows;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Tooltip.Types;

namespace ElvoTor.Managers.Tooltip.Interfaces
{
    public interface ITooltipManager: IManagerBase
    {
        string this[string textID] { get; }
        string GetTooltipShortcut(TooltipType textID);
    }
}
