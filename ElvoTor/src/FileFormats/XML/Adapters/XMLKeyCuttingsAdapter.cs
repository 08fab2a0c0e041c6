/*
 * Converts each key cutting parsed from the XML data in the adapter context into a key line of the
 * context's system, stores it through the key lines transceiver, and writes a business log entry
 * for it. Save numbers lines by their position in the XML, while Update matches each cutting to a
 * stored key line by external ID and creates only the missing ones. Both methods skip the same two
 * cuttings and fill the shared lookups in the context: ImportedKeyLines and ImportedKeyLinesXML
 * keyed by the XML ID, and per-line zero counters that the key groups adapter increments later, so
 * this adapter must run before that one.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;

namespace ElvoTor.FileFormats.XML.Adapters
{
	public class XMLKeyCuttingsAdapter : XMLAdapterBase
	{
		public XMLKeyCuttingsAdapter(XMLAdapterContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Imports every key cutting as a new key line, as a fresh import for the system. The ID is
		/// the one-based index in the XML list, so skipped cuttings leave gaps: with cuttings A,
		/// CM, B the IDs are 1 and 3.
		/// </summary>
		public void Save()
		{
			int keyCuttingsCount = this.AdapterContext.Data.KeyCuttings.Count;

			// The bar's range counts skipped entries too, and each pass checks for cancellation
			// before advancing the bar to i + 1.
			ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, keyCuttingsCount, 0);
			for (int i = 0; i < keyCuttingsCount; i++)
			{
				ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
				ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, keyCuttingsCount, i + 1);
				XMLKeyCutting keyCutting = this.AdapterContext.Data.KeyCuttings[i];
				// Cuttings named exactly CM, and the one with this exact ID, are not imported and
				// get no lookup entry, so a key group referring to them is not found in
				// ImportedKeyLines.
				if (keyCutting.Name == "CM")
				{
					continue;
				}

				if (keyCutting.ID == "u21111-u21111")
				{
					continue;
				}

				KeyLine importedKeyLine = new KeyLine();
				importedKeyLine.IDSystem = this.AdapterContext.IDSystem;
				importedKeyLine.ID = i + 1;
				// Tracks the highest ID assigned so far.
				if (importedKeyLine.ID > this.AdapterContext.MaxIDKeyLineUsed)
				{
					this.AdapterContext.MaxIDKeyLineUsed = importedKeyLine.ID;
				}
				// Only name and marking come from the XML, each passed through GetString with its
				// size limit from DataModelSizes; AltMarking and Notes start empty.
				importedKeyLine.Name = GetString(keyCutting.Name, DataModelSizes.KeyLines.Name);
				importedKeyLine.Marking = GetString(keyCutting.Marking, DataModelSizes.KeyLines.Marking);
				importedKeyLine.AltMarking = "";
				importedKeyLine.Notes = "";
				importedKeyLine.CreationMode = KeyCreationMode.Imported;
				importedKeyLine.Status = KeyStatus.None;
				importedKeyLine.IDExternal = keyCutting.ID;
				// LinePosition mirrors the ID, so lines keep their XML order.
				importedKeyLine.LinePosition = importedKeyLine.ID;
				// Both lookups are keyed by the XML ID, which the key groups adapter later uses as
				// the key cutting reference to find the stored line.
				this.AdapterContext.DataLookups.ImportedKeyLines.Add(importedKeyLine.IDExternal, importedKeyLine);
				this.AdapterContext.DataLookups.ImportedKeyLinesXML.Add(importedKeyLine.IDExternal, keyCutting);
				
				ServiceLocator.Current.GetService<IKeyLinesTransceiver>().CreateKeyLine(importedKeyLine);
				
				// Counters start at zero for each stored line; the key groups adapter increments
				// KeyLineKeyGroupsQty by key line ID and relies on this entry.
				this.AdapterContext.DataLookups.KeyLineKeyGroupsQty.Add(importedKeyLine.ID, 0);
				this.AdapterContext.DataLookups.KeyLineMechanicalKeysQty.Add(importedKeyLine.ID, 0);
				this.AdapterContext.Issues.ImportedCount++;
				ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
				logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), this.AdapterContext.Data.MKSInfo.MKSName, "Keyline", LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(this.AdapterContext.Data.MKSInfo.MKSName, importedKeyLine.Name, importedKeyLine.Marking), LogBusinessAction.Import));
			}
		}

		/// <summary>
		/// Merges the XML cuttings into the key lines already stored for the system: a cutting
		/// whose ID matches a stored line's external ID updates that line, any other becomes a new
		/// line with an ID from the system counters. For an existing line only an empty name or
		/// marking is refilled from the XML; every other field is kept.
		/// </summary>
		public void Update()
		{
			var systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

			// Snapshot taken before the loop and read only to decide whether new lines get a
			// LinePosition, so lines created in this run do not affect it.
			List<KeyLine> importedKeyLines = new List<KeyLine>(ServiceLocator.Current.GetService<IKeyLinesTransceiver>().GetKeyLinesBySystem(this.AdapterContext.IDSystem));

			bool newIDKeyLine = false;
			int keyCuttingsCount = this.AdapterContext.Data.KeyCuttings.Count;
			ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, keyCuttingsCount, 0);
			for (int i = 0; i < keyCuttingsCount; i++)
			{
				ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
				ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, keyCuttingsCount, i + 1);
				XMLKeyCutting keyCutting = this.AdapterContext.Data.KeyCuttings[i];
				if (keyCutting.Name == "CM")
				{
					continue;
				}

				if (keyCutting.ID == "u21111-u21111")
				{
					continue;
				}

				bool created = false;
				KeyLine importedKeyLine = this.GetKeyLinesByExternalID(keyCutting.ID);
				if (importedKeyLine == null)
				{
					importedKeyLine = new KeyLine();
					created = true;
				}

				if (created)
				{
					importedKeyLine.IDSystem = this.AdapterContext.IDSystem;
				}

				if (created)
				{
					importedKeyLine.ID = systemCountersService.GetNextIDKeyLine(this.AdapterContext.IDSystem);
					newIDKeyLine = true;
				}

				if (IsEmptyField(importedKeyLine.Name))
				{
					importedKeyLine.Name = GetString(keyCutting.Name, DataModelSizes.KeyLines.Name);
				}

				if (IsEmptyField(importedKeyLine.Marking))
				{
					importedKeyLine.Marking = GetString(keyCutting.Marking, DataModelSizes.KeyLines.Marking);
				}

				if (created)
				{
					importedKeyLine.AltMarking = "";
				}

				if (created)
				{
					importedKeyLine.Notes = "";
				}

				if (created)
				{
					importedKeyLine.CreationMode = KeyCreationMode.Imported;
				}

				if (created)
				{
					importedKeyLine.Status = KeyStatus.None;
				}

				if (created)
				{
					importedKeyLine.IDExternal = keyCutting.ID;
				}

				// A new line gets LinePosition equal to its ID only if some line stored before
				// this run has a nonzero position; otherwise the field keeps the value the new
				// KeyLine was built with.
				if (created)
				{
					if (importedKeyLines.FindAll(element => element.LinePosition != 0).Count > 0)
					{
						importedKeyLine.LinePosition = importedKeyLine.ID;
					}
				}


				this.AdapterContext.DataLookups.ImportedKeyLines.Add(importedKeyLine.IDExternal, importedKeyLine);
				this.AdapterContext.DataLookups.ImportedKeyLinesXML.Add(importedKeyLine.IDExternal, keyCutting);
				// Only lines created here go into ExtendedKeyLines, while ImportedKeyLines gets
				// every processed line so key groups can reference existing and new lines alike.
				if (created)
				{
					this.AdapterContext.DataLookups.ExtendedKeyLines.Add(importedKeyLine.IDExternal, importedKeyLine);
				}
				if (created)
				{
					ServiceLocator.Current.GetService<IKeyLinesTransceiver>().CreateKeyLine(importedKeyLine);
				}
				else
				{
					ServiceLocator.Current.GetService<IKeyLinesTransceiver>().UpdateKeyLine(importedKeyLine);
				}
				this.AdapterContext.DataLookups.KeyLineKeyGroupsQty.Add(importedKeyLine.ID, 0);
				this.AdapterContext.DataLookups.KeyLineMechanicalKeysQty.Add(importedKeyLine.ID, 0);
				// The flag is not cleared inside the loop, so once one line has been created the
				// counters are saved after that entry and after each later one.
				if (newIDKeyLine)
				{
					systemCountersService.UpdateSystemCounters();
				}
				ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
				// Created lines are logged as ImportExtension and counted in ImportedCount;
				// updated ones are logged as UpdateExtension and not counted.
				if (created)
				{
					logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), this.AdapterContext.Data.MKSInfo.MKSName, "Keyline", LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(this.AdapterContext.Data.MKSInfo.MKSName, importedKeyLine.Name, importedKeyLine.Marking), LogBusinessAction.ImportExtension));
					this.AdapterContext.Issues.ImportedCount++;
				}
				else
				{
					logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), this.AdapterContext.Data.MKSInfo.MKSName, "Keyline", LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(this.AdapterContext.Data.MKSInfo.MKSName, importedKeyLine.Name, importedKeyLine.Marking), LogBusinessAction.UpdateExtension));
				}
			}
		}

		/// <summary>
		/// Looks up a stored key line of the context's system by external ID; Update treats a null
		/// result as a line to create.
		/// </summary>
		private KeyLine GetKeyLinesByExternalID(string externalIDKey)
		{
			return ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLineByExternalID(this.AdapterContext.IDSystem, externalIDKey);
		}
	}
}
