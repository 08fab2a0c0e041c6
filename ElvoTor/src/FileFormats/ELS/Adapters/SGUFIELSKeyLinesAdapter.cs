/*
 * Turns the mechanical positions parsed from an SGU-FI file into key lines for the target system.
 * Save creates a new key line for every position and takes IDs from the imported lookups counter.
 * Update looks up each position by its external ID, then either creates the key line or merges
 * file values into the stored one. Both walk the positions in order, report progress and check for
 * cancellation per item, log a business message for each key line, and record the PID-to-ID
 * mapping in the shared imported lookups. Key and group quantities come from
 * SetKeyLineGroupsAndKeysQuantity, which counts imported keys and groups whose PIDMechPos matches
 * the position.
 */
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Lookups;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Save and Update are separate entry points. Both read AdapterContext.ImportedData and write
    /// its Lookups.IDs, so that data must already be filled in from the parsed file.
    /// </summary>
    public class SGUFIELSKeyLinesAdapter : SGUFIELSAdapterBase
    {
        public SGUFIELSKeyLinesAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        public void Save()
        {
            SGUFIAdapterConverters _sguAdapterConv = new SGUFIAdapterConverters();

            int _total = AdapterContext.ImportedData.MechanicalPositions.Count;

            // The bar starts at 0 of _total. With no positions the loop never runs, so it stays at
            // 0 of 0 and nothing is created.
            ProgressViewActions.SetProgressViewProgressBarData(
                ViewProgressTaskIDs.SaveELS,
                0,
                _total,
                0
            );

            for (int i = 0; i < _total; i++)
            {
                // Cancellation is checked once per position, before any work on it, so a request
                // takes effect between key lines.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                // Reports i+1, so the bar counts completed positions from 1. For example, index 0
                // with 5 positions shows 1 of 5.
                ProgressViewActions.SetProgressViewProgressBarData(
                    ViewProgressTaskIDs.SaveELS,
                    0,
                    _total,
                    i+1
                );

                SGUFISectionMechanicalPositions_1_6 _sguMechPos = AdapterContext.ImportedData.MechanicalPositions[i];

                // Get KeyLine Values From SGU-FI File

                KeyLine _keyLine = new KeyLine()
                {
                    IDSystem = AdapterContext.IDSystem
                };

                // The PID check runs before any ID is taken or any lookup entry is added, so a bad
                // position leaves the counters as they were. The exception is logged and then
                // thrown, which stops the loop. Key lines created for earlier positions stay
                // created.
                if (_sguMechPos.PID <= 0)
                {
                    LogManager.LogException(
                    new CustomExceptions.KeyLines.KeyLinesImportingInvalidDataException(
                        _sguMechPos.PID.ToString(),
                        "Invalid value: PID should always be a positive integer.",
                        _sguMechPos.PID.ToString()
                    ));

                    throw new CustomExceptions.KeyLines.KeyLinesImportingInvalidDataException(
                        _sguMechPos.PID.ToString(),
                        "Invalid value: PID should always be a positive integer.",
                        _sguMechPos.PID.ToString()
                    );
                }

                // ID System is already assigned here
                _keyLine.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDKeyLine + 1;

                // The ID is read as max+1 before the counter is bumped, so positions get
                // consecutive IDs. With MaxIDKeyLine at 10, the first position gets 11, the next
                // 12.
                AdapterContext.ImportedData.Lookups.IDs.MaxIDKeyLine++;

                // Maps the file PID to the new database ID, so later steps can resolve references
                // given by PID.
                AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.Add(
                    _sguMechPos.PID,
                    _keyLine.ID
                );

                // The PID is stored as text in IDExternal. Update finds the same key line again
                // through this value.
                _keyLine.IDExternal = _sguMechPos.PID.ToString();

                // The DataModelSizes limits go to GetString per field. Notes at 94 is passed
                // without a size.
                _keyLine.Name = GetString(_sguMechPos.KeyName, DataModelSizes.KeyLines.Name);
                _keyLine.Marking = GetString(_sguMechPos.KeyMark, DataModelSizes.KeyLines.Marking);
                _keyLine.AltMarking = GetString(_sguMechPos.AltKeyMark, DataModelSizes.KeyLines.AltMarking);

                _keyLine.Notes = GetString(_sguMechPos.AddInfo);

                _keyLine.CreationMode = KeyCreationMode.Imported;

                // With false, the stored keys of the key line are ignored, and only keys and
                // groups from the file are counted.
                SetKeyLineGroupsAndKeysQuantity(ref _keyLine, _sguMechPos.PID, false);

                // Save uses None for non-planned positions. Update gives new key lines InStock
                // instead.
                _keyLine.Status = KeyStatus.None;

                if (_sguMechPos.FuturePlanned)
                {
                    _keyLine.Status = KeyStatus.Planned;
                }

                _keyLine.LinePosition = _sguMechPos.KeyPosition;

                // Create KeyLine

                IKeyLinesTransceiver _keyLinesTransceiver = ServiceLocator.Current.GetService<IKeyLinesTransceiver>();

                // Save writes through the transceiver directly, while Update goes through
                // IKeyLinesService.
                _keyLinesTransceiver.CreateKeyLine(_keyLine);

                ILogManager _logManager = ServiceLocator.Current.GetService<ILogManager>();

                // Each created key line is logged with the Import action, identified by MKS, name
                // and marking.
                _logManager.LogBusiness(
                    new LogBusinessSGUFIImportMechanicalElementMessage(
                        _logManager.GetCurrentUserInformation(),
                        AdapterContext.ImportedData.System.SystemNr,
                        _keyLine.ToString(),
                        LogBusinessEntityType.KeyLine,
                        new LogBusinessMechanicalEntityIDInformation(
                            AdapterContext.MKS,
                            _keyLine.Name,
                            _keyLine.Marking
                        ),
                        LogBusinessAction.Import
                    )
                );

                // Update Counter

                AdapterContext.Issues.ImportedCount++;
            }
        }

        public void Update()
        {
            SGUFIAdapterConverters _sguAdapterConv = new SGUFIAdapterConverters();

            IKeyLinesService _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();

            // This snapshot of the system's key lines is taken once, before the loop. It feeds
            // only the LinePosition check at 310 and does not include key lines created during
            // this run.
            List<KeyLine> _currentKeyLines = new List<KeyLine>(ServiceLocator.Current.GetService<IKeyLinesTransceiver>().GetKeyLinesBySystem(AdapterContext.IDSystem));

            ISystemCountersService _systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            int _total = AdapterContext.ImportedData.MechanicalPositions.Count;

            ProgressViewActions.SetProgressViewProgressBarData(
                ViewProgressTaskIDs.UpdateELS,
                0,
                _total,
                0
            );

            for (int i = 0; i < _total; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);

                ProgressViewActions.SetProgressViewProgressBarData(
                    ViewProgressTaskIDs.UpdateELS,
                    0,
                    _total,
                    i+1
                );

                SGUFISectionMechanicalPositions_1_6 _sguMechPos = AdapterContext.ImportedData.MechanicalPositions[i];

                // Does This KeyLine Exist and Pull it From Database If It Exists

                bool _isNew = false;

                bool _isPlanned = false;

                // The search uses the PID as text, matching the IDExternal that creation writes,
                // so a position imported earlier is found and updated rather than duplicated.
                KeyLine _keyLine = _keyLinesService.GetKeyLineByExternalID(
                    AdapterContext.IDSystem,
                    _sguMechPos.PID.ToString()
                );

                if (_keyLine == null)
                {
                    _isNew = true;

                    _keyLine = new KeyLine();
                }
                else
                {
                    // The planned flag is captured before any field changes. It decides below
                    // whether file values overwrite fields or only fill empty ones.
                    _isPlanned = _keyLine.Status == KeyStatus.Planned;
                }

                if (_isNew)
                {
                    _keyLine.IDSystem = AdapterContext.IDSystem;
                }

                // Get Values From SGU-FI File

                if (_isNew)
                {
                    // New IDs come from the system counters, which are saved at once. This happens
                    // before the PID check below, so an invalid PID is reported after an ID has
                    // been taken.
                    _keyLine.ID = _systemCountersService.GetNextIDKeyLine(_keyLine.IDSystem);

                    _systemCountersService.UpdateSystemCounters();

                    if (_sguMechPos.PID <= 0)
                    {
                        LogManager.LogException(
                        new CustomExceptions.KeyLines.KeyLinesImportingInvalidDataException(
                            _sguMechPos.PID.ToString(),
                            "Invalid value: PID should always be a positive integer.",
                            _sguMechPos.PID.ToString()
                        ));

                        throw new CustomExceptions.KeyLines.KeyLinesImportingInvalidDataException(
                            _sguMechPos.PID.ToString(),
                            "Invalid value: PID should always be a positive integer.",
                            _sguMechPos.PID.ToString()
                        );
                    }

                    // The imported MaxIDKeyLine is bumped only for new key lines. The ID itself
                    // came from the system counters.
                    AdapterContext.ImportedData.Lookups.IDs.MaxIDKeyLine++;
                }

                // Both new and existing key lines are mapped, so every PID in the file resolves to
                // an ID.
                AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.Add(
                    _sguMechPos.PID,
                    _keyLine.ID
                );

                if (_isNew)
                {
                    _keyLine.IDExternal = _sguMechPos.PID.ToString();
                }

                // Merge rule used for the four text fields. An existing key line that is not
                // planned keeps its stored value, and a field is taken from the file only when
                // empty. New or planned key lines are overwritten. For example, a stored
                // non-planned key line with Name "A" keeps "A" even if the file says "B".
                if (!_isNew && !_isPlanned)
                {
                    if (IsEmptyField(_keyLine.Name))
                    {
                        _keyLine.Name = GetString(_sguMechPos.KeyName, DataModelSizes.KeyLines.Name);
                    }

                }
                else
                {
                    _keyLine.Name = GetString(_sguMechPos.KeyName, DataModelSizes.KeyLines.Name);
                }

                if (!_isNew && !_isPlanned)
                {
                    if (IsEmptyField(_keyLine.Marking))
                    {
                        _keyLine.Marking = GetString(_sguMechPos.KeyMark, DataModelSizes.KeyLines.Marking);
                    }
                }
                else
                {
                    _keyLine.Marking = GetString(_sguMechPos.KeyMark, DataModelSizes.KeyLines.Marking);
                }

                if (!_isNew && !_isPlanned)
                {
                    if (IsEmptyField(_keyLine.AltMarking))
                    {
                        _keyLine.AltMarking = GetString(_sguMechPos.AltKeyMark, DataModelSizes.KeyLines.AltMarking);
                    }
                }
                else
                {
                    _keyLine.AltMarking = GetString(_sguMechPos.AltKeyMark, DataModelSizes.KeyLines.AltMarking);
                }

                if (!_isNew && !_isPlanned)
                {
                    if (IsEmptyField(_keyLine.Notes))
                    {
                        _keyLine.Notes = GetString(_sguMechPos.AddInfo);
                    }
                }
                else
                {
                    _keyLine.Notes = GetString(_sguMechPos.AddInfo);
                }

                if (_isNew)
                {
                    _keyLine.CreationMode = KeyCreationMode.Imported;
                }

                // With true, the key count starts from stored keys before file keys are added. See
                // the method below.
                SetKeyLineGroupsAndKeysQuantity(ref _keyLine, _sguMechPos.PID, true);

                // New key lines become InStock, or Planned when the file marks them
                // future-planned. An existing Planned key line drops to None once the file no
                // longer marks it future-planned. Any other existing status is left unchanged.
                if (_isNew)
                {
                    _keyLine.Status = KeyStatus.InStock;

                    if (_sguMechPos.FuturePlanned)
                    {
                        _keyLine.Status = KeyStatus.Planned;
                    }
                }
                else
                {
                    if (_isPlanned)
                    {
                        if (!_sguMechPos.FuturePlanned)
                        {
                            _keyLine.Status = KeyStatus.None;
                        }
                    }
                }

                // LinePosition is copied only if at least one key line in the snapshot already has
                // a nonzero LinePosition. Otherwise the key line keeps whatever value it has.
                if (_currentKeyLines.FindAll(x => x.LinePosition != 0).Count > 0)
                {
                    _keyLine.LinePosition = _sguMechPos.KeyPosition;
                }

                // Create or Update KeyLine
                ILogManager _logManager = ServiceLocator.Current.GetService<ILogManager>();

                // Only created key lines raise ImportedCount. Updates are logged with
                // UpdateExtension but not counted.
                if (_isNew)
                {
                    _keyLinesService.CreateKeyLine(_keyLine);

                    _logManager.LogBusiness(
                        new LogBusinessSGUFIImportMechanicalElementMessage(
                            _logManager.GetCurrentUserInformation(),
                            AdapterContext.ImportedData.System.SystemNr,
                            _keyLine.ToString(),
                            LogBusinessEntityType.KeyLine,
                            new LogBusinessMechanicalEntityIDInformation(
                                AdapterContext.MKS,
                                _keyLine.Name,
                                _keyLine.Marking
                            ),
                            LogBusinessAction.ImportExtension
                        )
                    );

                    // Update Counter

                    AdapterContext.Issues.ImportedCount++;
                }
                else
                {
                    _keyLinesService.UpdateKeyLine(_keyLine);

                    _logManager.LogBusiness(
                        new LogBusinessSGUFIImportMechanicalElementMessage(
                            _logManager.GetCurrentUserInformation(),
                            AdapterContext.ImportedData.System.SystemNr,
                            _keyLine.ToString(),
                            LogBusinessEntityType.KeyLine,
                            new LogBusinessMechanicalEntityIDInformation(
                                AdapterContext.MKS,
                                _keyLine.Name,
                                _keyLine.Marking
                            ),
                            LogBusinessAction.UpdateExtension
                        )
                    );
                }

                // Every processed position, new or updated, is queued here by PID together with
                // its key line object.
                AdapterContext.ImportedData.Lookups.KeyLinesToUpdateAccesses.Add(_sguMechPos.PID, _keyLine);
            }
        }

        /// <summary>
        /// Sets MechanicalKeyQty and KeyGroupQty on the passed key line. Keys are counted from the
        /// file, plus stored keys when pUseExistingData is true. Groups are counted from the file
        /// only.
        /// </summary>
        private void SetKeyLineGroupsAndKeysQuantity(ref KeyLine pKeyLine, int pPIDMechPos, bool pUseExistingData)
        {
            List<ElvoTor.DataModel.MechanicalKey> _currentKeys = new List<ElvoTor.DataModel.MechanicalKey>(ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().GetMechanicalKeysByKeyLine(pKeyLine));

            // Only stored keys whose IDExternal equals "0" are kept for the base count. All other
            // stored keys are excluded.
            List<ElvoTor.DataModel.MechanicalKey> _currentKeysInSystem = _currentKeys.FindAll(x => x.IDExternal == "0");

            int _keysTotalInSGUFI = AdapterContext.ImportedData.MechanicalKeys.Count;

            int _keysCountFromSGUFI = 0;

            if (pUseExistingData)
            {
                // For example, 2 stored keys with IDExternal "0" plus 3 file keys with this
                // PIDMechPos give a quantity of 5. Without the flag the quantity would be 3.
                _keysCountFromSGUFI = _currentKeysInSystem.Count;
            }

            // A linear scan over all imported keys for each position, so the work grows with
            // positions times keys.
            for (int i = 0; i < _keysTotalInSGUFI; i++)
            {
                if (AdapterContext.ImportedData.MechanicalKeys[i].PIDMechPos == pPIDMechPos)
                {
                    _keysCountFromSGUFI++;
                }
            }

            // Set KeyLine Keys Quantity

            pKeyLine.MechanicalKeyQty = _keysCountFromSGUFI;

            // Set KeyLine Groups Quantity

            int _groupsTotalInSGUFI = AdapterContext.ImportedData.Groups.Count;

            // Stored groups are never counted, whatever pUseExistingData says. The quantity
            // reflects only groups in the file for this position.
            int _groupsCountFromSGUFI = 0;

            for (int i = 0; i < _groupsTotalInSGUFI; i++)
            {
                if (AdapterContext.ImportedData.Groups[i].PIDMechPos == pPIDMechPos)
                {
                    _groupsCountFromSGUFI++;
                }
            }

            // With no matching groups the quantity is set to 0, replacing any earlier value.
            pKeyLine.KeyGroupQty = _groupsCountFromSGUFI;
        }
    }
}
