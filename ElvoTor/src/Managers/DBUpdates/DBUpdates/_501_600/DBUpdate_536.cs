/*
 * Rewrites every row of accesses.AccessesRecords so that its PSSCode array holds two bytes per
 * cylinder instead of one. All rows are first read into five parallel lists. Each old code byte is
 * then turned into a 16-bit word through a fixed table. For Type 3 rows, a lookup in
 * cylinders.Cylinders decides which table variant applies. The table is then emptied and each row
 * is reinserted from the lists with only PSSCode changed. The order matters: the reader is closed
 * before the per-row lookups run, and every conversion finishes before the DELETE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.Interfaces;
namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
	//--- DBUpdate Log ---
	// 01/07/2022
	//     - change the accesses records to have 2 bytes per cylinder 
	//     - store the new access codes
	// ---
	[DBUpdateInformation(536, "change the accesses records to have 2 bytes per cylinder and store the new access codes")]
	public class DBUpdate_536 : DBUpdateBase
	{
		public DBUpdate_536() : base() { }
		///Executes the DBUpdate: 536: "change the accesses records to have 2 bytes per cylinder and store the new access codes"
		public override void Execute(IDatabaseConnection connection)
		{
			// Position ic in each of these five lists describes the same source row. The insert
			// loop reads them all by that one index, so they must stay the same length and in
			// step.
			List<int> akids = new List<int>() { };
			List<byte> types = new List<byte>() { };
			List<int> personids = new List<int>() { };
			List<int> cylids = new List<int>() { };
			List<byte[]> codes = new List<byte[]>() { };

			IDatabaseRows MySqlIDatabaseRows;
			// The ORDER BY on AKID, Type, PersonID and CID fixes the order of the lists, which is
			// also the order in which rows are reinserted.
			MySqlIDatabaseRows = connection.CreateQuery(@"SELECT ""AKID"", ""Type"",""PersonID"",""CID"",""PSSCode""
                                                          FROM ""accesses"".""AccessesRecords"" 
                                                          ORDER BY ""AKID"",""Type"",""PersonID"",""CID""" )
				.ExecuteQuery();

			int Count1 = MySqlIDatabaseRows.CountRows();
			// The loop counter only counts rows. Each pass reads the current row by column
			// position (0 to 4 in the SELECT order) and then advances with NextRow.
			for (int index = 1; index <= Count1; index++)
			{
				akids.Add(MySqlIDatabaseRows.GetInteger(0));//akid 
				types.Add(MySqlIDatabaseRows.GetByte(1));//type 
				personids.Add(MySqlIDatabaseRows.GetInteger(2));//personid 
				cylids.Add(MySqlIDatabaseRows.GetInteger(3));//cylid 
				// This is the old code array, one byte per cylinder. get_new_codes maps byte i to
				// bytes 2i and 2i+1 of the new array.
				codes.Add(MySqlIDatabaseRows.GetBytes(4));//code
				MySqlIDatabaseRows.NextRow();//Go to the next row in the table.
			}
			// The reader is closed before the loop below sends further queries on the same
			// connection.
			MySqlIDatabaseRows.Close();

			int tam = akids.Count;
			for ( int ic=0; ic<tam; ic++)
            {
				bool isIDEA = false;
				// Only Type 3 rows look up a cylinder, and they pass their PersonID as
				// ManufacturerID. Every other type keeps isIDEA false and gets the plain variants
				// of the table.
				if (types[ic]==3)
                {
					IDatabaseQuery myIDatabaseQuery = connection.CreateQuery(@"
                                    SELECT ""CLDType""
                                    FROM ""cylinders"".""Cylinders""
                                    WHERE ""AKID"" = @param_akid
                                      AND ""ManufacturerID"" = @param_manid
                                    LIMIT 1
                                ");
					IDatabaseQuery param_akid = myIDatabaseQuery.AddParameter("param_akid", DatabaseParameterFieldType.Integer, akids[ic]);
					IDatabaseQuery param_manid = myIDatabaseQuery.AddParameter("param_manid", DatabaseParameterFieldType.Integer, personids[ic]);
                    IDatabaseRows MySqlIDatabaseRows1 = myIDatabaseQuery.ExecuteQuery();
					// With LIMIT 1, only the first matching cylinder counts. isIDEA is true only
					// when its CLDType equals 3.
					isIDEA = MySqlIDatabaseRows1.GetByte(0) == 3;//cldtype
					MySqlIDatabaseRows1.Close();
				}
				
				byte[] newcode = get_new_codes(codes[ic], isIDEA);
				// The converted array replaces the old one in the same slot, so the insert loop
				// below writes the two-byte form.
				codes[ic] = newcode;				
            }

			// The table is emptied in one statement and rebuilt only from the in-memory lists.
			// AKID, Type, PersonID and CID come back unchanged, and only PSSCode differs.
			int result = connection.CreateQuery("DELETE FROM  \"accesses\".\"AccessesRecords\"").Execute();
			for (int ic = 0; ic < tam; ic++)
			{		
				// A fresh parameterised INSERT is built for each row. The returned row count is
				// stored in result but never checked.
				IDatabaseQuery myIDatabaseQuery = connection.CreateQuery(@"INSERT INTO ""accesses"".""AccessesRecords""
                         		  (""AKID"", ""Type"",""PersonID"",""CID"",""PSSCode"") 
                                  VALUES (@param_akid,@param_type,@param_personid,@param_cylid,@param_xcode)");
				IDatabaseQuery param_akid = myIDatabaseQuery.AddParameter("param_akid", DatabaseParameterFieldType.Integer, akids[ic]);
				IDatabaseQuery param_type = myIDatabaseQuery.AddParameter("param_type", DatabaseParameterFieldType.Byte, types[ic]);
				IDatabaseQuery param_personid = myIDatabaseQuery.AddParameter("param_personid", DatabaseParameterFieldType.Integer, personids[ic]);
				IDatabaseQuery param_cylid = myIDatabaseQuery.AddParameter("param_cylid", DatabaseParameterFieldType.Integer, cylids[ic]);
				IDatabaseQuery param_xcode = myIDatabaseQuery.AddParameter("param_xcode", DatabaseParameterFieldType.ByteArray, codes[ic]);
				result = myIDatabaseQuery.Execute();//Execute SQL Statement without dataset.
			}			
		}
		/// <summary>
		/// The output is exactly twice the input length, with the high byte of each word first. For
		/// example, an input of {0x15, 0x00} with isIDEA false gives the bytes of word (OFF, ON)
		/// followed by those of word (None, None).
		/// </summary>
		private byte[] get_new_codes(byte[] codes, bool isIDEA)
        {
			//convert from 1 byte to 2 byte per cylinder
			int tam = codes.Length;
			byte[] new_codes = new byte[tam * 2];
			byte cod = 0x00;
			UInt16 newcod = 0;
			int i = 0;
			int j = 0;
			// The do-while runs its body once before testing i < tam, so the first input byte is
			// read before any length check.
			do
			{
				cod = codes[i];
				newcod = get_Word_code(cod, isIDEA);
				// The high byte is the first-position access type and goes to j. The low byte is
				// the second-position type and goes to j+1.
				new_codes[j] = (byte)(newcod >> 8);
				new_codes[j + 1] = (byte)(newcod & 0xff);
				i++;
				j += 2;
			} while (i < tam);
			return new_codes;
		}
		/// <summary>
		/// Maps one old code byte to a pair of access types packed as a word. Codes 0x00 to 0x0D
		/// give a first position only, with None as the second. From 0x14 on, the decimal tens of
		/// the code pick the first position: 0x14 (20) is OFF, 0x1E (30) is ON, 0x28 (40) is
		/// Disabled, and so on up to 0x64 (100), which is ON_Plus. The next nine codes in each
		/// group pick the second position.
		/// </summary>
		private UInt16 get_Word_code(byte code, bool isIDEA)
        {
			switch (code)
			{
				case 0x00: return get_Word_code(Types.Accesses.AccessType.None, Types.Accesses.AccessType.None);
				// When isIDEA is true, the cases that branch on it use OFF_OFF and ON_ON in place
				// of OFF and ON, and OFF_Minus and OFF_Plus in place of Minus and Plus. Cases
				// without the branch give the same result for both kinds.
				case 0x01: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.None); else return get_Word_code(Types.Accesses.AccessType.OFF, Types.Accesses.AccessType.None);
				case 0x02: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.None); else return get_Word_code(Types.Accesses.AccessType.ON, Types.Accesses.AccessType.None);
				case 0x03: return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.None);
				case 0x04: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.None);
				case 0x05: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.None);
				case 0x06: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.None);
				case 0x09: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.None);
				case 0x0C: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.None);
				case 0x0D: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.None);

				// The OFF group runs from 0x14 to 0x1C. 0x15 with isIDEA false becomes (OFF, ON),
				// and with isIDEA true it becomes (OFF_OFF, ON_ON).
				case 0x14: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.OFF_OFF); else return get_Word_code(Types.Accesses.AccessType.OFF, Types.Accesses.AccessType.OFF);
				case 0x15: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.ON_ON); else return get_Word_code(Types.Accesses.AccessType.OFF, Types.Accesses.AccessType.ON);
				case 0x16: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.Disabled); else return get_Word_code(Types.Accesses.AccessType.OFF, Types.Accesses.AccessType.Disabled);
				case 0x17: return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.OFF_ON);
				case 0x18: return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.ON_OFF);
				case 0x19: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.OFF_Plus); else return get_Word_code(Types.Accesses.AccessType.OFF, Types.Accesses.AccessType.Plus);
				case 0x1A: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.OFF_Minus); else return get_Word_code(Types.Accesses.AccessType.OFF, Types.Accesses.AccessType.Minus);
				case 0x1B: return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.OFF_Minus);
				case 0x1C: return get_Word_code(Types.Accesses.AccessType.OFF_OFF, Types.Accesses.AccessType.ON_Plus);

				case 0x1E: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.OFF_OFF); else return get_Word_code(Types.Accesses.AccessType.ON, Types.Accesses.AccessType.OFF);
				case 0x1F: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.ON_ON); else return get_Word_code(Types.Accesses.AccessType.ON, Types.Accesses.AccessType.ON);
				case 0x20: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.Disabled); else return get_Word_code(Types.Accesses.AccessType.ON, Types.Accesses.AccessType.Disabled);
				case 0x21: return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.OFF_ON);
				case 0x22: return get_Word_code(Types.Accesses.AccessType.ON_ON,Types.Accesses.AccessType.ON_OFF);
				case 0x23: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.OFF_Minus); else return get_Word_code(Types.Accesses.AccessType.ON, Types.Accesses.AccessType.Minus);
				case 0x24: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.OFF_Plus); else return get_Word_code(Types.Accesses.AccessType.ON, Types.Accesses.AccessType.Plus);
				case 0x25: return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.OFF_Minus);
				case 0x26: return get_Word_code(Types.Accesses.AccessType.ON_ON, Types.Accesses.AccessType.ON_Plus);

				case 0x28: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.ON_ON); else return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.ON);
				case 0x29: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.OFF_OFF); else return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.OFF);
				case 0x2A: return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.OFF_ON);
				case 0x2B: return get_Word_code(Types.Accesses.AccessType.Disabled,Types.Accesses.AccessType.ON_OFF);
				case 0x2C: return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.Disabled);
				case 0x2D: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.OFF_Minus); else return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.Minus);
				case 0x2E: if (isIDEA) return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.OFF_Plus); else return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.Plus);
				case 0x2F: return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.OFF_Minus);
				case 0x30: return get_Word_code(Types.Accesses.AccessType.Disabled, Types.Accesses.AccessType.ON_Plus);

				case 0x32: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.ON_ON);
				case 0x33: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.OFF_OFF);
				case 0x34: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.Disabled);
				case 0x35: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.OFF_ON);
				case 0x36: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.ON_OFF);
				case 0x37: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.Minus);
				case 0x38: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.Plus);
				case 0x39: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.OFF_Minus);
				case 0x3A: return get_Word_code(Types.Accesses.AccessType.OFF_ON, Types.Accesses.AccessType.ON_Plus);

				case 0x3C: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.ON_ON);
				case 0x3D: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.OFF_OFF);
				case 0x3E: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.Disabled);
				case 0x3F: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.OFF_ON);
				case 0x40: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.ON_OFF);
				case 0x41: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.Minus);
				case 0x42: return get_Word_code(Types.Accesses.AccessType.ON_OFF,Types.Accesses.AccessType.Plus);
				case 0x43: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.OFF_Minus);
				case 0x44: return get_Word_code(Types.Accesses.AccessType.ON_OFF, Types.Accesses.AccessType.ON_Plus);

				// In the Minus and Plus groups, the second position uses plain ON and OFF whatever
				// the value of isIDEA.
				case 0x46: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.ON);
				case 0x47: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.OFF);
				case 0x48: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.Minus);
				case 0x49: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.Disabled);
				case 0x4A: return get_Word_code(Types.Accesses.AccessType.Minus,Types.Accesses.AccessType.OFF_ON);
				case 0x4B: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.ON_OFF);
				case 0x4C: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.Plus);
				case 0x4D: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.ON_Plus);
				case 0x4E: return get_Word_code(Types.Accesses.AccessType.Minus, Types.Accesses.AccessType.OFF_Minus);

				case 0x50: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.ON);
				case 0x51: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.OFF);
				case 0x52: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.Plus);
				case 0x53: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.OFF_ON);
				case 0x54: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.ON_OFF);
				case 0x55: return get_Word_code(Types.Accesses.AccessType.Plus,Types.Accesses.AccessType.Minus);
				case 0x56: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.OFF_Minus);
				case 0x57: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.ON_Plus);
				case 0x58: return get_Word_code(Types.Accesses.AccessType.Plus, Types.Accesses.AccessType.Disabled);

				case 0x5A: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.OFF_ON);
				case 0x5B: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.OFF_Minus);
				case 0x5C: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.OFF_OFF);
				case 0x5D: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.Plus);
				case 0x5E: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.ON_ON);
				case 0x5F: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.Minus);
				case 0x60: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.ON_OFF);
				case 0x61: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.ON_Plus);
				case 0x62: return get_Word_code(Types.Accesses.AccessType.OFF_Minus, Types.Accesses.AccessType.Disabled);

				case 0x64: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.ON_ON);
				case 0x65: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.OFF_OFF);
				case 0x66: return get_Word_code(Types.Accesses.AccessType.ON_Plus,Types.Accesses.AccessType.OFF_ON);
				case 0x67: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.ON_OFF);
				case 0x68: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.Minus);
				case 0x69: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.Plus);
				case 0x6A: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.ON_Plus);
				case 0x6B: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.OFF_Minus);
				case 0x6C: return get_Word_code(Types.Accesses.AccessType.ON_Plus, Types.Accesses.AccessType.Disabled);

				// Any byte outside the listed cases, such as 0x07, 0x13 or 0x1D, becomes the same
				// word as 0x00, that is (None, None).
				default: return get_Word_code(Types.Accesses.AccessType.None, Types.Accesses.AccessType.None);
			}
		}
		/// <summary>
		/// Each enum value is cast to a byte, so only its low 8 bits are kept. h is shifted into
		/// the high byte and l fills the low byte. For example, a high byte of 0x0A and a low byte
		/// of 0x03 give 0x0A03.
		/// </summary>
		private UInt16 get_Word_code(Types.Accesses.AccessType h, Types.Accesses.AccessType l)
        {
			return (UInt16)(((byte)h) << 8 | (byte)l);
		}
	}
}
