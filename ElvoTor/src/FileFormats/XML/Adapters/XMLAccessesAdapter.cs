/*
 * Builds and adjusts the per-key access matrices of a lock chart from imported XML data. Save
 * creates an Accesses record for each imported key line, key group and electronic key, then layers
 * cylinder key cuttings, cylinder groups, cylinder access lists and key access lists over them,
 * cascading from key line to key group to electronic key. Update does the same against a system
 * that already holds data: writes depend on whether an entity is in the extended lookups or its
 * cylinder allows updates on import, and a last pass fills only cells that are still empty. Each
 * pass collects the records it changed, persists them with UpdateAccesses at its end, and later
 * passes read them back by ID, so the pass order decides which value wins.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Lockchart;

namespace ElvoTor.FileFormats.XML.Adapters {
  /// <summary>
  /// Holds no state of its own beyond the inherited AdapterContext. That context supplies IDSystem,
  /// the parsed XML in Data, and the DataLookups dictionaries, which are keyed by XML reference
  /// strings and split into imported and extended sets. Each method fetches its services from
  /// ServiceLocator when it runs, so the class relies on the services being registered before Save
  /// or Update is called.
  /// </summary>
  public class XMLAccessesAdapter : XMLAdapterBase {
    #region ctor

    /// <summary>
    /// Only hands the context to the base class. No pass runs here; Save and Update read the
    /// lookups as they stand at the time they are called.
    /// </summary>
    public XMLAccessesAdapter(XMLAdapterContext context) : base(context) {
    }

    #endregion

    #region Save

    /// <summary>
    /// Runs the seven passes in a fixed order. Each pass relies on the records that the previous
    /// passes have already persisted.
    /// </summary>
    public void Save() {
      // Seven matches the seven passes below. The bar is set to 0 of 7 before the first pass, and
      // it reaches 7 of 7 only after the service reset at the end.
      int numberOfSteps = 7;
      int numberOfStepsFinished = 0;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      // Creating the records must come first, because every later pass fetches them by key type
      // and ID through GetAccessesByID instead of creating them.
      this.SaveKeyLineAccesses();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      this.SaveKeyGroupAccesses();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      this.SaveElectronicKeyAccesses();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      // This key-line pass writes the baseline cells: OFF on electronic sides and Disabled on
      // mechanical ones. It runs before the key group and electronic key passes, so those passes
      // can switch single sides ON on top of that baseline.
      this.ApplyCylinderAccessesToAccessesOfKeyLinesKeyGroupsAndElectronicKeys();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      // Cylinder access lists authorise key groups side by side. The resulting cell is cascaded to
      // each group's electronic keys, overwriting what the key-line cascade gave them for that
      // cylinder.
      this.ApplyCylinderAccessesToAccessesOfKeyGroups();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      // Electronic key entries from the cylinder access lists run after the key group pass. Their
      // LOAK grants and LOUK withdrawals therefore override the values that the keys inherited
      // from their group.
      this.ApplyCylinderAccessesToAccessesOfElectronicKeys();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      // Key access lists are applied last. They only raise the first part of two-part values, so
      // they refine what the cylinder-side passes left and do not replace it.
      this.ApplyKeyAccessesToAccessesOfElectronicKeys();
      numberOfStepsFinished++;

      // The reset runs only after every pass has persisted its records with UpdateAccesses. The
      // final progress report follows it, which is why the counter was incremented before this
      // point.
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
      accessesService.Reset(this.AdapterContext.IDSystem, false);
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

    }

    #endregion

    #region Update

    /// <summary>
    /// Runs eleven passes for an import into an existing system. Entities in the extended lookups
    /// are handled separately from imported ones that already existed, and a cylinder's
    /// UpdateAccessesOnImport flag lets existing entities take imported values.
    /// </summary>
    public void Update() {
      // Eleven matches the passes below. The counter is incremented after each pass, and the last
      // report comes once the access service has been reset.
      int numberOfSteps = 11;
      int numberOfStepsFinished = 0;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      // The three create passes come first. They give each extended key line, key group and
      // electronic key a record whose cylinder group columns are already set, before any cylinder
      // data is applied.
      this.UpdateKeyLineAccessesFromKeyLines();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      this.UpdateKeyGroupAccessesFromKeyGroups();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      this.UpdateElectronicKeyAccesesFromElectronicKeys();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      // Extended cylinders are applied to key lines and to the key groups and electronic keys that
      // are not extended. This comes before the general cylinder passes that run over all imported
      // cylinders.
      this.UpdateCylinderAccessesFromKeyLinesAccessesKeyGroupsAccessesElectronicKeysAccesses();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      this.UpdateKeyGroupAndElectronicKeyAccessesFromExtendedCylinders();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      this.UpdateElectronicKeyAccessesFromExtendedCylinders();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      // The passes over all imported cylinders follow, in the same key line, key group, electronic
      // key order used by Save. Writes are limited to extended entities or to cylinders flagged
      // for updates on import.
      this.UpdateKeyLineAccessesFromCylinders();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      this.UpdateKeyGroupAndElectronicKeyAccessesFromCylinders();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      this.UpdateElectronicKeyAccessesFromCylinders();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);

      // Key access lists are applied here, but only for extended electronic keys, after all
      // cylinder-side values are in place.
      this.UpdateCylinderAccessesFromKeys();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      // This fill pass runs last and writes only cells that are empty. It cannot overwrite a value
      // written by an earlier pass; it only supplies the key-line baseline for cells still blank.
      this.ApplyCylinderAccessesToEmptyAccesses();
      numberOfStepsFinished++;
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, numberOfSteps, numberOfStepsFinished);

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
      accessesService.Reset(this.AdapterContext.IDSystem, false);
      ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, numberOfSteps, numberOfStepsFinished);
    }

    #endregion

    #region Save LoadedData

    /// <summary>
    /// Creates one record per imported key line under AccessesKeyType.KeyLine, using the key line's
    /// ID. The key-line passes later fetch it back with the same key type and ID. With no imported
    /// key lines, nothing is created.
    /// </summary>
    private void SaveKeyLineAccesses() {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      int count = this.AdapterContext.DataLookups.ImportedKeyLines.Count;
      // The values are copied to a list so they can be indexed. The loop bound is the dictionary
      // count taken just before, so both describe the same entries.
      List<KeyLine> importedKeyLines = this.AdapterContext.DataLookups.ImportedKeyLines.Values.ToList();
      for (int i = 0; i < count; i++) {
        KeyLine keyLine = importedKeyLines[i];
        Accesses accesses = accessesService.CreateAccesses(this.AdapterContext.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
      }
    }

    /// <summary>
    /// Creates one record per imported key group under AccessesKeyType.KeyGroup. These records are
    /// later fetched by the key group cascades and by the pass over cylinder access lists.
    /// </summary>
    private void SaveKeyGroupAccesses() {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      int count = this.AdapterContext.DataLookups.ImportedKeyGroups.Count;
      List<KeyGroup> importedKeyGroups = this.AdapterContext.DataLookups.ImportedKeyGroups.Values.ToList();
      for (int i = 0; i < count; i++) {
        KeyGroup keyGroup = importedKeyGroups[i];
        Accesses accesses = accessesService.CreateAccesses(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
      }
    }

    /// <summary>
    /// Creates one record per imported electronic key under AccessesKeyType.ElectronicKey. The
    /// cascades, the LOAK and LOUK passes and the key access pass all fetch these records by this
    /// ID.
    /// </summary>
    private void SaveElectronicKeyAccesses() {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      int count = this.AdapterContext.DataLookups.ImportedElectronicKeys.Count;
      List<ElectronicKey> importedElectronicKeys = this.AdapterContext.DataLookups.ImportedElectronicKeys.Values.ToList();
      for (int i = 0; i < count; i++) {
        ElectronicKey electronicKey = importedElectronicKeys[i];
        Accesses accesses = accessesService.CreateAccesses(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
      }
    }

    /// <summary>
    /// Writes key-line cells from two sources: each imported cylinder's authorised key cuttings,
    /// then each cylinder group's required key cuttings. Each write is cascaded to the key groups
    /// on that key line and to their electronic keys. All changed records are collected in
    /// updatedAccesses and persisted once at the end.
    /// </summary>
    private void ApplyCylinderAccessesToAccessesOfKeyLinesKeyGroupsAndElectronicKeys() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      // Caches the last resolved key line ref. Consecutive cuttings with the same ref reuse
      // keyLine and accesses without another lookup; for example, refs K1, K1, K2 cost two
      // lookups. The cache is shared by both loops below, so it carries over from the last
      // cylinder to the first cylinder group.
      string lastKeyLineXMLID = "";
      KeyLine keyLine = null;
      Accesses accesses = null;

      int count = this.AdapterContext.DataLookups.ImportedCylindersXML.Count;
      List<XMLCylinder> cylindersXML = this.AdapterContext.DataLookups.ImportedCylindersXML.Values.ToList();
      for (int i = 0; i < count; i++) {
        XMLCylinder cylinderXML = cylindersXML[i];
        // cylinder supplies both the column that is written, through AccessesIndex, and the type
        // that chooses the key-line values.
        bool foundCylinder = this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(cylinderXML.ID, out Cylinder cylinder);

        int numOfAuthorisedKeyCuttings = cylinderXML.AuthorisedKeyCuttings.Count;
        for (int authorisedKeyCuttingNumber = 0; authorisedKeyCuttingNumber < numOfAuthorisedKeyCuttings; authorisedKeyCuttingNumber++) {

          string authorisedKeyCuttingRef = cylinderXML.AuthorisedKeyCuttings[authorisedKeyCuttingNumber].Ref;
          // A new lookup happens when the ref differs from the cached one or no key line is
          // cached. A ref missing from ImportedKeyLines skips only this cutting through continue.
          if (lastKeyLineXMLID != authorisedKeyCuttingRef || keyLine == null) {
            if (!this.AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(authorisedKeyCuttingRef, out keyLine)) {
              continue;
            }
            else {
              lastKeyLineXMLID = authorisedKeyCuttingRef;
              accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
            }
          }

          //Set Access on KeyLine
          AccessTypes accessTypes = this.BuildKeyLineCylinderTypeAccessesTypes(cylinder);
          // Both sides of the cylinder's column are overwritten with the key-line values. For
          // example, an ME cylinder gives (Disabled, OFF). The same cell then goes unchanged to
          // every key group on this key line, and to their electronic keys, where dynamic keys get
          // the two-part form.
          accesses.SetAccess(cylinder.AccessesIndex, accessTypes);


          //Set Access on KeyGroups And Electronickeys
          this.ApplyCylinderAccessesToKeyGroupsAndElectronicKeys(keyLine.ID, cylinder.AccessesIndex, accessTypes, ref updatedAccesses);


          // The IndexOf check keeps each record in the list once, so the final loop calls
          // UpdateAccesses once per record however many cuttings touched it.
          if (updatedAccesses.IndexOf(accesses) == -1) {
            updatedAccesses.Add(accesses);
          }
        }
      }


      //CLIQCylinderGroups
      int cylinderGroupCount = this.AdapterContext.DataLookups.ImportedCLIQCylinderGroupsXML.Count;
      // Cylinder groups contribute a fixed (ON, None) cell to each key line they require, in the
      // column given by the group's own AccessesIndex. The cell cascades like cylinder cells, so a
      // dynamic key in a matching key group ends up with (OFF_ON, None).
      List<XMLCylinderGroup> cylindergroupsXML = this.AdapterContext.DataLookups.ImportedCLIQCylinderGroupsXML.Values.ToList();
      for (int i = 0; i < cylinderGroupCount; i++) {
        XMLCylinderGroup cylinderGroupXML = cylindergroupsXML[i];
        bool foundCylinderGroup = this.AdapterContext.DataLookups.ImportedCLIQCylinderGroups.TryGetValue(cylinderGroupXML.ID, out CLIQCylinderGroup cylinderGroup);

        int numOfRequiredKeylineCuttings = cylinderGroupXML.RequiredKeyCutting.Count;
        for (int requiredKeylineCuttingNumber = 0; requiredKeylineCuttingNumber < numOfRequiredKeylineCuttings; requiredKeylineCuttingNumber++) {

          string requiredKeyCuttingRef = cylinderGroupXML.RequiredKeyCutting[requiredKeylineCuttingNumber].Ref;
          // Uses the same cached ref as the cylinder loop. A group whose first required cutting
          // matches the last cylinder cutting reuses that key line's record.
          if (lastKeyLineXMLID != requiredKeyCuttingRef || keyLine == null) {
            if (!this.AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(requiredKeyCuttingRef, out keyLine)) {
              continue;
            }
            else {
              lastKeyLineXMLID = requiredKeyCuttingRef;
              accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
            }
          }

          //Set Access on KeyLine
          AccessTypes accessTypes = new AccessTypes(AccessType.ON, AccessType.None);
          accesses.SetAccess(cylinderGroup.AccessesIndex, accessTypes);


          //Set Access on KeyGroups And Electronickeys
          this.ApplyCylinderAccessesToKeyGroupsAndElectronicKeys(keyLine.ID, cylinderGroup.AccessesIndex, accessTypes, ref updatedAccesses);


          if (updatedAccesses.IndexOf(accesses) == -1) {
            updatedAccesses.Add(accesses);
          }
        }
      }


      // Each collected record is written once, after all cylinders and cylinder groups have been
      // applied in memory.
      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    /// <summary>
    /// Copies one key-line cell to every imported key group whose IDKeyLine matches, then hands it
    /// on to that group's electronic keys. Each call scans all imported key groups, so the cost
    /// grows with key groups times cuttings. The list is passed by ref and is only appended to.
    /// </summary>
    private void ApplyCylinderAccessesToKeyGroupsAndElectronicKeys(int keyLineID, int accessesCylinderIndex, AccessTypes accessTypes, ref List<Accesses> updatedAccesses) {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      List<KeyGroup> keyGroups = this.AdapterContext.DataLookups.ImportedKeyGroups.Values.ToList();
      int numOfKeyGroups = keyGroups.Count;
      for (int j = 0; j < numOfKeyGroups; j++) {
        KeyGroup keyGroup = keyGroups[j];
        if (keyGroup.IDKeyLine == keyLineID) {
          Accesses keyGroupAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
          keyGroupAccesses.SetAccess(accessesCylinderIndex, accessTypes);
          if (updatedAccesses.IndexOf(keyGroupAccesses) == -1) {
            updatedAccesses.Add(keyGroupAccesses);
          }
          this.SetElectronicKeysAccessesAccordingToKeyGroupAuthorisation(keyGroup.ID, accessesCylinderIndex, accessTypes, ref updatedAccesses);
        }
      }
    }

    /// <summary>
    /// Writes the given cell into every imported electronic key whose IDKeyGroup matches. Dynamic
    /// keys get the two-part form from
    /// GetDynamicKeyLockchartCylinderEditModeSituationAccordingToLockchartAccessSituation; other
    /// keys get the cell as it is. For example, (ON, OFF) becomes (OFF_ON, OFF_OFF) for a dynamic
    /// key.
    /// </summary>
    private void SetElectronicKeysAccessesAccordingToKeyGroupAuthorisation(int keyGroupID, int accessesCylinderIndex, AccessTypes accessTypes, ref List<Accesses> updatedAccesses) {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      List<ElectronicKey> electronicKeys = this.AdapterContext.DataLookups.ImportedElectronicKeys.Values.ToList();
      int numOfElectronicKeys = electronicKeys.Count;
      for (int k = 0; k < numOfElectronicKeys; k++) {
        ElectronicKey electronicKey = electronicKeys[k];
        if (electronicKey.IDKeyGroup == keyGroupID) {
          Accesses electronicKeyAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
          if (electronicKey.DeviceType == KeyDeviceType.DynamicKey) {
            electronicKeyAccesses.SetAccess(accessesCylinderIndex, this.GetDynamicKeyLockchartCylinderEditModeSituationAccordingToLockchartAccessSituation(accessTypes));
          }
          else {
            electronicKeyAccesses.SetAccess(accessesCylinderIndex, accessTypes);
          }
          if (updatedAccesses.IndexOf(electronicKeyAccesses) == -1) {
            updatedAccesses.Add(electronicKeyAccesses);
          }
        }
      }
    }

    /// <summary>
    /// Applies the key group entries of the cylinder access lists. For each entry, only the
    /// authorised side of the group's cell is set from the cylinder type, and the resulting whole
    /// cell is then cascaded to the group's electronic keys.
    /// </summary>
    private void ApplyCylinderAccessesToAccessesOfKeyGroups() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastKeyGroupXMLID = "";
      KeyGroup keyGroup = null;
      Accesses accesses = null;

      int cylinderAccessCount = AdapterContext.Data.CylinderAccesses.Count;
      int plannedCylinderAccessCount = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses.Count;
      // Programmed and planned cylinder accesses are walked as one index range. For example, 3
      // programmed and 2 planned give indexes 0 to 4, and indexes 3 and 4 read planned entries 0
      // and 1 (index minus cylinderAccessCount).
      for (int cylinderAccessNumber = 0; cylinderAccessNumber < cylinderAccessCount + plannedCylinderAccessCount; cylinderAccessNumber++) {

        XMLCylinderAccess cylinderAccess;
        if (cylinderAccessNumber < cylinderAccessCount) {
          cylinderAccess = AdapterContext.Data.CylinderAccesses[cylinderAccessNumber];
        }
        else {
          cylinderAccess = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses[cylinderAccessNumber - cylinderAccessCount];
        }
        bool foundCylinder = this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(cylinderAccess.Ref, out Cylinder cylinder);
        // A side other than A or B throws, which aborts the whole Save after the earlier passes
        // have already been persisted.
        LockchartAccessSide side = GetLockchartAccessSideFromXMLCylinderSide(cylinderAccess.Side);
        if (side == LockchartAccessSide.None) {
          throw new Exception(@"Parameter error: Lockchart access side none", null);
        }

        int numOfAuthorisedKeyGroups = cylinderAccess.LOAKGroups.Count;
        for (int authorisedKeyGroupNumber = 0; authorisedKeyGroupNumber < numOfAuthorisedKeyGroups; authorisedKeyGroupNumber++) {
          XMLAuthorisedKeyGroup authorisedKeyGroup = cylinderAccess.LOAKGroups[authorisedKeyGroupNumber];
          // Refs that match the template IDs checked by IsNoCommunicationKeyOrDynamic are skipped
          // entirely, so these entries change neither a group nor its keys.
          if (!this.IsNoCommunicationKeyOrDynamic(authorisedKeyGroup.Ref)) {
            string authorisedKeyGroupRef = authorisedKeyGroup.Ref;
            // The cache works as in the key-line pass and is shared across all cylinder accesses.
            // An unknown group ref skips just this entry.
            if (lastKeyGroupXMLID != authorisedKeyGroupRef || keyGroup == null) {
              if (!this.AdapterContext.DataLookups.ImportedKeyGroups.TryGetValue(authorisedKeyGroupRef, out keyGroup)) {
                continue;
              }
              else {
                lastKeyGroupXMLID = authorisedKeyGroupRef;
                accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
              }
            }

            AccessTypes keyGroupCylinderAccessTypes = this.BuildCylinderTypeAccessesTypesForKeyGroup(cylinder, side);
            // Only the authorised side's component is written, so the other side keeps what
            // earlier passes or entries left there. For example, an EE column holding (OFF, OFF)
            // from the key-line pass becomes (OFF, ON) after a side B entry, and (ON, ON) after a
            // later side A entry for the same group.
            if (side == LockchartAccessSide.A) {
              accesses.SetAccessA(cylinder.AccessesIndex, keyGroupCylinderAccessTypes.A);
            }
            else if (side == LockchartAccessSide.B) {
              accesses.SetAccessB(cylinder.AccessesIndex, keyGroupCylinderAccessTypes.B);
            }
            else {
              accesses.SetAccess(cylinder.AccessesIndex, keyGroupCylinderAccessTypes);
            }
            // The cascade receives the whole cell read back after the write, not just the built
            // values. Electronic keys therefore get both sides as the group now holds them; in the
            // example above, a dynamic key would get (OFF_ON, OFF_ON).
            this.SetElectronicKeysAccessesAccordingToKeyGroupAuthorisation(keyGroup.ID, cylinder.AccessesIndex, accesses.GetAccess(cylinder.AccessesIndex), ref updatedAccesses);

            if (updatedAccesses.IndexOf(accesses) == -1) {
              updatedAccesses.Add(accesses);
            }
          }
        }
      }

      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    /// <summary>
    /// Applies the electronic key entries of the cylinder access lists directly to each key's
    /// record. LOAK entries grant a side from the cylinder type; LOUK entries withdraw a side from
    /// the key's current cell. All changed records are persisted at the end.
    /// </summary>
    private void ApplyCylinderAccessesToAccessesOfElectronicKeys() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastElectronicKeyXMLID = "";
      ElectronicKey electronicKey = null;
      Accesses accesses = null;

      int cylinderAccessCount = AdapterContext.Data.CylinderAccesses.Count;
      int plannedCylinderAccessCount = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses.Count;
      for (int cylinderAccessNumber = 0; cylinderAccessNumber < cylinderAccessCount + plannedCylinderAccessCount; cylinderAccessNumber++) {

        XMLCylinderAccess cylinderAccess;
        if (cylinderAccessNumber < cylinderAccessCount) {
          cylinderAccess = AdapterContext.Data.CylinderAccesses[cylinderAccessNumber];
        }
        else {
          cylinderAccess = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses[cylinderAccessNumber - cylinderAccessCount];
        }
        bool foundCylinder = this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(cylinderAccess.Ref, out Cylinder cylinder);
        LockchartAccessSide side = GetLockchartAccessSideFromXMLCylinderSide(cylinderAccess.Side);
        if (side == LockchartAccessSide.None) {
          throw new Exception(@"Parameter error: Lockchart access side none", null);
        }

        //LOAKElecKeys
        int numOfLOAKElecKeys = cylinderAccess.LOAKElecKeys.Count;
        // LOAK entries set the authorised side from the cylinder type in the same way as for key
        // groups. No device-type conversion happens here, so a dynamic key receives plain ON on
        // that side.
        for (int authorisedElectronicKeyNumber = 0; authorisedElectronicKeyNumber < numOfLOAKElecKeys; authorisedElectronicKeyNumber++) {

          string electronicKeyRef = cylinderAccess.LOAKElecKeys[authorisedElectronicKeyNumber].Ref;
          // The key cache is shared between the LOAK and LOUK loops and across cylinder accesses.
          // A LOUK entry for the key just granted therefore reuses the same record.
          if (lastElectronicKeyXMLID != electronicKeyRef || electronicKey == null) {
            if (!this.AdapterContext.DataLookups.ImportedElectronicKeys.TryGetValue(electronicKeyRef, out electronicKey)) {
              continue;
            }
            else {
              lastElectronicKeyXMLID = electronicKeyRef;
              accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            }
          }

          AccessTypes electronicKeyCylinderAccessTypes = this.BuildCylinderTypeAccessesTypesForKeyGroup(cylinder, side);

          if (side == LockchartAccessSide.A) {
            accesses.SetAccessA(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes.A);
          }
          else if (side == LockchartAccessSide.B) {
            accesses.SetAccessB(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes.B);
          }
          else {
            accesses.SetAccess(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes);
          }

          if (updatedAccesses.IndexOf(accesses) == -1) {
            updatedAccesses.Add(accesses);
          }
        }

        //LOUKElecKeys
        numOfLOAKElecKeys = cylinderAccess.LOUKElecKeys.Count;
        // LOUK entries withdraw access. The current cell is read, only the entry's side goes
        // through GetInverseAccessTypeForUnauthorization, and the whole cell is written back. For
        // example, (ON, OFF) with a side A entry becomes (OFF, OFF), and (ON_ON, None) becomes
        // (ON_OFF, None).
        for (int authorisedElectronicKeyNumber = 0; authorisedElectronicKeyNumber < numOfLOAKElecKeys; authorisedElectronicKeyNumber++) {

          string electronicKeyRef = cylinderAccess.LOUKElecKeys[authorisedElectronicKeyNumber].Ref;
          if (lastElectronicKeyXMLID != electronicKeyRef || electronicKey == null) {
            if (!this.AdapterContext.DataLookups.ImportedElectronicKeys.TryGetValue(electronicKeyRef, out electronicKey)) {
              continue;
            }
            else {
              lastElectronicKeyXMLID = electronicKeyRef;
              accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            }
          }

          AccessTypes electronicKeyCylinderAccessTypes = accesses.GetAccess(cylinder.AccessesIndex);

          // A separate AccessTypes is built, so the inverse is taken from the values read while
          // the new cell is put together on its own.
          AccessTypes electronicKeyCylinderAccessTypesNew = new AccessTypes(electronicKeyCylinderAccessTypes.A, electronicKeyCylinderAccessTypes.B);

          if (side == LockchartAccessSide.A) {
            AccessType accessType = GetInverseAccessTypeForUnauthorization(electronicKeyCylinderAccessTypes.A);
            electronicKeyCylinderAccessTypesNew.A = accessType;
          }
          if (side == LockchartAccessSide.B) {
            AccessType accessType = GetInverseAccessTypeForUnauthorization(electronicKeyCylinderAccessTypes.B);
            electronicKeyCylinderAccessTypesNew.B = accessType;
          }
          accesses.SetAccess(cylinder.AccessesIndex, electronicKeyCylinderAccessTypesNew);

          if (updatedAccesses.IndexOf(accesses) == -1) {
            updatedAccesses.Add(accesses);
          }
        }
      }

      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    /// <summary>
    /// Key access entries list the cylinders a key may open. For each listed cylinder, only the
    /// named side goes through GetAccessTypeForAuthorization, so two-part values get their first
    /// part set ON and single values are unchanged. Unlike the cylinder passes, each key's record
    /// is persisted right after its own list.
    /// </summary>
    private void ApplyKeyAccessesToAccessesOfElectronicKeys() {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      // The cylinder cache is shared across all key access entries, programmed and planned.
      string lastCylinderXMLID = "";
      Cylinder cylinder = null;

      int keyAccessCount = AdapterContext.Data.KeyAccesses.Count;
      int plannedKeyAccessCount = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.KeyAccesses.Count;
      for (int keyAccessNumber = 0; keyAccessNumber < keyAccessCount + plannedKeyAccessCount; keyAccessNumber++) {
        XMLKeyAccess keyAccess;
        if (keyAccessNumber < keyAccessCount) {
          keyAccess = AdapterContext.Data.KeyAccesses[keyAccessNumber];
        }
        else {
          keyAccess = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.KeyAccesses[keyAccessNumber - keyAccessCount];
        }
        bool foundElectronicKey = this.AdapterContext.DataLookups.ImportedElectronicKeys.TryGetValue(keyAccess.Ref, out ElectronicKey electronicKey);
        // The key's record is fetched once per key access entry and is modified in memory for
        // every cylinder in its list.
        Accesses accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

        int numOfAuthorisedCylinder = keyAccess.LOALCylinders.Count;
        for (int authorisedCylindersNumber = 0; authorisedCylindersNumber < numOfAuthorisedCylinder; authorisedCylindersNumber++) {
          XMLAuthorisedCylinder authorisedCylinder = keyAccess.LOALCylinders[authorisedCylindersNumber];
          string authorisedCylinderRef = authorisedCylinder.Ref;
          if (lastCylinderXMLID != authorisedCylinderRef || cylinder == null) {
            if (!this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(authorisedCylinderRef, out cylinder)) {
              continue;
            }
            else {
              lastCylinderXMLID = authorisedCylinderRef;
            }
          }

          AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);
          AccessType accessType = accessTypes.A;
          // Side "B" reads and writes the B component, and side "A" reads and writes A. For
          // example, (OFF_OFF, OFF_ON) with a side B entry becomes (OFF_OFF, ON_ON).
          if (authorisedCylinder.Side == "B") {
            accessType = accessTypes.B;
          }

          AccessType accessTypeAuthorised = GetAccessTypeForAuthorization(accessType);
          if (authorisedCylinder.Side == "A") {
            accessTypes.A = accessTypeAuthorised;
          }
          else {
            accessTypes.B = accessTypeAuthorised;
          }

          accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
        }
        // Each key is persisted as soon as its cylinders are applied, so a key listed twice is
        // written twice, with the second write building on the first.
        accessesService.UpdateAccesses(accesses);
      }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Compares a ref with template IDs from AppSettings: three exact comparisons and one substring
    /// test, where any ref containing that fragment matches. The key group passes skip matching
    /// refs, so cylinder accesses never reach those groups or their keys through these passes.
    /// </summary>
    private bool IsNoCommunicationKeyOrDynamic(string key) {
      if (key == AppSettings.TemplateKeyIDExternalGeneratorKeyType_0 || key == AppSettings.TemplateKeyIDExternalKeyOnTimeLimited) {
        return true;
      }
      if (key == AppSettings.TemplateKeyIDExternalGeneratorKeyType_1NoCommunication || key.IndexOf(AppSettings.TemplateKeyIDExternalEndoscopePartial)!=-1) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Any XML side other than A or B maps to None, and every caller turns None into an exception.
    /// </summary>
    private LockchartAccessSide GetLockchartAccessSideFromXMLCylinderSide(XMLCylinderSideType side) {
      if (side == XMLCylinderSideType.A) {
        return LockchartAccessSide.A;
      }
      if (side == XMLCylinderSideType.B) {
        return LockchartAccessSide.B;
      }
      return LockchartAccessSide.None;
    }

    /// <summary>
    /// Gives the key-line baseline for a cylinder column: OFF for each electronic side, Disabled
    /// for each mechanical side, and None for an absent side. The single-sided types E_ and _E both
    /// give (OFF, None); M_ and _M both give (Disabled, None). For example, EM gives (OFF,
    /// Disabled), and an unknown type gives (None, None).
    /// </summary>
    private AccessTypes BuildKeyLineCylinderTypeAccessesTypes(Cylinder cylinder) {
      switch (cylinder.Type) {
        case CylinderType.E_:
        case CylinderType._E:
          return new AccessTypes(AccessType.OFF, AccessType.None);
        case CylinderType.EE:
          return new AccessTypes(AccessType.OFF, AccessType.OFF);
        case CylinderType.ME:
          return new AccessTypes(AccessType.Disabled, AccessType.OFF);
        case CylinderType.EM:
          return new AccessTypes(AccessType.OFF, AccessType.Disabled);
        case CylinderType.M_:
        case CylinderType._M:
          return new AccessTypes(AccessType.Disabled, AccessType.None);
        case CylinderType.MM:
          return new AccessTypes(AccessType.Disabled, AccessType.Disabled);
        default:
          return new AccessTypes(AccessType.None, AccessType.None);
      }
    }

    /// <summary>
    /// Gives the values for an authorised group or key: ON for an electronic side and Disabled for
    /// a mechanical one. Only EE depends on the side, with the authorised side ON and the other
    /// OFF. For example, EE with side B gives (OFF, ON), and callers then write just the B
    /// component.
    /// </summary>
    private AccessTypes BuildCylinderTypeAccessesTypesForKeyGroup(Cylinder cylinder, LockchartAccessSide side) {
      switch (cylinder.Type) {
        case CylinderType.E_:
          return new AccessTypes(AccessType.ON, AccessType.None);
        case CylinderType._E:
          return new AccessTypes(AccessType.None, AccessType.ON);
        case CylinderType.EE:
          if (side == LockchartAccessSide.A) {
            return new AccessTypes(AccessType.ON, AccessType.OFF);
          }
          if (side == LockchartAccessSide.B) {
            return new AccessTypes(AccessType.OFF, AccessType.ON);
          }
          return new AccessTypes(AccessType.None, AccessType.None);
        case CylinderType.EM:
          return new AccessTypes(AccessType.ON, AccessType.Disabled);
        case CylinderType.ME:
          return new AccessTypes(AccessType.Disabled, AccessType.ON);
        case CylinderType.M_:
        case CylinderType._M:
          return new AccessTypes(AccessType.Disabled, AccessType.None);
        case CylinderType.MM:
          return new AccessTypes(AccessType.Disabled, AccessType.Disabled);
        default:
          return new AccessTypes(AccessType.None, AccessType.None);
      }
    }

    /// <summary>
    /// Converts a cell for a dynamic key side by side: OFF becomes OFF_OFF, ON becomes OFF_ON, and
    /// any other value such as Disabled or None passes through. For example, (ON, Disabled) becomes
    /// (OFF_ON, Disabled).
    /// </summary>
    private AccessTypes GetDynamicKeyLockchartCylinderEditModeSituationAccordingToLockchartAccessSituation(AccessTypes accessTypes) {
      AccessTypes dynamicKeyAccessTypes = new AccessTypes(AccessType.None, AccessType.None);
      for (int sideIndex = 0; sideIndex < 2; sideIndex++) {
        AccessType accessType = accessTypes.A;
        if (sideIndex == 1) {
          accessType = accessTypes.B;
        }
        if (accessType == AccessType.OFF) {
          accessType = AccessType.OFF_OFF;
        }
        else if (accessType == AccessType.ON) {
          accessType = AccessType.OFF_ON;
        }
        if (sideIndex == 0) {
          dynamicKeyAccessTypes.A = accessType;
        }
        else {
          dynamicKeyAccessTypes.B = accessType;
        }
      }
      return dynamicKeyAccessTypes;
    }

    /// <summary>
    /// Withdraws one side: ON becomes OFF, ON_ON becomes ON_OFF, and OFF_ON becomes OFF_OFF, so a
    /// two-part value keeps its first part and loses its second. Any other value, including
    /// Disabled, comes back unchanged.
    /// </summary>
    private AccessType GetInverseAccessTypeForUnauthorization(AccessType accessType) {
      if (accessType == AccessType.ON) {
        return AccessType.OFF;
      }
      else if (accessType == AccessType.ON_ON) {
        return AccessType.ON_OFF;
      }
      else if (accessType == AccessType.OFF_ON) {
        return AccessType.OFF_OFF;
      }
      return accessType;
    }

    /// <summary>
    /// Grants one side of a two-part value by setting its first part ON while keeping the second:
    /// OFF_OFF becomes ON_OFF and OFF_ON becomes ON_ON. Single values such as OFF or ON come back
    /// unchanged.
    /// </summary>
    private AccessType GetAccessTypeForAuthorization(AccessType accessType) {
      if (accessType == AccessType.OFF_OFF) {
        return AccessType.ON_OFF;
      }
      else if (accessType == AccessType.OFF_ON) {
        return AccessType.ON_ON;
      }
      return accessType;
    }

    #endregion

    #region Update KeyLine Accesses From Cylinders

    /// <summary>
    /// Creates a record for each extended key line and sets every cylinder group column in the
    /// system to (Disabled, None). Extended key lines therefore start with no cylinder group access
    /// before any cylinder data is applied. The cylinder group list is fetched again for each key
    /// line.
    /// </summary>
    private void UpdateKeyLineAccessesFromKeyLines() {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
      ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

      int count = this.AdapterContext.DataLookups.ExtendedKeyLines.Count;
      List<KeyLine> keyLines = this.AdapterContext.DataLookups.ExtendedKeyLines.Values.ToList();
      for (int i = 0; i < count; i++) {
        KeyLine keyLine = keyLines[i];
        Accesses accesses = accessesService.CreateAccesses(this.AdapterContext.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);

        ObservableCollection<CylinderGroup> cylinderGroups = cylinderGroupsService.GetCylinderGroupsBySystem(this.AdapterContext.IDSystem);
        int numOfCylinderGroups = cylinderGroups.Count;
        for (int j = 0; j < numOfCylinderGroups; j++) {
          CylinderGroup cylinderGroup = cylinderGroups[j];
          accesses.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
        }

      }
    }

    /// <summary>
    /// Does the same for extended key groups: a new record, with each cylinder group column set to
    /// (Disabled, None).
    /// </summary>
    private void UpdateKeyGroupAccessesFromKeyGroups() {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
      ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

      int count = this.AdapterContext.DataLookups.ExtendedKeyGroups.Count;
      List<KeyGroup> keyGroups = this.AdapterContext.DataLookups.ExtendedKeyGroups.Values.ToList();
      for (int i = 0; i < count; i++) {
        KeyGroup keyGroup = keyGroups[i];
        Accesses accesses = accessesService.CreateAccesses(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);

        ObservableCollection<CylinderGroup> cylinderGroups = cylinderGroupsService.GetCylinderGroupsBySystem(this.AdapterContext.IDSystem);
        int numOfCylinderGroups = cylinderGroups.Count;
        for (int j = 0; j < numOfCylinderGroups; j++) {
          CylinderGroup cylinderGroup = cylinderGroups[j];
          accesses.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
        }

      }
    }

    /// <summary>
    /// Does the same for extended electronic keys. These are the records that the extended-only
    /// branches of the later passes read and write.
    /// </summary>
    private void UpdateElectronicKeyAccesesFromElectronicKeys() {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
      ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

      int count = this.AdapterContext.DataLookups.ExtendedElectronicKeys.Count;
      List<ElectronicKey> electronicKeys = this.AdapterContext.DataLookups.ExtendedElectronicKeys.Values.ToList();
      for (int i = 0; i < count; i++) {
        ElectronicKey electronicKey = electronicKeys[i];
        Accesses accesses = accessesService.CreateAccesses(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

        ObservableCollection<CylinderGroup> cylinderGroups = cylinderGroupsService.GetCylinderGroupsBySystem(this.AdapterContext.IDSystem);
        int numOfCylinderGroups = cylinderGroups.Count;
        for (int j = 0; j < numOfCylinderGroups; j++) {
          CylinderGroup cylinderGroup = cylinderGroups[j];
          accesses.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
        }

      }
    }

    /// <summary>
    /// Applies each imported cylinder's key cuttings to key lines, as in the Save pass, but limited
    /// to key lines in ExtendedKeyLines or to cylinders with UpdateAccessesOnImport. The cascade to
    /// key groups and electronic keys is always called and does its own checks with the cylinder's
    /// flag.
    /// </summary>
    private void UpdateKeyLineAccessesFromCylinders() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastKeyLineXMLID = "";
      KeyLine keyLine = null;
      Accesses accesses = null;

      int count = this.AdapterContext.DataLookups.ImportedCylindersXML.Count;
      List<XMLCylinder> cylindersXML = this.AdapterContext.DataLookups.ImportedCylindersXML.Values.ToList();
      for (int i = 0; i < count; i++) {
        XMLCylinder cylinderXML = cylindersXML[i];
        bool foundCylinder = this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(cylinderXML.ID, out Cylinder cylinder);

        int numOfAuthorisedKeyCuttings = cylinderXML.AuthorisedKeyCuttings.Count;
        for (int authorisedKeyCuttingNumber = 0; authorisedKeyCuttingNumber < numOfAuthorisedKeyCuttings; authorisedKeyCuttingNumber++) {

          // A key line counts as extended when the cutting ref is also found in ExtendedKeyLines.
          bool hasExtendedKeyline = true;
          string authorisedKeyCuttingRef = cylinderXML.AuthorisedKeyCuttings[authorisedKeyCuttingNumber].Ref;
          this.AdapterContext.DataLookups.ExtendedKeyLines.TryGetValue(authorisedKeyCuttingRef, out KeyLine extendedKeyLine);
          if (extendedKeyLine == null) {
            hasExtendedKeyline = false;
          }

          if (lastKeyLineXMLID != authorisedKeyCuttingRef || keyLine == null) {
            if (!this.AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(authorisedKeyCuttingRef, out keyLine)) {
              continue;
            }
            else {
              lastKeyLineXMLID = authorisedKeyCuttingRef;
              // Existing key lines keep their stored cells unless the cylinder allows updates on
              // import. Otherwise accesses is not reloaded, the cached ref is cleared, and the key
              // line is not queued below.
              if (hasExtendedKeyline || cylinder.UpdateAccessesOnImport) {
                accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
              }
              else {
                lastKeyLineXMLID = "";
              }
            }
          }

          //Set Access on KeyLine
          AccessTypes accessTypes = this.BuildKeyLineCylinderTypeAccessesTypes(cylinder);
          // The cell is only written when the record was loaded above, which follows the same
          // condition. The cascade after this point runs whether or not this write happened.
          if (hasExtendedKeyline || cylinder.UpdateAccessesOnImport) {
            accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
          }

          //Set Access on KeyGroups And Electronickeys
          this.SetKeyGroupsAndElectronicKeysAccessesAccordingToKeyLineAuthorisation(keyLine.ID, cylinder.AccessesIndex, accessTypes, ref updatedAccesses, cylinder.UpdateAccessesOnImport);


          // Queuing is skipped for a key line that is neither extended nor on a flagged cylinder,
          // in line with not loading its record above.
          if (!hasExtendedKeyline) {
            if (!cylinder.UpdateAccessesOnImport) {
              continue;
            }
          }
          if (updatedAccesses.IndexOf(accesses) == -1) {
            updatedAccesses.Add(accesses);
          }
        }
      }

      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    /// <summary>
    /// Cascades a key-line cell to the imported key groups on that key line. A group's own cell is
    /// written only if the group is in ExtendedKeyGroups or the cylinder is flagged; its electronic
    /// keys are always handed on.
    /// </summary>
    private void SetKeyGroupsAndElectronicKeysAccessesAccordingToKeyLineAuthorisation(int keyLineID, int accessesCylinderIndex, AccessTypes accessTypes, ref List<Accesses> updatedAccesses, bool updateAccessesOnImport) {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      List<KeyGroup> keyGroups = this.AdapterContext.DataLookups.ImportedKeyGroups.Values.ToList();
      int numOfKeyGroups = keyGroups.Count;
      for (int j = 0; j < numOfKeyGroups; j++) {
        KeyGroup keyGroup = keyGroups[j];
        if (keyGroup.IDKeyLine == keyLineID) {
          bool copied = true;
          // The extended lookup uses the group's IDExternal, the same XML ID that keys the
          // imported lookup.
          this.AdapterContext.DataLookups.ExtendedKeyGroups.TryGetValue(keyGroup.IDExternal, out KeyGroup extendedKeyGroup);
          if (extendedKeyGroup == null) {
            copied = false;
          }
          if (copied || updateAccessesOnImport) {
            Accesses keyGroupAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
            keyGroupAccesses.SetAccess(accessesCylinderIndex, accessTypes);
            if (updatedAccesses.IndexOf(keyGroupAccesses) == -1) {
              updatedAccesses.Add(keyGroupAccesses);
            }
          }
          // This runs for every matching group, even one whose cell was not written; the
          // electronic key step decides for itself which cell to use.
          this.ApplyCylinderAccessesToElectronicKeys(keyGroup.ID, accessesCylinderIndex, accessTypes, ref updatedAccesses, updateAccessesOnImport);
        }
      }
    }

    /// <summary>
    /// Writes a cell into the electronic keys of one key group, with dynamic keys getting the
    /// two-part form. With the import flag set, it takes the given cell and covers all imported
    /// keys of the group.
    /// </summary>
    private void ApplyCylinderAccessesToElectronicKeys(int keyGroupID, int accessesCylinderIndex, AccessTypes accessTypes, ref List<Accesses> updatedAccesses, bool updateAccessesOnImport) {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      List<ElectronicKey> electronicKeys;
      if (!updateAccessesOnImport)
      {
        // Without the flag, the passed cell is replaced by the group's stored cell and only
        // extended electronic keys are considered. An extended key therefore follows its group
        // even when the group itself was not rewritten.
        accessTypes = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroupID).GetAccess(accessesCylinderIndex);
        electronicKeys = this.AdapterContext.DataLookups.ExtendedElectronicKeys.Values.ToList();
      }
      else
      {
        electronicKeys = this.AdapterContext.DataLookups.ImportedElectronicKeys.Values.ToList();
      }
      int numOfElectronicKeys = electronicKeys.Count;
      for (int k = 0; k < numOfElectronicKeys; k++) {
        ElectronicKey electronicKey = electronicKeys[k];
        if (electronicKey.IDKeyGroup == keyGroupID) {
          Accesses electronicKeyAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
          if (electronicKey.DeviceType == KeyDeviceType.DynamicKey) {
            electronicKeyAccesses.SetAccess(accessesCylinderIndex, this.GetDynamicKeyLockchartCylinderEditModeSituationAccordingToLockchartAccessSituation(accessTypes));
          }
          else {
            electronicKeyAccesses.SetAccess(accessesCylinderIndex, accessTypes);
          }
          if (updatedAccesses.IndexOf(electronicKeyAccesses) == -1) {
            updatedAccesses.Add(electronicKeyAccesses);
          }
        }
      }
    }

    #endregion

    #region Update KeyGroup And Electronic Key Accesses From Cylinders

    /// <summary>
    /// Applies the key group entries of the cylinder access lists during Update. Side components
    /// are written for extended groups or flagged cylinders, and the group's resulting cell is
    /// cascaded to electronic keys. Template refs are skipped, and records are persisted together
    /// at the end.
    /// </summary>
    private void UpdateKeyGroupAndElectronicKeyAccessesFromCylinders() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastKeyGroupXMLID = "";
      KeyGroup keyGroup = null;
      Accesses accesses = null;

      int cylinderAccessCount = AdapterContext.Data.CylinderAccesses.Count;
      int plannedCylinderAccessCount = this.AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses.Count;
      for (int cylinderAccessNumber = 0; cylinderAccessNumber < cylinderAccessCount + plannedCylinderAccessCount; cylinderAccessNumber++) {

        XMLCylinderAccess cylinderAccess;
        if (cylinderAccessNumber < cylinderAccessCount) {
          cylinderAccess = AdapterContext.Data.CylinderAccesses[cylinderAccessNumber];
        }
        else {
          cylinderAccess = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses[cylinderAccessNumber - cylinderAccessCount];
        }
        bool foundCylinder = this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(cylinderAccess.Ref, out Cylinder cylinder);
        LockchartAccessSide side = GetLockchartAccessSideFromXMLCylinderSide(cylinderAccess.Side);
        if (side == LockchartAccessSide.None) {
          throw new Exception(@"Parameter error: Lockchart access side none", null);
        }

        int numOfAuthorisedKeyGroups = cylinderAccess.LOAKGroups.Count;
        for (int authorisedKeyGroupNumber = 0; authorisedKeyGroupNumber < numOfAuthorisedKeyGroups; authorisedKeyGroupNumber++) {
          XMLAuthorisedKeyGroup authorisedKeyGroup = cylinderAccess.LOAKGroups[authorisedKeyGroupNumber];
          // The entry ref is first resolved in ImportedKeyGroups; entries whose ref is not
          // imported are ignored.
          bool foundKeyGroup = this.AdapterContext.DataLookups.ImportedKeyGroups.TryGetValue(authorisedKeyGroup.Ref, out KeyGroup importedKeyGroup);
          if (importedKeyGroup != null) {
            // The template check uses the group's IDExternal, not the entry ref.
            if (!this.IsNoCommunicationKeyOrDynamic(importedKeyGroup.IDExternal)) {
              // The group is processed only if its IDExternal also appears as a ref in the same
              // LOAKGroups list. That value, not the entry's ref, drives the cache and the
              // extended lookup below.
              if (cylinderAccess.LOAKGroups.Find(x => x.Ref == importedKeyGroup.IDExternal) != null) {
                bool copied = true;
                string authorisedKeyGroupRef = importedKeyGroup.IDExternal;
                this.AdapterContext.DataLookups.ExtendedKeyGroups.TryGetValue(authorisedKeyGroupRef, out KeyGroup extendedKeyGroup);
                if (extendedKeyGroup == null) {
                  copied = false;
                }

                if (lastKeyGroupXMLID != authorisedKeyGroupRef || keyGroup == null) {
                  if (!this.AdapterContext.DataLookups.ImportedKeyGroups.TryGetValue(authorisedKeyGroupRef, out keyGroup)) {
                    continue;
                  }
                  else {
                    lastKeyGroupXMLID = authorisedKeyGroupRef;
                    accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                  }
                }

                //Only Authorized Cylinders
                AccessTypes keyGroupCylinderAccessTypes = this.BuildCylinderTypeAccessesTypesForKeyGroup(cylinder, side);
                // Only extended groups, or any group on a flagged cylinder, get the authorised
                // side written. Other groups keep their stored side values.
                if (copied || cylinder.UpdateAccessesOnImport) {
                  if (side == LockchartAccessSide.A) {
                    accesses.SetAccessA(cylinder.AccessesIndex, keyGroupCylinderAccessTypes.A);
                  }
                  else if (side == LockchartAccessSide.B) {
                    accesses.SetAccessB(cylinder.AccessesIndex, keyGroupCylinderAccessTypes.B);
                  }
                  else {
                    accesses.SetAccess(cylinder.AccessesIndex, keyGroupCylinderAccessTypes);
                  }
                }
                // The cascade gets the group's cell as it now stands, written or not. Without the
                // flag it reads the stored group cell again and targets only extended electronic
                // keys.
                this.ApplyCylinderAccessesToElectronicKeys(keyGroup.ID, cylinder.AccessesIndex, accesses.GetAccess(cylinder.AccessesIndex), ref updatedAccesses, cylinder.UpdateAccessesOnImport);

                // A group that was not written is not queued, but its electronic keys may already
                // have been queued by the cascade above.
                if (!copied) {
                  if (!cylinder.UpdateAccessesOnImport) {
                    continue;
                  }
                }
                if (updatedAccesses.IndexOf(accesses) == -1) {
                  updatedAccesses.Add(accesses);
                }
              }
            }
          }
        }
      }

      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    #endregion

    #region Update Electronic Key Accesses From Cylinders

    /// <summary>
    /// Applies LOAK and LOUK electronic key entries of the cylinder access lists during Update, in
    /// the same way as the Save pass. Only keys in ExtendedElectronicKeys, or any key on a cylinder
    /// with UpdateAccessesOnImport, are changed.
    /// </summary>
    private void UpdateElectronicKeyAccessesFromCylinders() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastElectronicKeyXMLID = "";
      ElectronicKey electronicKey = null;
      Accesses accesses = null;

      int cylinderAccessCount = AdapterContext.Data.CylinderAccesses.Count;
      int plannedCylinderAccessCount = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses.Count;
      for (int cylinderAccessNumber = 0; cylinderAccessNumber < cylinderAccessCount + plannedCylinderAccessCount; cylinderAccessNumber++) {

        XMLCylinderAccess cylinderAccess;
        if (cylinderAccessNumber < cylinderAccessCount) {
          cylinderAccess = AdapterContext.Data.CylinderAccesses[cylinderAccessNumber];
        }
        else {
          cylinderAccess = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses[cylinderAccessNumber - cylinderAccessCount];
        }
        bool foundCylinder = this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(cylinderAccess.Ref, out Cylinder cylinder);
        LockchartAccessSide side = GetLockchartAccessSideFromXMLCylinderSide(cylinderAccess.Side);
        if (side == LockchartAccessSide.None) {
          throw new Exception(@"Parameter error: Lockchart access side none", null);
        }


        //LOAKElecKeys
        int numOfLOAKElecKeys = cylinderAccess.LOAKElecKeys.Count;
        for (int authorisedElectronicKeyNumber = 0; authorisedElectronicKeyNumber < numOfLOAKElecKeys; authorisedElectronicKeyNumber++) {
          XMLAuthorisedElectronicKey authorisedElectronicKey = cylinderAccess.LOAKElecKeys[authorisedElectronicKeyNumber];

          bool copied = true;
          string electronicKeyRef = authorisedElectronicKey.Ref;
          this.AdapterContext.DataLookups.ExtendedElectronicKeys.TryGetValue(electronicKeyRef, out ElectronicKey extendedElectronicKey);
          if (extendedElectronicKey == null) {
            copied = false;
          }

          // The grant is skipped before any lookup for a key that is not extended on an unflagged
          // cylinder. The cache then still holds the previous key.
          if (!copied) {
            if (!cylinder.UpdateAccessesOnImport) {
              continue;
            }
          }
          if (lastElectronicKeyXMLID != electronicKeyRef || electronicKey == null) {
            if (!this.AdapterContext.DataLookups.ImportedElectronicKeys.TryGetValue(electronicKeyRef, out electronicKey)) {
              continue;
            }
            else {
              lastElectronicKeyXMLID = electronicKeyRef;
              accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            }
          }

          //Only Authorized Cylinders
          AccessTypes electronicKeyCylinderAccessTypes = this.BuildCylinderTypeAccessesTypesForKeyGroup(cylinder, side);
          // The authorised side comes from the cylinder type as for key groups, with no
          // dynamic-key conversion.
          if (side == LockchartAccessSide.A) {
            accesses.SetAccessA(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes.A);
          }
          else if (side == LockchartAccessSide.B) {
            accesses.SetAccessB(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes.B);
          }
          else {
            accesses.SetAccess(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes);
          }

          if (updatedAccesses.IndexOf(accesses) == -1) {
            updatedAccesses.Add(accesses);
          }
        }

        //LOUKElecKeys
        numOfLOAKElecKeys = cylinderAccess.LOUKElecKeys.Count;
        for (int authorisedElectronicKeyNumber = 0; authorisedElectronicKeyNumber < numOfLOAKElecKeys; authorisedElectronicKeyNumber++) {
          XMLUnauthorisedElectronicKey authorisedElectronicKey = cylinderAccess.LOUKElecKeys[authorisedElectronicKeyNumber];

          bool copied = true;
          string electronicKeyRef = authorisedElectronicKey.Ref;
          this.AdapterContext.DataLookups.ExtendedElectronicKeys.TryGetValue(electronicKeyRef, out ElectronicKey extendedElectronicKey);
          if (extendedElectronicKey == null) {
            copied = false;
          }
          // Withdrawals in this pass apply to extended electronic keys, and to existing ones on
          // cylinders that allow updates on import. The loop variable is named authorised but
          // holds an unauthorised entry.
          if (copied || cylinder.UpdateAccessesOnImport) {
            if (lastElectronicKeyXMLID != electronicKeyRef || electronicKey == null) {
              if (!this.AdapterContext.DataLookups.ImportedElectronicKeys.TryGetValue(electronicKeyRef, out electronicKey)) {
                continue;
              }
              else {
                lastElectronicKeyXMLID = electronicKeyRef;
                accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
              }
            }
            // This is the same read, invert and write-back sequence as in the Save pass. For
            // example, a side B entry turns (ON, ON_ON) into (ON, ON_OFF).
            AccessTypes electronicKeyCylinderAccessTypes = accesses.GetAccess(cylinder.AccessesIndex);
            AccessTypes electronicKeyCylinderAccessTypesNew = new AccessTypes(electronicKeyCylinderAccessTypes.A, electronicKeyCylinderAccessTypes.B);

            if (side == LockchartAccessSide.A) {
              AccessType accessType = GetInverseAccessTypeForUnauthorization(electronicKeyCylinderAccessTypes.A);
              electronicKeyCylinderAccessTypesNew.A = accessType;
            }
            if (side == LockchartAccessSide.B) {
              AccessType accessType = GetInverseAccessTypeForUnauthorization(electronicKeyCylinderAccessTypes.B);
              electronicKeyCylinderAccessTypesNew.B = accessType;
            }
            accesses.SetAccess(cylinder.AccessesIndex, electronicKeyCylinderAccessTypesNew);

            if (updatedAccesses.IndexOf(accesses) == -1) {
              updatedAccesses.Add(accesses);
            }
          }
        }
      }

      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    #endregion

    #region Update Key Accesses From Cylinders

    /// <summary>
    /// Runs only over extended cylinders and finds each one's XML by IDExternal. For each
    /// authorised key cutting, it writes the key-line cell and hands the same cell to
    /// UpdateKeyGroupsAndElectronicKeysAccessesAccording for the key line's groups and keys.
    /// </summary>
    private void UpdateCylinderAccessesFromKeyLinesAccessesKeyGroupsAccessesElectronicKeysAccesses() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastKeyLineXMLID = "";
      KeyLine keyLine = null;
      Accesses accesses = null;

      int count = this.AdapterContext.DataLookups.ExtendedCylinders.Count;
      List<Cylinder> cylinders = this.AdapterContext.DataLookups.ExtendedCylinders.Values.ToList();
      for (int i = 0; i < count; i++) {
        Cylinder cylinder = cylinders[i];
        this.AdapterContext.DataLookups.ImportedCylindersXML.TryGetValue(cylinder.IDExternal, out XMLCylinder cylinderXML);

        int numOfAuthorisedKeyCuttings = cylinderXML.AuthorisedKeyCuttings.Count;
        for (int authorisedKeyCuttingNumber = 0; authorisedKeyCuttingNumber < numOfAuthorisedKeyCuttings; authorisedKeyCuttingNumber++) {

          bool hasExtendedKeyline = true;
          string authorisedKeyCuttingRef = cylinderXML.AuthorisedKeyCuttings[authorisedKeyCuttingNumber].Ref;
          this.AdapterContext.DataLookups.ExtendedKeyLines.TryGetValue(authorisedKeyCuttingRef, out KeyLine extendedKeyLine);
          if (extendedKeyLine == null) {
            hasExtendedKeyline = true;
          }

          // The key line cache works as in the other cutting passes, and an unknown cutting ref is
          // skipped.
          if (lastKeyLineXMLID != authorisedKeyCuttingRef || keyLine == null) {
            if (!this.AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(authorisedKeyCuttingRef, out keyLine)) {
              continue;
            }
            else {
              lastKeyLineXMLID = authorisedKeyCuttingRef;
              if (hasExtendedKeyline) {
                accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
              }
            }
          }

          //Set Access on KeyLine
          AccessTypes accessTypes = this.BuildKeyLineCylinderTypeAccessesTypes(cylinder);
          // The values are the key-line baseline from BuildKeyLineCylinderTypeAccessesTypes,
          // written over both sides of the extended cylinder's column.
          if (hasExtendedKeyline) {
            accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
          }

          //Set Access on KeyGroups And Electronickeys
          this.UpdateKeyGroupsAndElectronicKeysAccessesAccording(keyLine.ID, cylinder.AccessesIndex, accessTypes, ref updatedAccesses);

          // The key line record is queued once for the final persistence loop, together with the
          // group and key records gathered by the cascade.
          if (hasExtendedKeyline) {
            if (updatedAccesses.IndexOf(accesses) == -1) {
              updatedAccesses.Add(accesses);
            }
          }
        }
      }

      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    /// <summary>
    /// Writes the key-line cell into every imported key group on that key line; the two branches
    /// write the group's cell in the same way. Only a group absent from ExtendedKeyGroups passes
    /// the cell on to its electronic keys.
    /// </summary>
    private void UpdateKeyGroupsAndElectronicKeysAccessesAccording(int keyLineID, int accessesCylinderIndex, AccessTypes accessTypes, ref List<Accesses> updatedAccesses) {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      List<KeyGroup> keyGroups = this.AdapterContext.DataLookups.ImportedKeyGroups.Values.ToList();
      int numOfKeyGroups = keyGroups.Count;
      for (int j = 0; j < numOfKeyGroups; j++) {
        KeyGroup keyGroup = keyGroups[j];
        if (keyGroup.IDKeyLine == keyLineID) {
          this.AdapterContext.DataLookups.ExtendedKeyGroups.TryGetValue(keyGroup.IDExternal, out KeyGroup extendedKeyGroup);
          bool copied = true;
          if (extendedKeyGroup == null) {
            copied = false;
          }
          if (copied) {
            Accesses keyGroupAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
            keyGroupAccesses.SetAccess(accessesCylinderIndex, accessTypes);
            if (updatedAccesses.IndexOf(keyGroupAccesses) == -1) {
              updatedAccesses.Add(keyGroupAccesses);
            }
          }


          if (!copied) {
            Accesses keyGroupAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
            keyGroupAccesses.SetAccess(accessesCylinderIndex, accessTypes);
            if (updatedAccesses.IndexOf(keyGroupAccesses) == -1) {
              updatedAccesses.Add(keyGroupAccesses);
            }
            this.UpdateElectronicKeysAccessesAccording(keyGroup.ID, accessesCylinderIndex, accessTypes, ref updatedAccesses);
          }
        }
      }
    }

    /// <summary>
    /// Writes a cell into the electronic keys of one key group, but only into keys absent from
    /// ExtendedElectronicKeys, with dynamic keys getting the two-part form. Extended keys are left
    /// to the passes that handle them.
    /// </summary>
    private void UpdateElectronicKeysAccessesAccording(int keyGroupID, int accessesCylinderIndex, AccessTypes accessTypes, ref List<Accesses> updatedAccesses) {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      List<ElectronicKey> electronicKeys = this.AdapterContext.DataLookups.ImportedElectronicKeys.Values.ToList();
      int numOfElectronicKeys = electronicKeys.Count;
      for (int k = 0; k < numOfElectronicKeys; k++) {
        ElectronicKey electronicKey = electronicKeys[k];
        if (electronicKey.IDKeyGroup == keyGroupID) {
          this.AdapterContext.DataLookups.ExtendedElectronicKeys.TryGetValue(electronicKey.IDExternal, out ElectronicKey extendedElectronicKey);
          bool copied = true;
          if (extendedElectronicKey == null) {
            copied = false;
          }

          if (!copied) {
            Accesses electronicKeyAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            if (electronicKey.DeviceType == KeyDeviceType.DynamicKey) {
              electronicKeyAccesses.SetAccess(accessesCylinderIndex, this.GetDynamicKeyLockchartCylinderEditModeSituationAccordingToLockchartAccessSituation(accessTypes));
            }
            else {
              electronicKeyAccesses.SetAccess(accessesCylinderIndex, accessTypes);
            }
            if (updatedAccesses.IndexOf(electronicKeyAccesses) == -1) {
              updatedAccesses.Add(electronicKeyAccesses);
            }
          }
        }
      }
    }

    #endregion

    #region Refresh Accesses

    /// <summary>
    /// Applies the key group entries of cylinder access lists that belong to extended cylinders.
    /// Only key groups absent from ExtendedKeyGroups are changed, and the change cascades to their
    /// electronic keys that are not extended.
    /// </summary>
    private void UpdateKeyGroupAndElectronicKeyAccessesFromExtendedCylinders() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastKeyGroupXMLID = "";
      KeyGroup keyGroup = null;
      Accesses accesses = null;

      int cylinderAccessCount = AdapterContext.Data.CylinderAccesses.Count;
      int plannedCylinderAccessCount = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses.Count;
      for (int cylinderAccessNumber = 0; cylinderAccessNumber < cylinderAccessCount + plannedCylinderAccessCount; cylinderAccessNumber++) {

        XMLCylinderAccess cylinderAccess;
        if (cylinderAccessNumber < cylinderAccessCount) {
          cylinderAccess = AdapterContext.Data.CylinderAccesses[cylinderAccessNumber];
        }
        else {
          cylinderAccess = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses[cylinderAccessNumber - cylinderAccessCount];
        }
        // Cylinder refs are resolved in ExtendedCylinders, so entries for other cylinders are
        // passed over without the side check.
        bool foundCylinder = this.AdapterContext.DataLookups.ExtendedCylinders.TryGetValue(cylinderAccess.Ref, out Cylinder cylinder);
        if (cylinder != null) {
          LockchartAccessSide side = GetLockchartAccessSideFromXMLCylinderSide(cylinderAccess.Side);
          if (side == LockchartAccessSide.None) {
            throw new Exception(@"Parameter error: Lockchart access side none", null);
          }

          int numOfAuthorisedKeyGroups = cylinderAccess.LOAKGroups.Count;
          for (int authorisedKeyGroupNumber = 0; authorisedKeyGroupNumber < numOfAuthorisedKeyGroups; authorisedKeyGroupNumber++) {
            XMLAuthorisedKeyGroup authorisedKeyGroup = cylinderAccess.LOAKGroups[authorisedKeyGroupNumber];
            // Template refs are skipped here as in the Save pass.
            if (!this.IsNoCommunicationKeyOrDynamic(authorisedKeyGroup.Ref)) {
              bool copied = true;
              string authorisedKeyGroupRef = authorisedKeyGroup.Ref;
              this.AdapterContext.DataLookups.ExtendedKeyGroups.TryGetValue(authorisedKeyGroupRef, out KeyGroup extendedKeyGroup);
              if (extendedKeyGroup == null) {
                copied = false;
              }


              if (lastKeyGroupXMLID != authorisedKeyGroupRef || keyGroup == null) {
                if (!this.AdapterContext.DataLookups.ImportedKeyGroups.TryGetValue(authorisedKeyGroupRef, out keyGroup)) {
                  continue;
                }
                else {
                  lastKeyGroupXMLID = authorisedKeyGroupRef;
                  accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                }
              }

              //Only Authorized Cylinders
              AccessTypes electronicKeyCylinderAccessTypes = this.BuildCylinderTypeAccessesTypesForKeyGroup(cylinder, side);
              // Only groups that are not extended are written and queued. Extended groups keep
              // their cells, and their keys are not touched by this pass.
              if (!copied) {
                if (side == LockchartAccessSide.A) {
                  accesses.SetAccessA(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes.A);
                }
                else if (side == LockchartAccessSide.B) {
                  accesses.SetAccessB(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes.B);
                }
                else {
                  accesses.SetAccess(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes);
                }
                // The group's cell as it now stands, both sides, is handed on to the group's keys
                // that are not extended.
                this.UpdateElectronicKeysAccessesAccording(keyGroup.ID, cylinder.AccessesIndex, accesses.GetAccess(cylinder.AccessesIndex), ref updatedAccesses);

                if (updatedAccesses.IndexOf(accesses) == -1) {
                  updatedAccesses.Add(accesses);
                }
              }
            }
          }
        }
      }

      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    /// <summary>
    /// Applies LOAK and LOUK entries of extended cylinders to electronic keys that are not
    /// extended, then persists them. It then resets the cylinder service and re-runs side
    /// transitions for lost keys on extended cylinders.
    /// </summary>
    private void UpdateElectronicKeyAccessesFromExtendedCylinders() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastElectronicKeyXMLID = "";
      ElectronicKey electronicKey = null;
      Accesses accesses = null;

      int cylinderAccessCount = AdapterContext.Data.CylinderAccesses.Count;
      int plannedCylinderAccessCount = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses.Count;
      for (int cylinderAccessNumber = 0; cylinderAccessNumber < cylinderAccessCount + plannedCylinderAccessCount; cylinderAccessNumber++) {

        XMLCylinderAccess cylinderAccess;
        if (cylinderAccessNumber < cylinderAccessCount) {
          cylinderAccess = AdapterContext.Data.CylinderAccesses[cylinderAccessNumber];
        }
        else {
          cylinderAccess = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses[cylinderAccessNumber - cylinderAccessCount];
        }
        bool foundCylinder = this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(cylinderAccess.Ref, out Cylinder cylinder);
        bool isExtendedCylinder = false;
        // The extended check uses the imported cylinder's IDExternal. Every later step in this
        // loop runs only for cylinders found in ExtendedCylinders.
        this.AdapterContext.DataLookups.ExtendedCylinders.TryGetValue(cylinder.IDExternal, out Cylinder extendedCylinder);
        if (extendedCylinder != null) {
          isExtendedCylinder = true;
        }
        if (isExtendedCylinder) {
          LockchartAccessSide side = GetLockchartAccessSideFromXMLCylinderSide(cylinderAccess.Side);
          if (side == LockchartAccessSide.None) {
            throw new Exception(@"Parameter error: Lockchart access side none", null);
          }

          //LOAKElecKeys
          int numOfLOAKElecKeys = cylinderAccess.LOAKElecKeys.Count;
          for (int authorisedElectronicKeyNumber = 0; authorisedElectronicKeyNumber < numOfLOAKElecKeys; authorisedElectronicKeyNumber++) {
            XMLAuthorisedElectronicKey authorisedElectronicKey = cylinderAccess.LOAKElecKeys[authorisedElectronicKeyNumber];

            bool copied = true;
            string electronicKeyRef = authorisedElectronicKey.Ref;
            this.AdapterContext.DataLookups.ExtendedElectronicKeys.TryGetValue(electronicKeyRef, out ElectronicKey extendedElectronicKey);
            if (extendedElectronicKey == null) {
              copied = false;
            }

            // Grants apply only to keys absent from ExtendedElectronicKeys; extended keys were
            // handled by the electronic key passes.
            if (!copied) {
              if (lastElectronicKeyXMLID != electronicKeyRef || electronicKey == null) {
                if (!this.AdapterContext.DataLookups.ImportedElectronicKeys.TryGetValue(electronicKeyRef, out electronicKey)) {
                  continue;
                }
                else {
                  lastElectronicKeyXMLID = electronicKeyRef;
                  accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                }
              }

              //Only Authorized Cylinders
              AccessTypes electronicKeyCylinderAccessTypes = this.BuildCylinderTypeAccessesTypesForKeyGroup(cylinder, side);
              if (side == LockchartAccessSide.A) {
                accesses.SetAccessA(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes.A);
              }
              else if (side == LockchartAccessSide.B) {
                accesses.SetAccessB(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes.B);
              }
              else {
                accesses.SetAccess(cylinder.AccessesIndex, electronicKeyCylinderAccessTypes);
              }

              if (updatedAccesses.IndexOf(accesses) == -1) {
                updatedAccesses.Add(accesses);
              }
            }
          }

          //LOUKElecKeys
          numOfLOAKElecKeys = cylinderAccess.LOUKElecKeys.Count;
          for (int authorisedElectronicKeyNumber = 0; authorisedElectronicKeyNumber < numOfLOAKElecKeys; authorisedElectronicKeyNumber++) {
            XMLUnauthorisedElectronicKey authorisedElectronicKey = cylinderAccess.LOUKElecKeys[authorisedElectronicKeyNumber];

            bool copied = true;
            string electronicKeyRef = authorisedElectronicKey.Ref;
            this.AdapterContext.DataLookups.ExtendedElectronicKeys.TryGetValue(electronicKeyRef, out ElectronicKey extendedElectronicKey);
            if (extendedElectronicKey == null) {
              copied = false;
            }
            // Withdrawals also apply only to keys that are not extended, using the same read,
            // invert and write-back sequence as the other LOUK passes.
            if (!copied) {
              if (lastElectronicKeyXMLID != electronicKeyRef || electronicKey == null) {
                if (!this.AdapterContext.DataLookups.ImportedElectronicKeys.TryGetValue(electronicKeyRef, out electronicKey)) {
                  continue;
                }
                else {
                  lastElectronicKeyXMLID = electronicKeyRef;
                  accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                }
              }
              AccessTypes electronicKeyCylinderAccessTypes = accesses.GetAccess(cylinder.AccessesIndex);
              AccessTypes electronicKeyCylinderAccessTypesNew = new AccessTypes(electronicKeyCylinderAccessTypes.A, electronicKeyCylinderAccessTypes.B);

              if (side == LockchartAccessSide.A) {
                AccessType accessType = GetInverseAccessTypeForUnauthorization(electronicKeyCylinderAccessTypes.A);
                electronicKeyCylinderAccessTypesNew.A = accessType;
              }
              if (side == LockchartAccessSide.B) {
                AccessType accessType = GetInverseAccessTypeForUnauthorization(electronicKeyCylinderAccessTypes.B);
                electronicKeyCylinderAccessTypesNew.B = accessType;
              }
              accesses.SetAccess(cylinder.AccessesIndex, electronicKeyCylinderAccessTypesNew);

              if (updatedAccesses.IndexOf(accesses) == -1) {
                updatedAccesses.Add(accesses);
              }
            }
          }
        }
      }

      // The access records are persisted before the cylinder service reset, so the lost-key step
      // below reads the updated cells.
      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }

      IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
      ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

      // The reset comes before the system's cylinders are read back, so the loop below works on
      // the cylinder list returned after it.
      cylindersService.Reset(this.AdapterContext.IDSystem, true);

      // Only electronic keys with status Lost in the whole system are considered, not just the
      // imported ones.
      List<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(this.AdapterContext.IDSystem).ToList().FindAll(x => x.Status == KeyStatus.Lost);
      List<Cylinder> cylinders = cylindersService.GetCylindersBySystem(this.AdapterContext.IDSystem).ToList();

      foreach (ElectronicKey systemElectronicKey in electronicKeys) {
        Accesses lostKeyAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, systemElectronicKey.ID);
        foreach (Cylinder systemCylinder in cylinders) {
          // Only system cylinders whose ID is in ExtendedCylinders take part. The lookup list is
          // rebuilt for each key and cylinder pair.
          if (this.AdapterContext.DataLookups.ExtendedCylinders.Values.ToList().Find(x => x.ID == systemCylinder.ID) != null) {
            AccessTypes accessTypes = lostKeyAccesses.GetAccess(systemCylinder.AccessesIndex);
            LockchartAccessesElectronicKeyForCylinderEditModeTransition lockchartAccessesElectronicKeyForCylinderEditModeTransition = new LockchartAccessesElectronicKeyForCylinderEditModeTransition();
            // A side counts as open when it holds ON, ON_ON or OFF_ON, and each open side gets one
            // transition call with true as the last argument. For example, a lost key holding
            // (OFF_ON, OFF_OFF) on an extended cylinder gets a call for side A only.
            if (accessTypes.A == AccessType.ON || accessTypes.A == AccessType.ON_ON || accessTypes.A == AccessType.OFF_ON) {
              bool successA = lockchartAccessesElectronicKeyForCylinderEditModeTransition.Transition(systemCylinder, systemElectronicKey, LockchartAccessSide.A, true);
            }
            if (accessTypes.B == AccessType.ON || accessTypes.B == AccessType.ON_ON || accessTypes.B == AccessType.OFF_ON) {
              bool successB = lockchartAccessesElectronicKeyForCylinderEditModeTransition.Transition(systemCylinder, systemElectronicKey, LockchartAccessSide.B, true);
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies key access lists, programmed then planned, as in the Save pass, but only for
    /// electronic keys in ExtendedElectronicKeys. Each such key's record is persisted right after
    /// its cylinders are applied.
    /// </summary>
    private void UpdateCylinderAccessesFromKeys() {
      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      string lastKeyXMLID = "";
      Cylinder cylinder = null;

      int keyAccessCount = AdapterContext.Data.KeyAccesses.Count;
      int plannedKeyAccessCount = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.KeyAccesses.Count;
      for (int keyAccessNumber = 0; keyAccessNumber < keyAccessCount + plannedKeyAccessCount; keyAccessNumber++) {
        XMLKeyAccess keyAccess;
        if (keyAccessNumber < keyAccessCount) {
          keyAccess = AdapterContext.Data.KeyAccesses[keyAccessNumber];
        }
        else {
          keyAccess = AdapterContext.Data.UnprogrammedElements.PlannedAuthorisations.KeyAccesses[keyAccessNumber - keyAccessCount];
        }
        // Key refs not in the extended lookup are passed over without any lookup of their
        // cylinders.
        bool foundElectronicKey = this.AdapterContext.DataLookups.ExtendedElectronicKeys.TryGetValue(keyAccess.Ref, out ElectronicKey electronicKey);
        if (electronicKey != null) {
          Accesses accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

          int numOfAuthorisedCylinder = keyAccess.LOALCylinders.Count;
          for (int authorisedCylindersNumber = 0; authorisedCylindersNumber < numOfAuthorisedCylinder; authorisedCylindersNumber++) {
            XMLAuthorisedCylinder authorisedCylinder = keyAccess.LOALCylinders[authorisedCylindersNumber];
            string authotisedCylinderRef = authorisedCylinder.Ref;
            // The cylinder cache is shared across all key access entries, and unknown cylinder
            // refs are skipped.
            if (lastKeyXMLID != authotisedCylinderRef || cylinder == null) {
              if (!this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(authotisedCylinderRef, out cylinder)) {
                continue;
              }
              else {
                lastKeyXMLID = authotisedCylinderRef;
              }
            }

            AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);
            AccessType accessType = accessTypes.A;
            if (authorisedCylinder.Side == "B") {
              accessType = accessTypes.B;
            }

            AccessType accessTypeInverse = GetAccessTypeForAuthorization(accessType);
            if (authorisedCylinder.Side == "A") {
              accessTypes.A = accessTypeInverse;
            }
            else {
              accessTypes.B = accessTypeInverse;
            }

            accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
          }
          accessesService.UpdateAccesses(accesses);
        }
      }
    }

    /// <summary>
    /// Fills cells that are still empty with the key-line baseline, for every imported cylinder's
    /// authorised key cuttings. Each value goes to the key line, to its imported key groups and to
    /// their electronic keys. Cells that already hold a value are left as they are.
    /// </summary>
    private void ApplyCylinderAccessesToEmptyAccesses() {
      List<Accesses> updatedAccesses = new List<Accesses>();

      IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

      KeyLine keyLine = null;
      Accesses accesses = null;

      int count = this.AdapterContext.DataLookups.ImportedCylindersXML.Count;
      List<XMLCylinder> cylindersXML = this.AdapterContext.DataLookups.ImportedCylindersXML.Values.ToList();
      for (int i = 0; i < count; i++) {
        XMLCylinder cylinderXML = cylindersXML[i];
        bool foundCylinder = this.AdapterContext.DataLookups.ImportedCylinders.TryGetValue(cylinderXML.ID, out Cylinder cylinder);

        int numOfAuthorisedKeyCuttings = cylinderXML.AuthorisedKeyCuttings.Count;
        for (int authorisedKeyCuttingNumber = 0; authorisedKeyCuttingNumber < numOfAuthorisedKeyCuttings; authorisedKeyCuttingNumber++) {

          string authorisedKeyCuttingRef = cylinderXML.AuthorisedKeyCuttings[authorisedKeyCuttingNumber].Ref;
          // There is no ref cache here: every cutting looks up its key line and fetches the
          // records again.
          if (this.AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(authorisedKeyCuttingRef, out keyLine)) {
            accesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
            AccessTypes accessTypes = this.BuildKeyLineCylinderTypeAccessesTypes(cylinder);

            //Set Access on KeyLine
            Accesses storedAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
            // Emptiness is tested on a separately fetched record before the cell is written. Only
            // when IsEmpty holds is the key-line baseline written; for example, an MM column gets
            // (Disabled, Disabled).
            if (storedAccesses.GetAccess(cylinder.AccessesIndex).IsEmpty()) {
              accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
              if (updatedAccesses.IndexOf(accesses) == -1) {
                updatedAccesses.Add(accesses);
              }
            }

            //Set Access on KeyGroups And Electronickeys
            List<KeyGroup> keyGroups = this.AdapterContext.DataLookups.ImportedKeyGroups.Values.ToList();
            int numOfKeyGroups = keyGroups.Count;
            // Each key group on this key line is checked on its own, and a group's electronic keys
            // are visited whether or not the group's cell was empty.
            for (int j = 0; j < numOfKeyGroups; j++) {
              KeyGroup keyGroup = keyGroups[j];
              if (keyGroup.IDKeyLine == keyLine.ID) {
                Accesses keyGroupAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                Accesses storedKeyGroupAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                if (storedKeyGroupAccesses.GetAccess(cylinder.AccessesIndex).IsEmpty()) {
                  keyGroupAccesses.SetAccess(cylinder.AccessesIndex, accessTypes);
                  if (updatedAccesses.IndexOf(keyGroupAccesses) == -1) {
                    updatedAccesses.Add(keyGroupAccesses);
                  }
                }

                List<ElectronicKey> electronicKeys = this.AdapterContext.DataLookups.ImportedElectronicKeys.Values.ToList();
                int numOfElectronicKeys = electronicKeys.Count;
                for (int k = 0; k < numOfElectronicKeys; k++) {
                  ElectronicKey electronicKey = electronicKeys[k];
                  if (electronicKey.IDKeyGroup == keyGroup.ID) {
                    Accesses electronicKeyAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                    Accesses storedElectronicKeyAccesses = accessesService.GetAccessesByID(this.AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                    // A key's cell is filled only if it is empty. Dynamic keys get the two-part
                    // form, so an empty cell on an EE column becomes (OFF_OFF, OFF_OFF).
                    if (storedElectronicKeyAccesses.GetAccess(cylinder.AccessesIndex).IsEmpty()) {
                      if (electronicKey.DeviceType == KeyDeviceType.DynamicKey) {
                        electronicKeyAccesses.SetAccess(cylinder.AccessesIndex, this.GetDynamicKeyLockchartCylinderEditModeSituationAccordingToLockchartAccessSituation(accessTypes));
                      }
                      else {
                        electronicKeyAccesses.SetAccess(cylinder.AccessesIndex, accessTypes);
                      }
                      if (updatedAccesses.IndexOf(electronicKeyAccesses) == -1) {
                        updatedAccesses.Add(electronicKeyAccesses);
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }

      // All filled records are persisted once, after every cylinder has been processed.
      int numOfUpdatedAccesses = updatedAccesses.Count;
      for (int i = 0; i < numOfUpdatedAccesses; i++) {
        accessesService.UpdateAccesses(updatedAccesses[i]);
      }
    }

    #endregion
  }
}
