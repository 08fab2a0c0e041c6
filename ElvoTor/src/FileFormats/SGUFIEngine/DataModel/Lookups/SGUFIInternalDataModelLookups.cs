/*
 * Holds the working state of an SGUFI data import: running maximum ID counters, dictionaries that
 * map integer keys to section records or data-model objects, and lists of added objects. The
 * constructors only create empty collections and zero the counters. Filling and reading them is
 * left to callers, which share one instance through its properties. Collection properties have
 * private setters, so the collection references stay fixed for the life of the object while their
 * contents change.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Doors;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using System;
using System.Collections.Generic;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Lookups
{
    /// <summary>
    /// Holds plain counters and int-to-int maps. Every counter starts at zero; MaxIDRemotePD gets
    /// zero from the int default because the constructor does not assign it.
    /// </summary>
    public class SGUFIImportedDataLookupsIDs
    {
        public SGUFIImportedDataLookupsIDs()
        {
            MaxIDKeyLine = 0;
            MaxIDMechanicalKey = 0;
            MaxIDCylinderGroup = 0;
            MaxIDCylinder = 0;
            MaxIDElectronicKey = 0;
            MaxIDCKey = 0;
            // Both maps are created empty here, so callers can add to them without a null check.
            IDKeyLines = new Dictionary<int, int>();
            IDCylinderGroups = new Dictionary<int, int>();
        }

        public int MaxIDKeyLine { get; set; }

        public int MaxIDMechanicalKey { get; set; }

        public int MaxIDCylinderGroup { get; set; }

        public int MaxIDCylinder { get; set; }

        public int MaxIDRemotePD { get; set; }

        public int MaxIDElectronicKey { get; set; }

        public int MaxIDCKey { get; set; }

        public Dictionary<int, int> IDKeyLines { get; set; }

        public Dictionary<int, int> IDCylinderGroups { get; set; }
    }


    /// <summary>
    /// Groups the tables by kind: section records keyed by int, objects keyed by their old IDs,
    /// objects whose accesses are to be updated, and lists of added objects.
    /// </summary>
    public class SGUFIImportedDataLookups
    {
        public SGUFIImportedDataLookups()
        {
            DictionaryFirmwares = new Dictionary<int, SGUFISectionFirmwares_1_15>();
            DictionaryElectronicProducts = new Dictionary<int, SGUFISectionElectronicProducts_1_20>();
            // Tuple<int,int> compares by its two items, so a tuple built later with the same pair
            // finds the same entry.
            DictionaryDoorCylPositions = new Dictionary<Tuple<int, int>, int>();
            IDs = new SGUFIImportedDataLookupsIDs();
            CylindersByOldAccessesIndex = new Dictionary<int, Cylinder>();
            CylinderAccessesIndexConversor = new Dictionary<int, int>();
            KeyLinesToUpdateAccesses = new Dictionary<int, KeyLine>();
            ElectronicKeysToUpdateAccesses = new Dictionary<int, ElectronicKey>();
            KeyGroupsToUpdateAccesses = new Dictionary<int, KeyGroup>();
            DictionaryOldIDPersons = new Dictionary<int, Person>();
            DictionaryOldIDElectronicKeys = new Dictionary<int, ElectronicKey>();
            DictionaryOldIDMechanicalKeys = new Dictionary<int, MechanicalKey>();
            DictionaryOldIDCKeys = new Dictionary<int, CKey>();
            DictionaryOldIDCylinders = new Dictionary<int, Cylinder>();
            DictionaryOldIDCylinderGroups = new Dictionary<int, CylinderGroup>();
            // Keeps whole door section records, not data-model objects, keyed by an int.
            DictionaryPIDDiscardedDoors = new Dictionary<int, Sections.Doors.SGUFISectionDoors_1_2>();
            CylindersAdded = new List<Cylinder>();
            CKeysAdded = new List<CKey>();
            KeyGroupsAdded = new List<KeyGroup>();
        }

        public Dictionary<int, SGUFISectionFirmwares_1_15> DictionaryFirmwares { get; private set; }

        public Dictionary<int, SGUFISectionElectronicProducts_1_20> DictionaryElectronicProducts { get; private set; }

        public Dictionary<Tuple<int, int>, int> DictionaryDoorCylPositions { get; private set; }

        /// <summary>
        /// Set once in the constructor, so every caller shares the same counters object.
        /// </summary>
        public SGUFIImportedDataLookupsIDs IDs { get; private set; }

        public Dictionary<int, Cylinder> CylindersByOldAccessesIndex { get; private set; }

        public Dictionary<int, int> CylinderAccessesIndexConversor { get; private set; }

        public Dictionary<int, KeyLine> KeyLinesToUpdateAccesses { get; private set; }

        public Dictionary<int, KeyGroup> KeyGroupsToUpdateAccesses { get; private set; }

        public Dictionary<int, ElectronicKey> ElectronicKeysToUpdateAccesses { get; private set; }

        // Aux Persons
        public Dictionary<int, Person> DictionaryOldIDPersons { get; private set; }

        // Electronic Keys
        public Dictionary<int, ElectronicKey> DictionaryOldIDElectronicKeys { get; private set; }

        // Mechanical Keys
        public Dictionary<int, MechanicalKey> DictionaryOldIDMechanicalKeys { get; private set; }

        // CKeys
        public Dictionary<int, CKey> DictionaryOldIDCKeys { get; private set; }

        // Cylinders
        public Dictionary<int, Cylinder> DictionaryOldIDCylinders { get; private set; }

        // Cylinder Groups
        public Dictionary<int, CylinderGroup> DictionaryOldIDCylinderGroups { get; private set; }

        // Discarded Doors
        public Dictionary<int, SGUFISectionDoors_1_2> DictionaryPIDDiscardedDoors { get; private set; }

        /// <summary>
        /// The three added-object lists start empty and keep insertion order, unlike the
        /// dictionaries.
        /// </summary>
        public List<Cylinder> CylindersAdded { get; private set; }

        public List<CKey> CKeysAdded { get; private set; }

        public List<KeyGroup> KeyGroupsAdded { get; private set; }

    }
}
