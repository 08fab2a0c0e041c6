/*
 * Holds a whole SQL Server result set in memory and exposes it through a 1-based row cursor. The
 * constructor drains the SqlDataReader into object arrays, and the typed getters then read the
 * current row by column position. Those positions come from GetFieldIndex, which reads the column
 * names from the still-open reader on first use. NextRow, PreviousRow and Fetch all move the same
 * cursor, while HasRows() asks the reader and the other counts look at the loaded list. Failures
 * are rethrown wrapped in the database manager exceptions, with the cursor and column index
 * attached for value conversions.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.SQLServer
{
    public class SQLServerDatabaseRows : IDatabaseRows, IDisposable
    {
        private SqlDataReader reader;

        /// <summary>
        /// 1-based position of the current row in rows, where 0 means no row. Every getter reads
        /// rows[index-1], so with an empty result they all throw.
        /// </summary>
        private int index=0;

        /// <summary>
        /// The number of loaded rows that Fetch has moved the cursor onto so far.
        /// </summary>
        private int fetched=0;

        /// <summary>
        /// One object array per loaded row, in reader order, holding the values from
        /// SqlDataReader.GetValues, so null columns hold DBNull.Value.
        /// </summary>
        private List<Object[]> rows= new List<object[]>();
        private List<string> fieldNames= new List<string>();

        public SQLServerDatabaseRows(SqlDataReader reader)
        {
            this.reader = reader;
           
            // LoadFields reads the reader to its end, so every row is in memory before a caller
            // sees the object. The reader stays open so column names can still be read from it.
            LoadFields();
            
        }




        /// <summary>
        /// Closes and drops the reader. After this, Close, HasRows() and a first GetFieldIndex call
        /// fail because the reader is null, while the loaded rows stay readable.
        /// </summary>
        public void Dispose()
        {
            reader.Close();
            reader = null;
            
        }

        public void Close()
        {
            reader.Close();
        }




        public void AddRow(Object[] row)
        {
            try
            {
                rows.Add(row);

                // The first added row puts the cursor on row 1, so a non-empty result is already
                // positioned after construction and the getters work without any move. Later rows
                // leave the cursor where it is.
                if (index <= 0)
                { 
                                index = 1;                    
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorHandlingRowsException(e);
            }
            
        }




        public bool HasRows()
        {
            try
            {
                // Reports what the reader says about the result set rather than counting the
                // loaded list.
                return reader.HasRows;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorHandlingRowsException(e);
            }
            
        }

        public bool HasRows(int numRows)
        {
            try
            {        
                // True only on an exact match: with 3 loaded rows this gives true for 3 and false
                // for 2 or 4.
                return rows.Count == numRows;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorHandlingRowsException(e);
            }
            
        }

        public int CountRows()
        {
            try
            {           
                return rows.Count;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorHandlingRowsException(e);
            }
            
        }



        public bool NextRow()
        {
            try
            {
                // Stops at the last loaded row without moving. Because loading already put the
                // cursor on row 1, the first NextRow moves to row 2: with 3 rows, two calls
                // succeed and the third returns false.
                if (index >= this.CountRows())
                { 
                    return false;
                }

                index=index+1;
                return true;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorHandlingRowsException(e);
            }
            
        }

        public bool PreviousRow()
        {
            try
            {
                // Row 1 is the lowest position, so from row 1, or on an empty set, this returns
                // false and the cursor stays where it is.
                if (index <= 1)
                { 
                    return false;
                }

                index = index - 1;
                return true;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorHandlingRowsException(e);
            }
            
        }




        /// <summary>
        /// Moves the same cursor as NextRow onto the next loaded row that Fetch has not yet moved
        /// onto, row 1 first, so a loop while Fetch returns true visits every row once.
        /// </summary>
        public bool Fetch()
        {
            try
            {
                // fetched counts apart from index, so Fetch ignores moves made by NextRow or
                // PreviousRow. For example, with 3 rows, two NextRow calls put the cursor on row
                // 3, a first Fetch then moves it back to row 1, and the fourth Fetch returns
                // false.
                bool res=fetched < rows.Count;
                if (res)
                { 
                    fetched=fetched+1;
                    index=fetched;
                }
                return res;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorFetchingRowsException(e);
            }
            
        }


        public IDatabaseFieldIndexer FieldIndexer { get; set; }

        public int GetFieldIndex(string fieldName)
        {
            try
            {
                // Names are read from the reader only once, on the first lookup, and then cached,
                // so that first lookup has to happen before Dispose.
                if (fieldNames.Count == 0)
                { 
                                LoadFieldNames();
                }

                // Exact, case-sensitive match on the column name. A name that is not in the result
                // gives -1 instead of an exception, and the indexers keep -1 as their unset
                // marker.
                return fieldNames.IndexOf(fieldName);
                
            }
            catch (DatabaseManagerErrorGetFieldNamesDatabaseRowsException e)
            {
                // A failure while loading the names is passed on as it is, so it is not wrapped
                // again in a field-index exception.
                throw e;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerGetFieldIndexException(fieldName,e);
            }

        }





        public Object GetObject(int fieldIndex)
        {
            try
            {           
                return rows[index-1][fieldIndex];
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("object", index, fieldIndex, e);
            }

        }

        public Int16 GetShort(int fieldIndex)
        {
            try
            {           
                return (Int16)rows[index-1][fieldIndex];

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("Int16", index, fieldIndex, e);  
            }

        }

        public int GetInteger(int fieldIndex)
        { 
            try
            {           
                // Unboxing needs the exact stored type: an int column works, but a smallint or
                // bigint value, or DBNull, throws InvalidCastException. That is reported as a
                // conversion exception carrying the cursor position and the field index. GetShort,
                // GetLong, GetDouble and GetDecimal follow the same rule.
                return (int)rows[index-1][fieldIndex];

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("integer", index, fieldIndex, e);  
            }

        }

        public Int64 GetLong(int fieldIndex)
        {
            try
            {           
                return (Int64)rows[index-1][fieldIndex];

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("Int64", index, fieldIndex, e);  
            }

        }

        public double GetDouble(int fieldIndex)
        { 
            try
            {           
                return (double)rows[index-1][fieldIndex];

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("double", index, fieldIndex, e);  
            }

        }

        public decimal GetDecimal(int fieldIndex)
        { 
            try
            {           
                return (decimal)rows[index-1][fieldIndex];

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("decimal", index, fieldIndex, e);  
            }

        }

        public byte GetByte(int fieldIndex)
        { 
            try
            {           
                // Only a boxed byte, as a tinyint column yields, unboxes here, and the indexers
                // read their single-byte enum columns through this method.
                return (byte)rows[index-1][fieldIndex];

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("byte", index, fieldIndex, e);  
            }

        }

        public string GetString(int fieldIndex)
        { 
            try
            {
                // Null becomes an empty string. Otherwise the text loses trailing whitespace, such
                // as the padding of a fixed-width char column, and every single and double quote
                // is removed, so "it's  " comes back as "its".
                if (DBNull.Value == rows[index-1][fieldIndex])
                { 
                    return "";
                }
                else 
                { 
                    return rows[index-1][fieldIndex].ToString().TrimEnd().Replace("'","").Replace("\"","");
                }
          
            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("string", index, fieldIndex, e);  
            }

        }

        public bool GetBoolean(int fieldIndex)
        { 
            try
            {           
                // Convert.ToBoolean accepts bit columns and also numbers, where any nonzero value
                // is true.
                return Convert.ToBoolean(rows[index-1][fieldIndex]);

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("boolean", index, fieldIndex, e);  
            }

        }

        public byte[] GetBytes(int fieldIndex)
        { 
            try
            {  
                if (DBNull.Value == rows[index-1][fieldIndex])
                { 
                    return null;
                }
                else 
                { 
                   // For a non-null value this returns the array held in rows itself, so changing
                   // it changes the loaded row.
                   return (Byte[])rows[index-1][fieldIndex];
                }

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("Byte[]", index, fieldIndex, e);  
            }

        }

        public DateTime GetDateTime(int fieldIndex)
        { 
            try
            { 
                if (DBNull.Value == rows[index-1][fieldIndex])
                { 
                    return DateTime.MinValue;
                }
                else 
                { 
                    DateTime vale=(DateTime)rows[index-1][fieldIndex];

                    // A null and exactly 1900-01-01 00:00:00 both come back as DateTime.MinValue,
                    // so callers cannot tell them apart. Any other value, even one second later,
                    // is returned unchanged.
                    if (vale== new DateTime(1900,1,1,0,0,0))
                    { 
                        return DateTime.MinValue;
                    }
                    else 
                    {             
                        return vale;
                    }
                   
                }

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("DateTime", index, fieldIndex, e);  
            }

        }

        public TimeSpan GetTimeSpan(int fieldIndex)
        { 
            try
            { 
                if (DBNull.Value == rows[index-1][fieldIndex])
                { 
                    // Null becomes TimeSpan.MinValue, a negative span, not zero.
                    return TimeSpan.MinValue;
                }
                else 
                {             
                   return (TimeSpan)rows[index-1][fieldIndex];
                }

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("TimeSpan", index, fieldIndex, e);  
            }
        }



        public Guid GetGuid(int fieldIndex)
        { 
            try
            { 
                if (DBNull.Value == rows[index-1][fieldIndex])
                { 
                    // Null becomes Guid.Empty.
                    return Guid.Empty;
                }
                else 
                {             
                   return (Guid)rows[index-1][fieldIndex];
                }

            }
            catch (Exception e)
            { 
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException("Guid", index, fieldIndex, e);  
            }
        }

        private void LoadFieldNames()
        {
            try
            {
                // Names are taken from the reader's metadata in column order, so the position
                // IndexOf finds matches the slot in each row array.
                int fieldsCount = reader.FieldCount;

                for(int i = 0; i < fieldsCount; i++)
                { 
                    string fieldName=reader.GetName(i);
                    fieldNames.Add(fieldName);
                }
                
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorGetFieldNamesDatabaseRowsException(e);
            }
            
        }

        private void LoadFields()
        {
            int index = 0;

            int fieldCount = reader.FieldCount;

            // Each row is copied into a new array of FieldCount slots, and the loop ends when
            // reader.Read returns false, leaving the reader past the last row.
            while(reader.Read())
            {
                Object[] row=new Object[fieldCount];
                int recordCount=reader.GetValues(row);

                AddRow(row);

                index++;
            }
        }
    }
}
