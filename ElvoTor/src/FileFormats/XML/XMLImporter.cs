/*
 * Reads an exported XML file back into an XMLImportContext and applies it to the system. ParseFile
 * loads the whole file into memory and deserializes it as XMLExport, with DTD processing
 * prohibited. After that, SaveSystem or UpdateSystem passes the parsed context to a save or update
 * adapter. InsertedCKey, CKeyPDPort and, for saving only, SupportMode must be set beforehand,
 * because they are read at the moment of that call.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.FileFormats.XML.Interfaces;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.DependencyInjection;
using ILogManager = ElvoTor.Managers.Logs.Interfaces.ILogManager;

namespace ElvoTor.FileFormats.XML
{
	public class XMLImporter : IXMLImporter
	{
		/// <summary>
		/// Set by ParseFile; the same value is also copied onto the returned context.
		/// </summary>
		private XMLImportMode _importMode;

		private CLIQAPIElementIdentity _insertedCKey;

		private CLIQAPIPDPort _ckeyPDPort;

		private bool _supportMode;

		private readonly ILogManager _logManager = ServiceLocator.Current.GetService<ILogManager>();

		private ILogManager LogManager => _logManager;

		private XMLImportMode ImportMode
		{
			get
			{
				return _importMode;
			}
			set
			{
				_importMode = value;
			}
		}

		public CLIQAPIElementIdentity InsertedCKey
		{
			get
			{
				return _insertedCKey;
			}
			set
			{
				_insertedCKey = value;
			}
		}

		public CLIQAPIPDPort CKeyPDPort
		{
			get
			{
				return _ckeyPDPort;
			}
			set
			{
				_ckeyPDPort = value;
			}
		}

		/// <summary>
		/// Only SaveSystem passes this flag on; UpdateSystem ignores it.
		/// </summary>
		public bool SupportMode
		{
			get
			{
				return _supportMode;
			}
			set
			{
				_supportMode = value;
			}
		}

		/// <summary>
		/// Returns null on any failure, so callers must check the result before calling SaveSystem
		/// or UpdateSystem.
		/// </summary>
		public XMLImportContext ParseFile(string filePath, XMLImportMode importMode)
		{
			ImportMode = importMode;
			FileStream fileStream = null;
			try
			{
				XMLImportContext importContext = new XMLImportContext();
				fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				byte[] fileBytes = new byte[fileStream.Length];
				// A read that returns fewer bytes than the file length throws, which leads to the
				// null result below.
				if (fileStream.Read(fileBytes, 0, (int)fileStream.Length) != fileStream.Length)
				{
					throw new Exception("It wasn't possible to read the whole input file");
				}
				MemoryStream stream = new MemoryStream(fileBytes);
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLExport));
				// With DTDs prohibited and no resolver, a document that contains a DTD fails to
				// parse and yields null.
				XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
				using (XmlReader xmlReader = XmlReader.Create(stream, readerSettings))
				{
					importContext.Data = (XMLExport)xmlSerializer.Deserialize(xmlReader);
				}
				importContext.ImportMode = importMode;
				return importContext;
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
				return null;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Dispose();
					fileStream = null;
				}
			}
		}

		/// <summary>
		/// A new save adapter is created for each call; nothing is kept between calls except this
		/// importer's properties.
		/// </summary>
		public bool SaveSystem(XMLImportContext importContext)
		{
			XMLSaveAdapter xMLSaveAdapter = new XMLSaveAdapter();
			return xMLSaveAdapter.Save(importContext, InsertedCKey, CKeyPDPort, SupportMode);
		}

		public bool UpdateSystem(XMLImportContext importContext)
		{
			XMLUpdateAdapter xMLUpdateAdapter = new XMLUpdateAdapter();
			return xMLUpdateAdapter.Update(importContext, InsertedCKey, CKeyPDPort);
		}
	}
}
