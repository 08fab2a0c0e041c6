/*
 * Holds one compressed XML document for an equipment, plus an optional previous one, and answers
 * dotted-path lookups against them. The constructor decompresses and parses both documents once,
 * and keeps the compressed bytes so they can be handed back unchanged. A path with one token reads
 * an element's text, two tokens read an attribute on the first matching element or on each of its
 * children, and three tokens read attributes one level deeper. Typed overloads convert the string
 * results with Convert.ChangeType and fall back to default on failure, and the Exists methods run
 * the string lookups and test for any non-null value. Every Last method repeats its plain
 * counterpart against the previous document.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Xml;

using ElvoTor.Utils.Compression;
using ElvoTor.Utils.Hexadecimal;

using ElvoTor.Managers.BackwardsStorage.Types;

namespace ElvoTor.Managers.BackwardsStorage.DataModel
{
    /// <summary>
    /// Abstracts a backwardsStorage document, ready to be used and processed by a migration script
    /// </summary>
    public class BackwardsStorageDocument
    {
        #region Constructor
        /// <summary>
        /// Builds the parsed views eagerly, so a malformed current document makes construction fail
        /// instead of a later lookup. The previous document is loaded only when both a non-None
        /// type and non-empty bytes are given.
        /// </summary>
        public BackwardsStorageDocument(int idSystem, BackwardsStorageDocumentType documentType, byte[] documentData, BackwardsStorageDocumentType lastDocumentType, byte[] lastDocumentData)
        {
            // The id and type are assigned before decompression, but an exception during parsing
            // still discards the whole object.
            this.IDSystem = idSystem;
            this.DocumentType = documentType;

            // Load the new document
            this.backwardsStorageCompressedDocumentRaw = documentData;

            // The data is decompressed fully into memory and then parsed; no try/catch surrounds
            // this, so any exception from decompression or XmlDocument.Load escapes the
            // constructor.
            MemoryStream ms = new MemoryStream(new ZipCompression().Uncompress(documentData));
            this.backwardsStorageDocument = new XmlDocument();
            this.backwardsStorageDocument.Load(ms);

            // Load the optional last document (if any)
            if (lastDocumentType != BackwardsStorageDocumentType.None)
            {
                // A previous type with zero-length data is treated as no previous document:
                // LastDocumentType stays None and the previous XML is never parsed.
                if (lastDocumentData.Length > 0)
                {
                    // LastDocumentType is set only on this branch, so a non-None value guarantees
                    // the previous raw bytes are present and non-empty.
                    this.LastDocumentType = lastDocumentType;
                    this.lastBackwardsStorageCompressedDocumentRaw = lastDocumentData;

                    // The previous document goes through the same decompress-then-parse path, and
                    // parse errors propagate the same way.
                    ms = new MemoryStream(new ZipCompression().Uncompress(lastDocumentData));
                    this.lastBackwardsStorageDocument = new XmlDocument();
                    this.lastBackwardsStorageDocument.Load(ms);
                }
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Parsed form of the current document; it is the target of every non-Last lookup.
        /// </summary>
        private XmlDocument backwardsStorageDocument;
        /// <summary>
        /// Compressed bytes exactly as received, returned as-is by
        /// GetRawCompressedBackwardsStorageDocument.
        /// </summary>
        private byte[] backwardsStorageCompressedDocumentRaw = null;

        /// <summary>
        /// Parsed previous document; it stays null unless the constructor loaded one, and all Last
        /// lookups read from it.
        /// </summary>
        private XmlDocument lastBackwardsStorageDocument;
        /// <summary>
        /// Stays null when no previous document was loaded, which is what lets
        /// GetLastRawCompressedBackwardsStorageDocument fall back.
        /// </summary>
        private byte[] lastBackwardsStorageCompressedDocumentRaw = null;
        #endregion


        #region Public Properties
        /// <summary>
        /// The id_system of the equipment to which this document belongs
        /// </summary>
        public int IDSystem { get; private set; }
        /// <summary>
        /// The type of this backwardsStorage document
        /// </summary>
        public BackwardsStorageDocumentType DocumentType { get; private set; } = BackwardsStorageDocumentType.None;
        /// <summary>
        /// The type of the last backwardsStorage document
        /// </summary>
        public BackwardsStorageDocumentType LastDocumentType { get; private set; } = BackwardsStorageDocumentType.None;
        #endregion


        #region Public Methods
        /// <summary>
        /// Returns the same array reference received by the constructor, not a copy.
        /// </summary>
        public byte[] GetRawCompressedBackwardsStorageDocument()
        {
            return this.backwardsStorageCompressedDocumentRaw;
        }
        public byte[] GetLastRawCompressedBackwardsStorageDocument()
        {
            // When no previous document was loaded, this returns the current document's bytes, so
            // the result is never null after successful construction.
            return this.lastBackwardsStorageCompressedDocumentRaw ?? this.backwardsStorageCompressedDocumentRaw;
        }


        public bool IsLastDocumentEmpty()
        {
            // LastDocumentType is None unless non-empty previous bytes were stored, so the first
            // test already decides the result and the length check only runs when data exists.
            return this.LastDocumentType == BackwardsStorageDocumentType.None || this.lastBackwardsStorageCompressedDocumentRaw.Length == 0;
        }


        /// <summary>
        /// Returns true only for a two-token path whose attribute exists on the first matching
        /// element; an attribute with an empty value still counts as existing.
        /// </summary>
        public bool ExistsField(string sectionAndField)
        {
            if (this.GetField(sectionAndField) is null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns true when at least one child of the section carries the attribute. It returns
        /// false for a bad path, a missing section, a section with no children, or children that
        /// all lack the attribute.
        /// </summary>
        public bool ExistsItemsField(string sectionAndField)
        {
            List<string> allDataItems = this.GetItemsField(sectionAndField);

            if (allDataItems is null)
            {
                return false;
            }

            for (int i = 0, listCount = allDataItems.Count; i < listCount; i++)
            {
                if (!(allDataItems[i] is null))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns true if any sub-item anywhere carries the attribute. It also returns false when
        /// the string lookup gives null, including when any item has no children.
        /// </summary>
        public bool ExistsSubItemsField(string sectionAndField)
        {
            List<List<string>> allDataSubItems = this.GetSubItemsField(sectionAndField);

            if (allDataSubItems is null)
            {
                return false;
            }

            for (int listItem = 0, listCount = allDataSubItems.Count; listItem < listCount; listItem++)
            {
                if (!(allDataSubItems[listItem] is null))
                {
                    for (int listSubItem = 0, listSubCount = allDataSubItems[listItem].Count; listSubItem < listSubCount; listSubItem++)
                    {
                        if (!(allDataSubItems[listItem][listSubItem] is null))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// The attribute argument must contain no dot, because a single token names an element.
        /// Example: "Header" returns the concatenated text of the first Header element.
        /// </summary>
        public string GetAttribute(string attribute)
        {
            // Get the section name
            string[] tokens = attribute.Split('.');
            if (tokens.Length != 1)
            {
                return null;
            }

            string section = tokens[0];

            // GetElementsByTagName searches the whole document in document order, so the first
            // match may be nested anywhere and later matches are ignored.
            XmlNodeList xmlNodeSection = this.backwardsStorageDocument.GetElementsByTagName(section);
            if (xmlNodeSection.Count == 0)
            {
                return null;
            }

            // InnerText joins the text of all descendants, so an element with child elements
            // returns their text run together.
            return xmlNodeSection[0].InnerText;
        }

        /// <summary>
        /// Expects exactly "Section.Field". Example: for a document containing the element Config
        /// with attribute Speed="5", "Config.Speed" returns "5", while "Config" or "A.B.C" return
        /// null.
        /// </summary>
        public string GetField(string sectionAndField)
        {
            // Get the section and field
            string[] tokens = sectionAndField.Split('.');
            if (tokens.Length != 2)
            {
                return null;
            }

            string section = tokens[0];
            string field = tokens[1];


            XmlNodeList xmlNodeSection = this.backwardsStorageDocument.GetElementsByTagName(section);
            if (xmlNodeSection.Count == 0)
            {
                return null;
            }

            // Only the first element with the section name is consulted, even if the document
            // repeats that name.
            XmlAttribute xmlField = xmlNodeSection[0].Attributes[field];
            if (xmlField == null)
            {
                return null;
            }

            return xmlField.Value;
        }
        /// <summary>
        /// Reads one attribute from every child node of the first matching section. Position i in
        /// the result corresponds to child i, and null marks children without the attribute.
        /// </summary>
        public List<string> GetItemsField(string sectionAndField)
        {
            List<string> allDataItems = new List<string>();

            // Get the section and field
            string[] tokens = sectionAndField.Split('.');
            if (tokens.Length != 2)
            {
                // A bad path and a missing section both give null, but a section with no children
                // gives an empty list, so callers can tell these cases apart.
                return null;
            }

            string section = tokens[0];
            string field = tokens[1];

            XmlNodeList xmlNodeSection = this.backwardsStorageDocument.GetElementsByTagName(section);
            if (xmlNodeSection.Count == 0)
            {
                return null;
            }

            // ChildNodes includes every node type in order, so each child node, not only each
            // element, takes one slot in the result.
            xmlNodeSection = xmlNodeSection[0].ChildNodes;

            for (int i = 0, listCount1 = xmlNodeSection.Count; i < listCount1; i++)
            {
                XmlAttribute xmlField = xmlNodeSection[i].Attributes[field];
                if (xmlField == null)
                {
                    allDataItems.Add(null);
                }
                else
                {
                    allDataItems.Add(xmlField.Value);
                }
            }

            return allDataItems;
        }
        /// <summary>
        /// Expects three tokens and walks section, then item, then the first child of each item,
        /// then that child's children. Example: "S.G.f" over S containing I, which contains G,
        /// which holds two X elements with f="1" and f="2", gives [["1","2"]].
        /// </summary>
        public List<List<string>> GetSubItemsField(string sectionAndField)
        {
            List<List<string>> allDataSubItems = new List<List<string>>();
            List<string> dataSubItems = new List<string>();

            // Get the section and field
            string[] tokens = sectionAndField.Split('.');
            if (tokens.Length != 3)
            {
                return null;
            }

            string section = tokens[0];
            string subSection = tokens[1];
            string field = tokens[2];

            XmlNodeList xmlNodeSection = this.backwardsStorageDocument.GetElementsByTagName(section);
            if (xmlNodeSection.Count == 0)
            {
                return null;
            }

            xmlNodeSection = xmlNodeSection[0].ChildNodes;

            for (int item = 0, listCount1 = xmlNodeSection.Count; item < listCount1; item++)
            {
                XmlNodeList xmlNodeItem = xmlNodeSection[item].ChildNodes;
                if (xmlNodeItem.Count == 0)
                {
                    // One item with no children makes the whole result null, discarding any items
                    // already collected.
                    return null;
                }

                // Only the first child of each item is descended into; other children of the item
                // are skipped.
                xmlNodeItem = xmlNodeItem[0].ChildNodes;

                // A fresh list is created per item so each inner list belongs to exactly one item.
                dataSubItems = new List<string>();

                for (int subItem = 0, listCount2 = xmlNodeItem.Count; subItem < listCount2; subItem++)
                {
                    XmlAttribute xmlField = xmlNodeItem[subItem].Attributes[field];
                    if (xmlField == null)
                    {
                        dataSubItems.Add(null);
                    }
                    else
                    {
                        dataSubItems.Add(xmlField.Value);
                    }
                }

                allDataSubItems.Add(dataSubItems);
            }

            return allDataSubItems;
        }

        /// <summary>
        /// Returns default for a missing field or for any conversion error, so a stored "abc" read
        /// as int gives 0, the same as a stored "0". Example: "42" read as int gives 42.
        /// </summary>
        public T GetField<T>(string sectionAndField)
        {
            string fieldData = this.GetField(sectionAndField);
            if (fieldData == null)
            {
                return default;
            }

            try
            {
                // byte[] cannot come from Convert.ChangeType on a string, so the value is first
                // parsed as hexadecimal text; a failure there also yields default.
                if (typeof(T) == typeof(byte[]))
                {
                    return (T)Convert.ChangeType(new HexadecimalUtils().HexadecimalToByteArray(fieldData), typeof(T));
                }
                else
                {
                    // Convert.ChangeType without a format provider uses the current culture, which
                    // affects how decimal separators are parsed.
                    return (T)Convert.ChangeType(fieldData, typeof(T));
                }

            }
            catch
            {
                return default;
            }
        }
        /// <summary>
        /// Converts each item independently. Example as int: ["1", null, "x"] gives [1, 0, 0],
        /// because a null converted to a value type and unparsable text both throw and are replaced
        /// by default.
        /// </summary>
        public List<T> GetItemsField<T>(string sectionAndField)
        {
            List<T> fieldData = new List<T>();
            List<string> allDataItems = this.GetItemsField(sectionAndField);
            if (allDataItems is null)
            {
                return null;
            }

            // Unlike the string overload, an empty list is turned into null here, so callers
            // cannot separate a missing section from a childless one.
            if (allDataItems.Count == 0)
            {
                return null;
            }

            for (int i = 0, listCount = allDataItems.Count; i < listCount; i++)
            {
                try
                {
                    // Only Convert.ChangeType is used here, without the hexadecimal path of
                    // GetField<T>.
                    fieldData.Add((T)Convert.ChangeType(allDataItems[i], typeof(T)));
                }
                catch
                {
                    fieldData.Add(default);
                }
            }

            return fieldData;
        }
        /// <summary>
        /// Keeps the nested shape of the string result and converts each cell separately. A failed
        /// cell becomes default, and an empty outer list is returned as empty rather than null.
        /// </summary>
        public List<List<T>> GetSubItemsField<T>(string sectionAndField)
        {
            List<List<T>> fieldData = new List<List<T>>();
            List<T> dataSubItems = new List<T>();

            List<List<string>> allDataSubItems = this.GetSubItemsField(sectionAndField);
            if (allDataSubItems is null)
            {
                return null;
            }

            for (int listItem = 0, listCount = allDataSubItems.Count; listItem < listCount; listItem++)
            {
                // The string lookup never adds a null inner list, so reading Count here relies on
                // that.
                int listSubCount = allDataSubItems[listItem].Count;

                dataSubItems = new List<T>();

                for (int listSubItem = 0; listSubItem < listSubCount; listSubItem++)
                {
                    try
                    {
                        dataSubItems.Add((T)Convert.ChangeType(allDataSubItems[listItem][listSubItem], typeof(T)));
                    }
                    catch
                    {
                        dataSubItems.Add(default);
                    }
                }

                fieldData.Add(dataSubItems);
            }

            return fieldData;
        }

        /// <summary>
        /// Results line up with the arguments by index, and null marks each path that did not
        /// resolve. An empty argument list gives an empty list.
        /// </summary>
        public List<string> GetFields(params string[] sectionAndFields)
        {
            int amount = sectionAndFields.Length;
            List<string> allData = new List<string>();

            for (int i = 0; i < amount; i++)
            {
                string data = this.GetField(sectionAndFields[i]);
                allData.Add(data);
            }

            return allData;
        }
        /// <summary>
        /// Keeps one entry per path in argument order, where null means a bad path or a missing
        /// section and an empty list means no children.
        /// </summary>
        public List<List<string>> GetItemsFields(params string[] sectionAndFields)
        {
            int amount = sectionAndFields.Length;
            List<List<string>> allData = new List<List<string>>();

            for (int i = 0; i < amount; i++)
            {
                List<string> data = this.GetItemsField(sectionAndFields[i]);
                allData.Add(data);
            }

            return allData;
        }
        /// <summary>
        /// Nests the per-path sub-item results in argument order; any path whose lookup fails
        /// contributes null.
        /// </summary>
        public List<List<List<string>>> GetSubItemsFields(params string[] sectionAndFields)
        {
            int amount = sectionAndFields.Length;
            List<List<List<string>>> allData = new List<List<List<string>>>();

            for (int i = 0; i < amount; i++)
            {
                List<List<string>> data = this.GetSubItemsField(sectionAndFields[i]);
                allData.Add(data);
            }

            return allData;
        }


        /// <summary>
        /// Same test as ExistsField, against the previous document.
        /// </summary>
        public bool LastExistsField(string sectionAndField)
        {
            if (this.LastGetField(sectionAndField) is null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Same rules as ExistsItemsField, applied to the previous document.
        /// </summary>
        public bool LastExistsItemsField(string sectionAndField)
        {
            List<string> allDataItems = this.LastGetItemsField(sectionAndField);

            if (allDataItems is null)
            {
                return false;
            }

            for (int i = 0, listCount = allDataItems.Count; i < listCount; i++)
            {
                if (!(allDataItems[i] is null))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Same rules as ExistsSubItemsField, applied to the previous document.
        /// </summary>
        public bool LastExistsSubItemsField(string sectionAndField)
        {
            List<List<string>> allDataSubItems = this.LastGetSubItemsField(sectionAndField);

            if (allDataSubItems is null)
            {
                return false;
            }

            for (int listItem = 0, listCount = allDataSubItems.Count; listItem < listCount; listItem++)
            {
                if (!(allDataSubItems[listItem] is null))
                {
                    for (int listSubItem = 0, listSubCount = allDataSubItems[listItem].Count; listSubItem < listSubCount; listSubItem++)
                    {
                        if (!(allDataSubItems[listItem][listSubItem] is null))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Same single-token rule as GetAttribute; reads the previous document, which is parsed
        /// only when the constructor loaded one.
        /// </summary>
        public string LastGetAttribute(string attribute)
        {
            // Get the section name
            string[] tokens = attribute.Split('.');
            if (tokens.Length != 1)
            {
                return null;
            }

            string section = tokens[0];

            // Uses the previous document's first matching element, in document order.
            XmlNodeList xmlNodeSection = this.lastBackwardsStorageDocument.GetElementsByTagName(section);
            if (xmlNodeSection.Count == 0)
            {
                return null;
            }

            return xmlNodeSection[0].InnerText;
        }

        /// <summary>
        /// Two-token attribute lookup, identical to GetField except that it reads the previous
        /// document.
        /// </summary>
        public string LastGetField(string sectionAndField)
        {
            // Get the section and field
            string[] tokens = sectionAndField.Split('.');
            if (tokens.Length != 2)
            {
                return null;
            }

            string section = tokens[0];
            string field = tokens[1];


            // Only the first Section element in the previous document is examined.
            XmlNodeList xmlNodeSection = this.lastBackwardsStorageDocument.GetElementsByTagName(section);
            if (xmlNodeSection.Count == 0)
            {
                return null;
            }

            XmlAttribute xmlField = xmlNodeSection[0].Attributes[field];
            if (xmlField == null)
            {
                return null;
            }

            return xmlField.Value;
        }
        /// <summary>
        /// Mirrors GetItemsField: one slot per child node of the first matching section in the
        /// previous document.
        /// </summary>
        public List<string> LastGetItemsField(string sectionAndField)
        {
            List<string> allDataItems = new List<string>();

            // Get the section and field
            string[] tokens = sectionAndField.Split('.');
            if (tokens.Length != 2)
            {
                return null;
            }

            string section = tokens[0];
            string field = tokens[1];

            XmlNodeList xmlNodeSection = this.lastBackwardsStorageDocument.GetElementsByTagName(section);
            if (xmlNodeSection.Count == 0)
            {
                return null;
            }

            // Every child node of the section takes one slot, so indexes line up with the previous
            // document's children.
            xmlNodeSection = xmlNodeSection[0].ChildNodes;

            for (int i = 0, listCount1 = xmlNodeSection.Count; i < listCount1; i++)
            {
                XmlAttribute xmlField = xmlNodeSection[i].Attributes[field];
                if (xmlField == null)
                {
                    allDataItems.Add(null);
                }
                else
                {
                    allDataItems.Add(xmlField.Value);
                }
            }

            return allDataItems;
        }
        /// <summary>
        /// Mirrors GetSubItemsField against the previous document; one childless item turns the
        /// whole result into null.
        /// </summary>
        public List<List<string>> LastGetSubItemsField(string sectionAndField)
        {
            List<List<string>> allDataSubItems = new List<List<string>>();
            List<string> dataSubItems = new List<string>();

            // Get the section and field
            string[] tokens = sectionAndField.Split('.');
            if (tokens.Length != 3)
            {
                return null;
            }

            string section = tokens[0];
            string subSection = tokens[1];
            string field = tokens[2];

            XmlNodeList xmlNodeSection = this.lastBackwardsStorageDocument.GetElementsByTagName(section);
            if (xmlNodeSection.Count == 0)
            {
                return null;
            }

            xmlNodeSection = xmlNodeSection[0].ChildNodes;

            for (int item = 0, listCount1 = xmlNodeSection.Count; item < listCount1; item++)
            {
                XmlNodeList xmlNodeItem = xmlNodeSection[item].ChildNodes;
                if (xmlNodeItem.Count == 0)
                {
                    return null;
                }

                // Descends only into the first child of each item, just like the current-document
                // version.
                xmlNodeItem = xmlNodeItem[0].ChildNodes;

                dataSubItems = new List<string>();

                for (int subItem = 0, listCount2 = xmlNodeItem.Count; subItem < listCount2; subItem++)
                {
                    XmlAttribute xmlField = xmlNodeItem[subItem].Attributes[field];
                    if (xmlField == null)
                    {
                        dataSubItems.Add(null);
                    }
                    else
                    {
                        dataSubItems.Add(xmlField.Value);
                    }
                }

                allDataSubItems.Add(dataSubItems);
            }

            return allDataSubItems;
        }

        /// <summary>
        /// Typed read from the previous document, with the same hexadecimal handling for byte[] and
        /// default on any failure.
        /// </summary>
        public T LastGetField<T>(string sectionAndField)
        {
            string fieldData = this.LastGetField(sectionAndField);
            if (fieldData == null)
            {
                return default;
            }

            try
            {
                // Hexadecimal text is decoded for byte[] because Convert.ChangeType cannot produce
                // an array from a string.
                if (typeof(T) == typeof(byte[]))
                {
                    return (T)Convert.ChangeType(new HexadecimalUtils().HexadecimalToByteArray(fieldData), typeof(T));
                }
                else
                {
                    return (T)Convert.ChangeType(fieldData, typeof(T));
                }
            }
            catch
            {
                return default;
            }
        }
        /// <summary>
        /// Like GetItemsField&lt;T&gt;, this returns null for both a missing section and a section
        /// with no children.
        /// </summary>
        public List<T> LastGetItemsField<T>(string sectionAndField)
        {
            List<T> fieldData = new List<T>();
            List<string> allDataItems = this.LastGetItemsField(sectionAndField);
            if (allDataItems is null)
            {
                return null;
            }

            if (allDataItems.Count == 0)
            {
                return null;
            }

            for (int i = 0, listCount = allDataItems.Count; i < listCount; i++)
            {
                try
                {
                    // A null entry converted to a value type throws and becomes default, so a
                    // missing attribute reads as 0 for int.
                    fieldData.Add((T)Convert.ChangeType(allDataItems[i], typeof(T)));
                }
                catch
                {
                    fieldData.Add(default);
                }
            }

            return fieldData;
        }
        /// <summary>
        /// Converts each cell of the previous document's nested result, replacing failures with
        /// default.
        /// </summary>
        public List<List<T>> LastGetSubItemsField<T>(string sectionAndField)
        {
            List<List<T>> fieldData = new List<List<T>>();
            List<T> dataSubItems = new List<T>();

            List<List<string>> allDataSubItems = this.LastGetSubItemsField(sectionAndField);
            if (allDataSubItems is null)
            {
                return null;
            }

            for (int listItem = 0, listCount = allDataSubItems.Count; listItem < listCount; listItem++)
            {
                // Inner lists from the string lookup are never null, so their Count is read
                // directly.
                int listSubCount = allDataSubItems[listItem].Count;

                dataSubItems = new List<T>();

                for (int listSubItem = 0; listSubItem < listSubCount; listSubItem++)
                {
                    try
                    {
                        dataSubItems.Add((T)Convert.ChangeType(allDataSubItems[listItem][listSubItem], typeof(T)));
                    }
                    catch
                    {
                        dataSubItems.Add(default);
                    }
                }

                fieldData.Add(dataSubItems);
            }

            return fieldData;
        }

        /// <summary>
        /// Positional results from the previous document, with null for each path that does not
        /// resolve.
        /// </summary>
        public List<string> LastGetFields(params string[] sectionAndFields)
        {
            int amount = sectionAndFields.Length;
            List<string> allData = new List<string>();

            for (int i = 0; i < amount; i++)
            {
                string data = this.LastGetField(sectionAndFields[i]);
                allData.Add(data);
            }

            return allData;
        }
        /// <summary>
        /// One entry per path in argument order, taken from the previous document.
        /// </summary>
        public List<List<string>> LastGetItemsFields(params string[] sectionAndFields)
        {
            int amount = sectionAndFields.Length;
            List<List<string>> allData = new List<List<string>>();

            for (int i = 0; i < amount; i++)
            {
                List<string> data = this.LastGetItemsField(sectionAndFields[i]);
                allData.Add(data);
            }

            return allData;
        }
        /// <summary>
        /// Nested results per path from the previous document, in argument order.
        /// </summary>
        public List<List<List<string>>> LastGetSubItemsFields(params string[] sectionAndFields)
        {
            int amount = sectionAndFields.Length;
            List<List<List<string>>> allData = new List<List<List<string>>>();

            for (int i = 0; i < amount; i++)
            {
                List<List<string>> data = this.LastGetSubItemsField(sectionAndFields[i]);
                allData.Add(data);
            }

            return allData;
        }
        #endregion
    }
}
