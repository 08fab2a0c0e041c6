/*
 * Bundles the lookup tables shared while XML data is adapted to the data model. They are
 * string-keyed dictionaries of model objects for key lines, mechanical and electronic keys, key
 * groups, cylinders, CLIQ cylinder groups, C keys and persons, several paired with a table of the
 * matching XML section objects, plus three int-to-int count tables. Most entity kinds get both an
 * Imported and an Extended table. The class has no behavior; callers fill and read the tables in
 * place.
 */
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.Sections;
namespace ElvoTor.FileFormats.XML.AdapterUtils;
public class XMLAdapterContextLookups
{
    /// <summary>
    /// Every table starts empty, never null, so callers can add and look up entries at once. Keys
    /// use the default ordinal, case-sensitive string comparer; Add throws on a duplicate key and
    /// the indexer throws on a missing one.
    /// </summary>
    public XMLAdapterContextLookups()
    {
        ImportedKeyLines = new Dictionary<string, KeyLine>();
        ImportedKeyLinesXML = new Dictionary<string, XMLKeyCutting>();
        ExtendedKeyLines = new Dictionary<string, KeyLine>();
        ImportedMechanicalKeys = new Dictionary<string, MechanicalKey>();
        ExtendedMechanicalKeys = new Dictionary<string, MechanicalKey>();
        ImportedKeyGroups = new Dictionary<string, KeyGroup>();
        ExtendedKeyGroups = new Dictionary<string, KeyGroup>();
        ImportedElectronicKeys = new Dictionary<string, ElectronicKey>();
        ExtendedElectronicKeys = new Dictionary<string, ElectronicKey>();
        ImportedCylinders = new Dictionary<string, Cylinder>();
        ImportedCylindersXML = new Dictionary<string, XMLCylinder>();
        ExtendedCylinders = new Dictionary<string, Cylinder>();
        ImportedCLIQCylinderGroupsXML = new Dictionary<string, XMLCylinderGroup>();
        ImportedCLIQCylinderGroups = new Dictionary<string, CLIQCylinderGroup>();
        CKeyGroups = new Dictionary<string, XMLKeyGroup>();
        ImportedCKeys = new Dictionary<string, CKey>();
        ExtendedCKeys = new Dictionary<string, CKey>();
        ImportedPersons = new Dictionary<string, Person>();
        // The three count tables are keyed by int rather than string, unlike the entity tables
        // above.
        KeyLineKeyGroupsQty = new Dictionary<int, int>();
        KeyLineMechanicalKeysQty = new Dictionary<int, int>();
        KeyGroupElectronicKeysQty = new Dictionary<int, int>();
    }
    /// <summary>
    /// Setters are public, so a caller can replace a whole table; code still holding the old
    /// instance then no longer sees updates.
    /// </summary>
    public Dictionary<string, KeyLine> ImportedKeyLines { get; set; }
    public Dictionary<string, XMLKeyCutting> ImportedKeyLinesXML { get; set; }
    public Dictionary<string, KeyLine> ExtendedKeyLines { get; set; }
    public Dictionary<string, MechanicalKey> ImportedMechanicalKeys { get; set; }
    public Dictionary<string, MechanicalKey> ExtendedMechanicalKeys { get; set; }
    public Dictionary<string, KeyGroup> ImportedKeyGroups { get; set; }
    public Dictionary<string, KeyGroup> ExtendedKeyGroups { get; set; }
    public Dictionary<string, ElectronicKey> ImportedElectronicKeys { get; set; }
    public Dictionary<string, ElectronicKey> ExtendedElectronicKeys { get; set; }
    public Dictionary<string, Cylinder> ImportedCylinders { get; set; }
    public Dictionary<string, XMLCylinder> ImportedCylindersXML { get; set; }
    public Dictionary<string, CLIQCylinderGroup> ImportedCLIQCylinderGroups { get; set; }
    public Dictionary<string, XMLCylinderGroup> ImportedCLIQCylinderGroupsXML { get; set; }
    public Dictionary<string, Cylinder> ExtendedCylinders { get; set; }
    public Dictionary<string, XMLKeyGroup> CKeyGroups { get; set; }
    public Dictionary<string, CKey> ImportedCKeys { get; set; }
    public Dictionary<string, CKey> ExtendedCKeys { get; set; }
    public Dictionary<string, Person> ImportedPersons { get; set; }
    public Dictionary<int, int> KeyLineKeyGroupsQty { get; set; }
    public Dictionary<int, int> KeyLineMechanicalKeysQty { get; set; }
    public Dictionary<int, int> KeyGroupElectronicKeysQty { get; set; }
}
