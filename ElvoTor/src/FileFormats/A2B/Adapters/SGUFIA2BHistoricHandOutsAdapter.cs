/*
 * Turns imported historic key hand-out records into key status-change events. Save walks the
 * historic headers in order and looks up the matching historic detail by IDHandOut. When a detail
 * exists, it generates a HandedOut event at the header's RealDateTime and then an InStock event at
 * the detail's in-date and in-time. Without a detail, it falls back to the current HandOuts record
 * and generates only the HandedOut event. A TypeKey of 1 means mechanical keys and any other value
 * means electronic keys, and keys missing from the old-ID lookups produce no event. The progress
 * bar and the cancellation check run once per header, and all events go through the IEventActions
 * service taken from the ServiceLocator.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricDetails;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.Types.Events;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System.Linq;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// <para>Adapter for data SGUFI 1.1, section HandOutsHistoricHeaders.</para>
    /// </summary>
    public class SGUFIA2BHistoricHandOutsAdapter : SGUFIA2BAdapterBase
    {
        /// <summary>
        /// <para>Initializes adapter.</para>
        /// </summary>
        /// <param name="context">Context of adapter.</param>
        public SGUFIA2BHistoricHandOutsAdapter(SGUFIAdapterContext context) : base(context)
        {

        }

        /// <summary>
        /// <para>Saves data in database.</para>
        /// </summary>
        public void Save()
        {
            // Each header triggers a linear Find over the details list and possibly the hand-outs
            // list, so n headers against m details cost about n times m comparisons.
            var ManyElements = AdapterContext.ImportedData.HandOutsHistoricHeaders.Count;
            var eventActions = ServiceLocator.Current.GetService<IEventActions>();

            // The bar is set to 0 of ManyElements before the loop, so with no headers it shows 0
            // of 0 and the loop never runs.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, ManyElements, 0);

            for (int i = 0; i < ManyElements; i++)
            {
                // Cancellation is checked before each header, so events already generated for
                // earlier headers stay in place when the task is cancelled. The bar then shows i +
                // 1; with three headers it reads 1, 2 and 3.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, ManyElements, i + 1);

                var HistoricHeader = AdapterContext.ImportedData.HandOutsHistoricHeaders[i];

                // Find returns the first detail whose IDHandOut matches, or null, and null sends
                // the header to the hand-outs fallback further down.
                var HistoricDetail = AdapterContext.ImportedData.HandOutsHistoricDetails.Find(B => B.IDHandOut == HistoricHeader.IDHandOut);

                if(HistoricDetail != null)
                {
                    // Every non-digit character is replaced by "0", so for example "09:15:30 PM"
                    // becomes "09:15:30000". Colons in the in-time are kept; in the out-time they
                    // are turned into zeros too.
                    string Newintime = "";
                    string Newouttime = "";
                    int WatsonIntParse;

                    for (int j = 0; j < HistoricDetail.OldInTime.Length; j++)
                    {
                        var character = HistoricDetail.OldInTime[j];
                        if(character != ':' && !int.TryParse(character.ToString(), out WatsonIntParse))
                        {
                            Newintime += "0";
                        }
                        else
                        {
                            Newintime += HistoricDetail.OldInTime[j];
                        }
                    }

                    for (int j = 0; j < HistoricDetail.OldOutTime.Length; j++)
                    {
                        var character = HistoricDetail.OldOutTime[j];
                        if (!int.TryParse(character.ToString(), out WatsonIntParse))
                        {
                            Newouttime += "0";
                        }
                        else
                        {
                            Newouttime += HistoricDetail.OldOutTime[j];
                        }
                    }

                    // The sanitised strings are written back onto the detail object inside
                    // ImportedData, so any later reader of HandOutsHistoricDetails sees the
                    // changed values.
                    HistoricDetail.OldInTime = Newintime;
                    HistoricDetail.OldOutTime = Newouttime;

                    // Only a TypeKey of exactly 1 selects the mechanical-key lookup; 0, 2 and
                    // every other value take the electronic branch.
                    if (HistoricDetail.TypeKey == 1)
                    {
                        // If the old key ID is not in the lookup, the header produces no event and
                        // no import issue is recorded for it.
                        if (AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.TryGetValue(HistoricDetail.PIDKey, out MechanicalKey key))
                        {
                            if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(HistoricHeader.IDPerson, out Person person))
                            {
                                // The HandedOut event carries the person's new ID and the header
                                // notes. The InStock event built below always passes 0 as the
                                // person and an empty string as the notes.
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey, key.ID, HistoricHeader.RealDateTime, 0, (byte)KeyStatus.HandedOut, person.ID, HistoricHeader.Notes);
                                // Split on ':' must yield at least three parts, or Hour[2] throws.
                                // With the sanitised "09:15:30000", the parts are "09", "15" and
                                // "30000".
                                var Hour = HistoricDetail.OldInTime.Split(':');
                                if (Hour[2].Contains("P"))
                                {
                                    if (Hour[0] != "12")
                                    {
                                        Hour[0] = (int.Parse(Hour[0]) + 12).ToString();
                                    }
                                }
                                if (Hour[2].Contains("A"))
                                {
                                    if (Hour[0] == "12")
                                    {
                                        Hour[0] = "00";
                                    }
                                }
                                // Only the first two characters of the seconds are kept, so
                                // "30000" becomes "30". The date then combines OldInDate's year,
                                // month and day with 09:15:30. int.Parse throws on non-digits, and
                                // the DateTime constructor throws ArgumentOutOfRangeException for
                                // an hour above 23 or minutes or seconds above 59.
                                Hour[2] = Hour[2].Substring(0, 2);
                                var date = new System.DateTime(HistoricDetail.OldInDate.Year, HistoricDetail.OldInDate.Month, HistoricDetail.OldInDate.Day, int.Parse(Hour[0]), int.Parse(Hour[1]), int.Parse(Hour[2]));
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey, key.ID, date, 0, (byte)KeyStatus.InStock, 0, "");
                            }
                            else
                            {
                                // If no person matches the header's IDPerson, both events are
                                // still generated, and the HandedOut event uses 0 as the person.
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey, key.ID, HistoricHeader.RealDateTime, 0, (byte)KeyStatus.HandedOut, 0, HistoricHeader.Notes);
                                var Hour = HistoricDetail.OldInTime.Split(':');
                                if (Hour[2].Contains("P"))
                                {
                                    if (Hour[0] != "12")
                                    {
                                        Hour[0] = (int.Parse(Hour[0]) + 12).ToString();
                                    }
                                }
                                if (Hour[2].Contains("A"))
                                {
                                    if (Hour[0] == "12")
                                    {
                                        Hour[0] = "00";
                                    }
                                }
                                Hour[2] = Hour[2].Substring(0, 2);
                                var date = new System.DateTime(HistoricDetail.OldInDate.Year, HistoricDetail.OldInDate.Month, HistoricDetail.OldInDate.Day, int.Parse(Hour[0]), int.Parse(Hour[1]), int.Parse(Hour[2]));
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey, key.ID, date, 0, (byte)KeyStatus.InStock, 0, "");
                            }
                        }
                    }
                    else
                    {
                        // This mirrors the mechanical branch, using the electronic-key lookup and
                        // the ElectronicKey element type for both events.
                        if (AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(HistoricDetail.PIDKey, out ElectronicKey key))
                        {
                            if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(HistoricHeader.IDPerson, out Person person))
                            {
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey, key.ID, HistoricHeader.RealDateTime, 0, (byte)KeyStatus.HandedOut, person.ID, HistoricHeader.Notes);
                                var Hour = HistoricDetail.OldInTime.Split(':');
                                if (Hour[2].Contains("P"))
                                {
                                    if (Hour[0] != "12")
                                    {
                                        Hour[0] = (int.Parse(Hour[0]) + 12).ToString();
                                    }
                                }
                                if (Hour[2].Contains("A"))
                                {
                                    if (Hour[0] == "12")
                                    {
                                        Hour[0] = "00";
                                    }
                                }
                                Hour[2] = Hour[2].Substring(0, 2);
                                var date = new System.DateTime(HistoricDetail.OldInDate.Year, HistoricDetail.OldInDate.Month, HistoricDetail.OldInDate.Day, int.Parse(Hour[0]), int.Parse(Hour[1]), int.Parse(Hour[2]));
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey, key.ID, date, 0, (byte)KeyStatus.InStock, 0, "");
                            }
                            else
                            {
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey, key.ID, HistoricHeader.RealDateTime, 0, (byte)KeyStatus.HandedOut, 0, HistoricHeader.Notes);
                                var Hour = HistoricDetail.OldInTime.Split(':');
                                if (Hour[2].Contains("P"))
                                {
                                    if (Hour[0] != "12")
                                    {
                                        Hour[0] = (int.Parse(Hour[0]) + 12).ToString();
                                    }
                                }
                                if (Hour[2].Contains("A"))
                                {
                                    if (Hour[0] == "12")
                                    {
                                        Hour[0] = "00";
                                    }
                                }
                                Hour[2] = Hour[2].Substring(0, 2);
                                var date = new System.DateTime(HistoricDetail.OldInDate.Year, HistoricDetail.OldInDate.Month, HistoricDetail.OldInDate.Day, int.Parse(Hour[0]), int.Parse(Hour[1]), int.Parse(Hour[2]));
                                eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey
                                    , key.ID, date, 0, (byte)KeyStatus.InStock, 0, "");
                            }
                        }
                    }
                }
                else
                {
                    // With no historic detail, the header is matched against the current hand-outs
                    // by the same IDHandOut. If neither list has it, the header generates nothing.
                    var HandOuts = AdapterContext.ImportedData.HandOuts.Find(B => B.IDHandOut == HistoricHeader.IDHandOut);

                    if (HandOuts != null)
                    {
                        if (HandOuts.TypeKey == 1)
                        {
                            if (AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.TryGetValue(HandOuts.PIDKey, out MechanicalKey key))
                            {
                                // In this mechanical fallback the person is resolved from the
                                // hand-out record's IDPerson, while the dates and notes still come
                                // from the header.
                                if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(HandOuts.IDPerson, out Person person))
                                {
                                    eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey, key.ID, HistoricHeader.RealDateTime, 0, (byte)KeyStatus.HandedOut, person.ID, HistoricHeader.Notes);
                                }
                                else
                                {
                                    eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.MechanicalKey, key.ID, HistoricHeader.RealDateTime, 0, (byte)KeyStatus.HandedOut, 0, HistoricHeader.Notes);
                                }
                            }
                        }
                        else
                        {
                            if (AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(HandOuts.PIDKey, out ElectronicKey key))
                            {
                                // In this electronic fallback the person is resolved from the
                                // header's IDPerson rather than the hand-out record's.
                                if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(HistoricHeader.IDPerson, out Person person))
                                {
                                    eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey, key.ID, HistoricHeader.RealDateTime, 0, (byte)KeyStatus.HandedOut, person.ID, HistoricHeader.Notes);
                                }
                                else
                                {
                                    eventActions.GenerateStatusChangeEvent(AdapterContext.IDSystem, EventElementType.ElectronicKey, key.ID, HistoricHeader.RealDateTime, 0, (byte)KeyStatus.HandedOut, 0, HistoricHeader.Notes);
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
