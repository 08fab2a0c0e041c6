/*
 * A WPF Binding whose Source is a localized tooltip string, with or without its shortcut suffix.
 * It fetches the string from an ITooltipManager that is resolved once, when the class is first
 * used.
 */
using ElvoTor.Managers.Tooltip.Interfaces;
using ElvoTor.Managers.Tooltip.Types;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Windows.Data;

namespace ElvoTor.Managers.Tooltip.Utils
{
    public class Tooltip : Binding
    {
        private static readonly ITooltipManager _tooltipManager = ServiceLocator.Current.GetService<ITooltipManager>();

        private static ITooltipManager TooltipManager
        {
            get
            {
                return _tooltipManager;
            }
        }

        /// <summary>
        /// Any exception from the lookup is swallowed, and Source is then left unassigned by this
        /// constructor.
        /// </summary>
        public Tooltip(TooltipType tooltipToShow, Boolean showShortcut)
        {
            try
            {
                if (showShortcut)
                {
                    Source = TooltipManager.GetTooltipShortcut(tooltipToShow);
                }
                else {
                    Source = TooltipManager[tooltipToShow.ToString()];
                }
            }
            catch { }
        }
    }
}
