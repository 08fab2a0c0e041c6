/*
 * Reads one task-list record, SGUFI section type TaskList at version 1.0, from a custom stream
 * reader into seventeen numeric properties. Read first lets the base section class consume its own
 * data, then checks the version guard, then reads the values in a fixed order that must match the
 * file layout. The properties are plain get/set wrappers with no validation, so callers see
 * exactly what the stream held.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.TaskList
{
	[SGUFISectionDataClass(SGUFISectionType.TaskList, 1, 0)]
	public class SGUFISectionTaskList_1_0 : SGUFISectionData
	{
		/// <summary>
		/// These are backing fields. Each keeps its default of zero until Read assigns it or a
		/// caller sets it.
		/// </summary>
		private int idSystem;
		private int pos;
		private short cylF;
		private int cylGr;
		private int cylUID;
		private short keyF;
		private int keyGr;
		private int keyUID;
		private int commandAnswer;
		private short cKeyF;
		private int cKeyGr;
		private int cKeyUID;
		private int taskMark;
		private int numPrevTL;
		private short taskToDo;
		private short status;
		private int pageSend;
		public int IDSystem
		{
			get
			{
				return idSystem;
			}
			set
			{
				idSystem = value;
			}
		}
		public int Pos
		{
			get
			{
				return pos;
			}
			set
			{
				pos = value;
			}
		}
		public short CylF
		{
			get
			{
				return cylF;
			}
			set
			{
				cylF = value;
			}
		}
		public int CylGr
		{
			get
			{
				return cylGr;
			}
			set
			{
				cylGr = value;
			}
		}
		public int CylUID
		{
			get
			{
				return cylUID;
			}
			set
			{
				cylUID = value;
			}
		}
		public short KeyF
		{
			get
			{
				return keyF;
			}
			set
			{
				keyF = value;
			}
		}
		public int KeyGr
		{
			get
			{
				return keyGr;
			}
			set
			{
				keyGr = value;
			}
		}
		public int KeyUID
		{
			get
			{
				return keyUID;
			}
			set
			{
				keyUID = value;
			}
		}
		public int CommandAnswer
		{
			get
			{
				return commandAnswer;
			}
			set
			{
				commandAnswer = value;
			}
		}
		public short CKeyF
		{
			get
			{
				return cKeyF;
			}
			set
			{
				cKeyF = value;
			}
		}
		public int CKeyGr
		{
			get
			{
				return cKeyGr;
			}
			set
			{
				cKeyGr = value;
			}
		}
		public int CKeyUID
		{
			get
			{
				return cKeyUID;
			}
			set
			{
				cKeyUID = value;
			}
		}
		public int TaskMark
		{
			get
			{
				return taskMark;
			}
			set
			{
				taskMark = value;
			}
		}
		public int NumPrevTL
		{
			get
			{
				return numPrevTL;
			}
			set
			{
				numPrevTL = value;
			}
		}
		public short TaskToDo
		{
			get
			{
				return taskToDo;
			}
			set
			{
				taskToDo = value;
			}
		}
		public short Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}
		public int PageSend
		{
			get
			{
				return pageSend;
			}
			set
			{
				pageSend = value;
			}
		}
		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// If CanReadMoreFields returns false for version 1.0, the method returns after
			// base.Read and every property below keeps zero.
			if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
			{
				return;
			}
			// There are seventeen values: five shorts and twelve integers. The width of each read
			// must match its property type and its slot in the record, because a wrong width
			// shifts every later value.
			IDSystem = reader.ReadInteger();
			Pos = reader.ReadInteger();
			// Cyl, Key and CKey each follow the same pattern of one short and then two integers:
			// F, then Gr, then UID.
			CylF = reader.ReadShort();
			CylGr = reader.ReadInteger();
			CylUID = reader.ReadInteger();
			KeyF = reader.ReadShort();
			KeyGr = reader.ReadInteger();
			KeyUID = reader.ReadInteger();
			CommandAnswer = reader.ReadInteger();
			CKeyF = reader.ReadShort();
			CKeyGr = reader.ReadInteger();
			CKeyUID = reader.ReadInteger();
			TaskMark = reader.ReadInteger();
			NumPrevTL = reader.ReadInteger();
			// TaskToDo and Status are the last two shorts, and PageSend closes the record as an
			// integer.
			TaskToDo = reader.ReadShort();
			Status = reader.ReadShort();
			PageSend = reader.ReadInteger();
		}
	}
}
