/*
 * Builds localized tooltip text by looking up keys prefixed with "TOOLTIP_" in a language manager
 * that is fetched from the service locator on first use. The indexer returns the bare tooltip
 * text. GetTooltipShortcut takes the same text and appends " (" plus a localized shortcut
 * description, which it picks by grouping tooltip types that share a key combination. Each call
 * stores its result in the public TooltipShortcut property before returning it, so that property
 * holds whatever the most recent call produced.
 */
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Tooltip.Interfaces;
using ElvoTor.Managers.Tooltip.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.Tooltip
{
    public class TooltipManager : ManagerBase, ITooltipManager
    {
        /// <summary>
        /// Stays null until LanguageManager is first read, and then caches the resolved service for
        /// every later lookup.
        /// </summary>
        private ILanguageManager _languageManager;

        public TooltipManager()
        {
        }

        /// <summary>
        /// Resolves the service lazily rather than in the constructor, so ILanguageManager only has
        /// to be registered with ServiceLocator.Current by the time the first tooltip is requested.
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _languageManager;
            }
        }

        /// <summary>
        /// Adds the "TOOLTIP_" prefix to the given id; for example, "ScanKey" is looked up as
        /// "TOOLTIP_ScanKey".
        /// </summary>
        public string this[string textID]
        {
            get
            {
                return LanguageManager["TOOLTIP_" + textID];
            }
        }

        /// <summary>
        /// Written by GetTooltipShortcut on every call, and also settable from outside, so its
        /// value depends on the order of calls.
        /// </summary>
        private string _tooltipShortcut;

        public string TooltipShortcut
        {
            get
            {
                return _tooltipShortcut;
            }

            set
            {
                _tooltipShortcut = value;
            }
        }

        /// <summary>
        /// Builds the language key from the enum member's name. For example, TooltipType.ScanKey
        /// reads "TOOLTIP_ScanKey", lands in the F6 group, and yields that text followed by " ("
        /// and the text of "TOOLTIP_SHORTCUT_F6".
        /// </summary>
        public string GetTooltipShortcut(TooltipType tooltipType)
        {
            string tempTooltip = LanguageManager["TOOLTIP_" + tooltipType.ToString()];

            // Each group of case labels shares a single shortcut key, so to move a tooltip type to
            // another shortcut, move its case label into the matching group.
            switch (tooltipType)
            {
                // CTRL + SHIFT -->>

                case TooltipType.MigrateSystem:
                case TooltipType.SendJobs:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_CtrlShift"];
                    break;

                // CTRL -->>

                case TooltipType.CreateKeyLine:
                case TooltipType.KeyScheduleAddSlot:
                case TooltipType.CreateCylGroup:
                case TooltipType.CreateEmployee:
                case TooltipType.ImportSystem:
                case TooltipType.ReceiveJobs:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_Ctrl"];
                    break;

                // CTRL + ALT -->>

                case TooltipType.CreateMechanicalKey:
                case TooltipType.CreateCyl:
                case TooltipType.CreateVisitor:
                case TooltipType.RestoreSystem:
                case TooltipType.DeleteJobs:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_CtrlAlt"];
                    break;

                case TooltipType.CreateMultipleMechKeys:
                case TooltipType.CreateMultipleCyl:

                    // The two bulk-create types share one combined shortcut text stored under the
                    // key "TOOLTIP_SHORTCUT_CtrlOSBCtrlAlt".
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_CtrlOSBCtrlAlt"];
                    break;

                // F2 -->>

                case TooltipType.ApplyChanges:
                case TooltipType.DeleteKeyJobs:
                case TooltipType.UpgradeCylinderFirmware:
                    
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F2"];
                    break;

                // DEL -->>

                case TooltipType.DeleteKey:
                case TooltipType.KeyScheduleDeleteSlot:
                case TooltipType.DeleteCyl:
                case TooltipType.DeletePerson:
                case TooltipType.DeleteUser:
                case TooltipType.DeleteSystem:
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_Del"];
                    break;

                // F3 -->>

                case TooltipType.EditModeCylinders:
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F3"];
                    break;

                // F4 -->>

                case TooltipType.EditModeKeys:
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F4"];
                    break;

                // F5 -->>

                case TooltipType.UpgradeFirmware:
                case TooltipType.ExportTemplate:
                case TooltipType.JobList:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F5"];
                    break;

                // F6 -->>

                case TooltipType.ShowUpgradeSessionDetails:
                case TooltipType.ImportPersons:
                case TooltipType.ScanKey:
                case TooltipType.ResetPIN:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F6"];
                    break;

                // F7 -->>

                case TooltipType.DST:
                case TooltipType.Lockchart:
                case TooltipType.FlipLockchart:
                case TooltipType.CKeyFlipLockchart:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F7"];
                    break;

                // F8 -->>

                case TooltipType.CylinderDomains:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F7"];
                    break;

                // F9 -->>

                case TooltipType.ListSettings:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F9"];
                    break;

                // F10 -->>

                case TooltipType.ViewReport:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F10"];
                    break;

                // F11 -->>

                case TooltipType.ViewAccessReport:

                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_F11"];
                    break;

                // No Shortcut -->>

                case TooltipType.AutoFillAccesses:
                case TooltipType.AddAutoFillVertical:
                case TooltipType.ChangeAutoFillMode:
                case TooltipType.AddAutoFillHorizontal:
                case TooltipType.DeleteAutoFillVertical:
                case TooltipType.DeleteAutoFillHorizontal:
                case TooltipType.MoveLeft:
                case TooltipType.MoveRight:
                case TooltipType.MoveAllLeft:
                case TooltipType.MoveAllRight:

                    // No Shortcut normal (no shortcut)
                    TooltipShortcut = tempTooltip;
                    // Types in this group get the plain tooltip text with no " (" suffix, which
                    // makes the result the same as the indexer's.
                    break;


                // To correct inconsistency between the required tooltip and the shortcut that launches it --->>
                case TooltipType.OpenCardCylinders:
                    // The three open/close types share the "TOOLTIP_SHORTCUT_OSBKeypad" text,
                    // while bulk revalidation uses its own "TOOLTIP_SHORTCUT_OSBCtrlB" text.
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_OSBKeypad"];
                    break;
                case TooltipType.OpenCardKeys:
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_OSBKeypad"];
                    break;
                case TooltipType.OpenCloseNodes:
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_OSBKeypad"];
                    break;
                case TooltipType.BulkRevalidation:
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_SHORTCUT_OSBCtrlB"];
                    break;
                // Any enum member without a case label lands here, including members added later,
                // and gets a per-type key; an unlisted member X reads
                // "TOOLTIP_MissingShortcutData_X".
                default:

                    // No Shortcut
                    TooltipShortcut = tempTooltip + " (" + LanguageManager["TOOLTIP_MissingShortcutData_" + tooltipType.ToString()];
                    break;
            }

            // Every branch assigns TooltipShortcut before breaking, so this returns the value
            // built during this call.
            return TooltipShortcut;
        }
    }
}
