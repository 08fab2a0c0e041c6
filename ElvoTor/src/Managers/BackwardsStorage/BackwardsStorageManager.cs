/*
 * Stores one document per system ID in the database and reads it back. CreateDocumentInDatabase
 * and UpdateDocumentInDatabase turn an object into text. ELS and A2B data go through a
 * reflection-driven XML writer, while XML data goes through XmlSerializer. The text is then UTF-8
 * encoded, zip-compressed and sent to stored procedures. In the reflection writer, each top-level
 * property becomes a section element with version attributes taken from its type name; nested
 * objects become child elements or attributes, and list elements become repeated ELSSub elements.
 * The database and progress services are resolved lazily through the service locator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
	using System.Text.RegularExpressions;
	using System.Xml;
	using System.Xml.Serialization;
		using ElvoTor.Actions.Interfaces;
		using ElvoTor.FileFormats.SGUFIEngine.DataModel;
		using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons;
		using ElvoTor.FileFormats.XML.Sections;
	using ElvoTor.Managers.Base;
	using ElvoTor.Managers.BackwardsStorage.DataModel;
	using ElvoTor.Managers.BackwardsStorage.Interfaces;
	using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
		using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.Compression;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.ELS;
using ElvoTor.Utils.Hexadecimal;
	using ElvoTor.Utils.Version;



namespace ElvoTor.Managers.BackwardsStorage
{
    public class BackwardsStorageManager : ManagerBase, IBackwardsStorageManager
    {

        /// <summary>
        /// Resolved from the service locator on first use of the DatabaseManager property and
        /// cached. Every database call in this class goes through that property, not through this
        /// field.
        /// </summary>
        IDatabaseManager _DatabaseManager;
        private IDatabaseManager DatabaseManager
        {
            get
            {
                if (_DatabaseManager == null)
                {
                    _DatabaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                }
                return _DatabaseManager;
            }
        }

        /// <summary>
        /// Resolved and cached the same way, on first use of the ProgressViewActions property,
        /// which happens only while ELS or A2B text is written.
        /// </summary>
        private IProgressViewActions _ProgressViewActions = null;
        private IProgressViewActions ProgressViewActions
        {
            get
            {
                if (_ProgressViewActions == null)
                {
                    _ProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return _ProgressViewActions;
            }
        }

        /// <summary>
        /// One indexer is reused for every query: GetDocumentInDatabase passes it to ExecuteQuery
        /// and then uses it to map the returned rows to a BackwardsStorageDocument.
        /// </summary>
        BackwardsStorageFieldIndexer storeIndexer = new BackwardsStorageFieldIndexer();

        public void CreateDocumentInDatabase(int idSystem, BackwardsStorageDocumentType documentType, Object data)
        {
            string documentData = "";

			// A2B data goes through the same reflection writer as ELS; only the progress task
			// differs. Any other type except XML leaves the text empty, and that empty string is
			// still encoded, compressed and stored.
			if (documentType == BackwardsStorageDocumentType.ELS || documentType == BackwardsStorageDocumentType.A2B)
			{
				documentData = elsDocumentToString(data, documentType);
			}

			if (documentType == BackwardsStorageDocumentType.XML)
			{
				documentData = xmlDocumentToString(data);
			}


			// The same compressed bytes and type are passed as both the document and the last
			// document, so a newly created row starts with the two equal.
			byte[] dataBytes = Encoding.UTF8.GetBytes(documentData);
            dataBytes = new ZipCompression().Compress(dataBytes, false);

            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {

                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackwardsStorage.CreateDocument);
                    command.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, idSystem)
                            .AddParameter("@DocumentType", DatabaseParameterFieldType.Byte, documentType)
                            .AddParameter("@DocumentData", DatabaseParameterFieldType.ByteArray, dataBytes)
                            .AddParameter("@LastDocumentType", DatabaseParameterFieldType.Byte, documentType)
                            .AddParameter("@LastDocumentData", DatabaseParameterFieldType.ByteArray, dataBytes);

                    // Exactly one affected row is expected; any other count, including zero, is
                    // reported as an unknown database failure.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("ExceptionDBUnknownCause", null);
                    }
                }
                catch (DatabaseManagerBaseException dex)
                {
                    // Exceptions that are already database exceptions pass through so they are not
                    // wrapped twice; any other failure gets the create message key.
                    throw dex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("ExceptionDBCreateBackwardsStorageDocument", ex);
                }
            }

        }

		/// <summary>
		/// Sends caller-prepared bytes unchanged, with no conversion or compression here, and lets
		/// the document and last document differ. Nothing here checks that the bytes match the
		/// compressed form CreateDocumentInDatabase writes.
		/// </summary>
		public void CreateDocumentInDatabaseDirect(int idSystem, BackwardsStorageDocumentType documentType, byte[] data, BackwardsStorageDocumentType lastDocumentType, byte[] lastData)
		{
			using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
			{
				try
				{

					IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackwardsStorage.CreateDocument);
					command.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, idSystem)
							.AddParameter("@DocumentType", DatabaseParameterFieldType.Byte, documentType)
							.AddParameter("@DocumentData", DatabaseParameterFieldType.ByteArray, data)
							.AddParameter("@LastDocumentType", DatabaseParameterFieldType.Byte, lastDocumentType)
							.AddParameter("@LastDocumentData", DatabaseParameterFieldType.ByteArray, lastData);

					if (command.Execute() != 1)
					{
						throw new DatabaseManagerBaseException("ExceptionDBUnknownCause", null);
					}
				}
				catch (DatabaseManagerBaseException dex)
				{
					throw dex;
				}
				catch (Exception ex)
				{
					throw new DatabaseManagerBaseException("ExceptionDBCreateBackwardsStorageDocument", ex);
				}
			}
		}

		/// <summary>
		/// Converts and compresses exactly as CreateDocumentInDatabase does, but sends only the
		/// last-document type and data to the update procedure.
		/// </summary>
		public void UpdateDocumentInDatabase(int idSystem, BackwardsStorageDocumentType documentType, Object data)
        {

            string documentData = "";

			if (documentType == BackwardsStorageDocumentType.ELS || documentType == BackwardsStorageDocumentType.A2B)
			{
				documentData = elsDocumentToString(data, documentType);
			}

			if (documentType == BackwardsStorageDocumentType.XML)
			{
				documentData = xmlDocumentToString(data);
			}

			byte[] dataBytes = Encoding.UTF8.GetBytes(documentData);
			dataBytes = new ZipCompression().Compress(dataBytes, false);

			using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {

                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackwardsStorage.UpdateDocument);
                    command.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, idSystem)
                            .AddParameter("@LastDocumentType", DatabaseParameterFieldType.Byte, documentType)
                            .AddParameter("@LastDocumentData", DatabaseParameterFieldType.ByteArray, dataBytes);

                    // A count other than one, such as zero, raises the update exception.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("ExceptionDBUpdateBackwardsStorageDocument", null);
                    }
                }
                catch (DatabaseManagerBaseException dex)
                {
                    throw dex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("ExceptionDBUpdateBackwardsStorageDocument", ex);
                }
            }
        }

        /// <summary>
        /// The affected row count is read but not checked, so a count of zero raises nothing here;
        /// only provider failures become the delete exception.
        /// </summary>
        public void DeleteDocumentInDatabase(int idSystem)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {

                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackwardsStorage.DeleteDocument);
                    command.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    int deletedRows = command.Execute();
                }
                catch (DatabaseManagerBaseException dex)
                {
                    throw dex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("ExceptionDBDeleteBackwardsStorageDocument", ex);
                }
            }
        }

        public BackwardsStorageDocument GetDocumentInDatabase(int idSystem, IDatabaseConnection connection = null)
        {
            // Recorded before connection is reassigned, so the finally block closes and disposes
            // only a connection this method opened. A connection passed in by the caller stays
            // open for further commands.
            bool downstreamProvidedConnection = (connection != null);

            try
            {
                if (connection == null)
                {
                    connection = DatabaseManager.GenerateDatabaseConnection(true);
                }

                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackwardsStorage.GetDocument);
                    command.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows rows = command.ExecuteQuery(storeIndexer);
                    // The shared indexer both describes the query's columns and maps the rows to
                    // the returned document.
                    BackwardsStorageDocument document = storeIndexer.Read(rows);
                    rows.Close();
                    return document;
                }
                catch (Exception ex)
                {
                    // Every failure in the query, including an exception that is already a
                    // database exception, is wrapped again with the query message key.
                    throw new DatabaseManagerBaseException("ExceptionDBQueryBackwardsStorageDocument", ex);
                }
            }
            finally
            {
                if (!downstreamProvidedConnection && connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }

        }


        /// <summary>
        /// Writes the data as an XML document with a root element named data and one section per
        /// public property. Progress for SaveELS or SaveA2B advances once per property. The XML is
        /// written into a MemoryTributary and returned as a string.
        /// </summary>
        private string elsDocumentToString(Object data, BackwardsStorageDocumentType documentType)
        {

            MemoryTributary memoryTributary = new MemoryTributary();



            XmlWriterSettings settings = new XmlWriterSettings();


            // ELS and A2B data must both be SGUFIImportedData, or this cast throws. Photos are
            // replaced by empty arrays on the caller's own object, so they are left out of the
            // text and stay cleared after the call.
            foreach (SGUFISectionPersons_1_4 person in ((SGUFIImportedData)data).Persons)
            {
                person.Photo = new byte[0];
            }

            using (XmlWriter xmlWriter = XmlWriter.Create(memoryTributary, settings))
            {
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("data");                                          // Open Tag data

                // Each public property becomes one top-level section, in the order GetProperties
                // returns them.
                PropertyInfo[] properties = data.GetType().GetProperties();
                int propertiesLength = properties.Length;

                if (documentType == BackwardsStorageDocumentType.ELS)
                {
                    // The bar's maximum is the property count, XmlIgnore properties included. With
                    // 5 properties it runs from 0 to 5 and is set to 1, 2, 3, 4, 5 as each
                    // property is handled.
                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, propertiesLength, 0);
                }
                else
                {
                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, propertiesLength, 0);
                }

                for (int i = 0; i < propertiesLength; i++)
                {
                    if (documentType == BackwardsStorageDocumentType.ELS)
                    {
                        // Cancellation is checked before each section is written.
                        ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                        ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, propertiesLength, i + 1);
                    }
                    else
                    {
                        ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                        ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, propertiesLength, i + 1);
                    }

                    PropertyInfo property = properties[i];

                    // XmlIgnore is honoured only for these top-level properties; the nested
                    // writers below write every property they reach.
                    if (!isIgnoreSupported(property))
                    {
                        elsGenerateDocumentSection(xmlWriter, data, property);
                    }
                }

                xmlWriter.WriteEndElement();                                                  // Close Tad data
                xmlWriter.WriteEndDocument();
                xmlWriter.Flush();

            }


            // Decoded as UTF-8, the encoding XmlWriter uses under default settings.
            byte[] documentBytes = memoryTributary.ToArray();
            return Encoding.UTF8.GetString(documentBytes);
        }

        private string xmlDocumentToString(Object data)
        {
            // Any data that is not XMLExport makes this cast throw InvalidCastException before
            // anything is serialized.
            XMLExport xmlData = (XMLExport)data;


            XmlSerializer docSerializer = new XmlSerializer(typeof(XMLExport));


            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();


            // XmlSerializer writes UTF-8 to the stream, which is why the bytes are decoded as
            // UTF-8 below.
            docSerializer.Serialize(memoryStream, data);

            byte[] documentBytes = memoryStream.ToArray();
            return Encoding.UTF8.GetString(documentBytes);
        }


        /// <summary>
        /// Matches by the full name of the open IEnumerable&lt;T&gt; interface, so string
        /// (IEnumerable&lt;char&gt;) and arrays such as byte[] also count. Callers that must treat
        /// these as single values add their own checks.
        /// </summary>
        private bool isGenericListType(Type type)
        {
            if (type.GetInterface(typeof(IEnumerable<>).FullName) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The section name is always the given property name. Versions come from the type name, or
        /// from the element type's name for a list.
        /// </summary>
        private BackwardsStorageSectionInformation getElsSectionNameAndVersionInformation(Type type, String name)
        {
            BackwardsStorageSectionInformation sectionInformation = new BackwardsStorageSectionInformation();

            if (!isGenericListType(type))
            {
                // For a type named SGUFISectionPersons_1_4 the parts are SGUFISectionPersons, 1
                // and 4, giving major version 1 and minor version 4.
                string[] nameParts = type.Name.Split('_');

                //Name does not follow the convention of SGUFI
                if (nameParts.Length != 3)
                {
                    sectionInformation.Name = name;
                }
                else
                {
                    // With three parts, each version is parsed on its own. A part that is not an
                    // integer, e.g. 1a, makes only that version -1.
                    sectionInformation.Name = name;

                    try
                    {
                        sectionInformation.MajorVersion = Int32.Parse(nameParts[1]);
                    }
                    catch
                    {
                        sectionInformation.MajorVersion = -1;
                    }

                    try
                    {
                        sectionInformation.MinorVersion = Int32.Parse(nameParts[2]);
                    }
                    catch
                    {
                        sectionInformation.MinorVersion = -1;
                    }
                }
            }
            else
            {
                //It's a list
                Type[] nestedTypes = type.GetGenericArguments();
                // For List<SGUFISectionPersons_1_4> the element type gives versions 1 and 4, and
                // IsList is then set on the returned information.
                sectionInformation = getElsSectionNameAndVersionInformation(nestedTypes[0], name);
                sectionInformation.IsList = true;
            }
            return sectionInformation;
        }

        /// <summary>
        /// Opens an element named after the property and adds the two version attributes. It then
        /// writes either the nested object's values or one ELSSub child per list element, and
        /// closes the element.
        /// </summary>
        private void elsGenerateDocumentSection(XmlWriter xmlWriter, Object data, PropertyInfo property)
        {
            BackwardsStorageSectionInformation sectionInformation = getElsSectionNameAndVersionInformation(property.PropertyType, property.Name);

            xmlWriter.WriteStartElement(sectionInformation.Name);

            xmlWriter.WriteAttributeString(ELSLiterals.VersionMajor, sectionInformation.MajorVersion.ToString());
            xmlWriter.WriteAttributeString(ELSLiterals.VersionMinor, sectionInformation.MinorVersion.ToString());

            if (sectionInformation.Name == ELSLiterals.ELSSection)
            {
                // Only the ELS section also records the application version and the current date
                // in the current culture's short date form.
                xmlWriter.WriteAttributeString(ELSLiterals.ELSVersion, new VersionUtils().GetVersionNumber());
                xmlWriter.WriteAttributeString(ELSLiterals.CreationDate, DateTime.Now.ToShortDateString());

            }

            if (!sectionInformation.IsList)                                                        // Single section
            {
                // A single section gets the nested object's properties as attributes directly on
                // the section element, with no child elements.
                elsGenerateDocumentSectionProperties(xmlWriter, property, data);
            }
            else
            {
                Type[] args = property.PropertyType.GetGenericArguments();

                // Each list element becomes an ELSSub child. Cancellation is checked against the
                // SaveELS task before each element.
                foreach (var element in (IEnumerable)property.GetValue(data))
                {
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                    elsGenerateList(xmlWriter, element);
                }

            }

            xmlWriter.WriteEndElement();                                                          // Close Tag of Document Section
        }

        /// <summary>
        /// Wraps one list element in an ELSSub element and writes its properties inside it.
        /// </summary>
        private void elsGenerateList(XmlWriter xmlWriter, Object elementsData)
        {
            xmlWriter.WriteStartElement(ELSLiterals.ELSSubSection);                 // Open Tag ELSSub
            elsGenerateDocumentSectionProperties(xmlWriter, elementsData);
            xmlWriter.WriteEndElement();                                            // Close Tag ELSSub
        }

        private void elsGenerateDocumentSectionProperties(XmlWriter xmlWriter, Object data, PropertyInfo parentProperty)
        {
            // Writes a child element named after parentProperty that holds the nested object's
            // values, both scalars and list elements.
            xmlWriter.WriteStartElement(parentProperty.Name);                             // Open Tag ParentProperty.Name

            // A nested object that is not set, as a file of an older version leaves it, gives an
            // empty element.
            Object parentValue = parentProperty.GetValue(data);
            if (parentValue == null)
            {
                xmlWriter.WriteEndElement();
                return;
            }

            foreach (var nestedProperty in parentProperty.PropertyType.GetProperties())
            {
                // string is excluded because it is an IEnumerable<char>. For other enumerables,
                // each element is written as ELSSub directly inside this element, with no wrapper
                // named after the list property.
                if (isGenericListType(nestedProperty.PropertyType) && nestedProperty.PropertyType != typeof(string))
                {
                    foreach (var element in (IEnumerable)nestedProperty.GetValue(parentValue))
                    {
                        elsGenerateList(xmlWriter, element);
                    }
                }
                else
                {
                    elsGenerateDocumentSectionProperty(xmlWriter, nestedProperty, parentValue);
                }

            }

            xmlWriter.WriteEndElement();                                                  // Close Tag ParentProperty.Name
        }

        private void elsGenerateDocumentSectionProperty(XmlWriter xmlWriter, PropertyInfo propertyInfo, Object propertyData)
        {
            Object nestedData = propertyInfo.GetValue(propertyData);

            string propertyValue = elsGetDocumentValue(propertyInfo, nestedData);
            xmlWriter.WriteAttributeString(propertyInfo.Name, propertyValue);
        }

        /// <summary>
        /// Writes an object's serializable scalar properties first as attributes, then its other
        /// properties as child elements. The order matters because XmlWriter accepts attributes
        /// only before any child content of the element.
        /// </summary>
        private void elsGenerateDocumentSectionProperties(XmlWriter xmlWriter, Object data)
        {
            try
            {
                List<PropertyInfo> listProperties = new List<PropertyInfo>();

                PropertyInfo[] properties = data.GetType().GetProperties();

                for (int i = 0, j = properties.Length; i < j; i++)
                {
                    PropertyInfo property = properties[i];
                    // string and byte[] count as scalars here because both are serializable and
                    // not generic, so byte[] becomes a hexadecimal attribute. Generic enumerables
                    // and non-serializable types are deferred to the second loop.
                    if (property.PropertyType.IsSerializable && !(property.PropertyType.IsGenericType && isGenericListType(property.PropertyType)))
                    {
                        Object propertyData = property.GetValue(data);

                        string propertyValue = elsGetDocumentValue(property, propertyData);
                        // Removes control characters except tab, line feed and carriage return,
                        // plus DEL, which keeps XmlWriter from rejecting the attribute value.
                        propertyValue = Regex.Replace(propertyValue, @"[\x00-\x08\x0B\x0C\x0E-\x1F\x7F]", "");

                        xmlWriter.WriteAttributeString(property.Name, propertyValue);
                    }
                    else
                    {
                        listProperties.Add(property);
                    }
                }

                //Fillup simple types first, list types next
                for (int i = 0; i < listProperties.Count; i++)
                {
                    PropertyInfo listProperty = listProperties[i];
                    // A deferred generic enumerable becomes an element named after the property
                    // with one ELSSub per element; a null list still writes the empty element.
                    if (listProperty.PropertyType.IsGenericType && isGenericListType(listProperty.PropertyType))
                    {
                        xmlWriter.WriteStartElement(listProperty.Name);
                        IEnumerable listValue = (IEnumerable)listProperty.GetValue(data);
                        if (listValue != null)
                        {
                            foreach (var element in listValue)
                            {
                                elsGenerateList(xmlWriter, element);
                            }
                        }
                        xmlWriter.WriteEndElement();
                    }
                    else
                    {
                        // Any other deferred property, such as a non-serializable nested object,
                        // becomes a child element, which is left empty when its value is null.
                        elsGenerateDocumentSectionProperties(xmlWriter, data, listProperty);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Flattens the nested object's properties into attributes on the element already open,
        /// without filtering or nesting. This is how single top-level sections are written.
        /// </summary>
        private void elsGenerateDocumentSectionProperties(XmlWriter xmlWriter, PropertyInfo parentProperty, Object data)
        {

            PropertyInfo[] properties = parentProperty.PropertyType.GetProperties();
            Object nestedData = parentProperty.GetValue(data);

            for (int i = 0, j = properties.Length; i < j; i++)
            {
                PropertyInfo property = properties[i];
                Object nestedPropertyData = property.GetValue(nestedData);

                string propertyValue = elsGetDocumentValue(property, nestedPropertyData);
                xmlWriter.WriteAttributeString(property.Name, propertyValue);
            }
        }

        private string elsGetDocumentValue(PropertyInfo propertyInfo, Object propertyData)
        {
            string value = "";

            // A null byte array produces the same text as an empty one.
            if (propertyInfo.PropertyType == typeof(Byte[]))
            {
                if (propertyData == null)
                {
                    value = new HexadecimalUtils().ByteArrayToHexadecimal(new byte[0]);
                }
                else
                {
                    value = new HexadecimalUtils().ByteArrayToHexadecimal((Byte[])propertyData);
                }
            }
            else if (propertyInfo.PropertyType == typeof(DateTime))
            {
                // Only properties typed exactly DateTime use the ELS date format. A nullable
                // DateTime is a different type and falls through to the null or ToString branches.
                DateTime dateTime = (DateTime)propertyData;
                value = dateTime.ToString(ELSLiterals.DateTimeFormat);
            }
            else if (propertyData == null)
            {
                value = "";
            }
            else
            {
                // Other values use their own ToString, which for many types such as decimals
                // follows the current culture.
                value = propertyData.ToString();
            }

            return value;
        }

        /// <summary>
        /// Returns true when the property carries XmlIgnore, which makes elsDocumentToString skip
        /// that section.
        /// </summary>
        private bool isIgnoreSupported(PropertyInfo propertyInfo)
        {
            XmlIgnoreAttribute attribute = (XmlIgnoreAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(XmlIgnoreAttribute));

            if (attribute == null)
            {
                return false;
            }

            return true;
        }


    }
}
