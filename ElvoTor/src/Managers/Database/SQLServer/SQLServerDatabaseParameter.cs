/*
 * Adapts a SqlParameter to the IDatabaseParameter interface. Each property setter stores the value
 * locally and writes it through to the native parameter, converting direction and field type into
 * ADO.NET enums. Reading Value returns the cached input or, for output directions, the value the
 * provider placed in the native parameter after execution. The To* methods read Value and convert
 * it, wrapping any conversion error in DatabaseManagerErrorOutputParameterConversionException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.SQLServer
{
    public class SQLServerDatabaseParameter : IDatabaseParameter, IDisposable
    {
        #region Public members

        protected string _Name = "";
        protected object _Value;
        protected int _Size;
        protected DatabaseParameterDirection _Direction;
        protected DatabaseParameterFieldType _FieldType;

        #endregion


        #region Protected members

        /// <summary>
        /// Created once per wrapper and exposed through NativeParameter so the command can add it
        /// to its parameter collection.
        /// </summary>
        private SqlParameter _SQLParameter;

        #endregion


        #region Constructor

        public SQLServerDatabaseParameter()
        {
            _SQLParameter = new SqlParameter();
        }

        public void Dispose()
        {
            _SQLParameter = null;
        }

        #endregion


        #region IDatabaseParameter overrided members

        public string Name
        {
            get
            {
                return(_Name);
            }

            set
            {
                _Name = value;
                _SQLParameter.ParameterName = value;
            }
        }

        public object Value
        {
            get
            {
                // Output and InputOutput values are set by the provider on the native parameter,
                // so the locally cached _Value would be stale for them.
                switch (Direction)
                {
                    case DatabaseParameterDirection.Input:
                        return (_Value);

                    case DatabaseParameterDirection.Output:
                    case DatabaseParameterDirection.InputOutput:
                        return (_SQLParameter.Value);
                }

                return (_Value);
            }

            set
            {
                _Value = value;
                _SQLParameter.Value = value;
            }
        }

        public int Size
        {
            get
            {
                return (_Size);
            }

            set
            {
                _Size = value;
                _SQLParameter.Size = value;
            }
        }

        public DatabaseParameterDirection Direction
        {
            get
            {
                return (_Direction);
            }

            set
            {
                _Direction = value;
                _SQLParameter.Direction = DatabaseParameterDirection2ParameterDirection(value);
            }
        }

        public DatabaseParameterFieldType FieldType
        {
            get
            {
                return (_FieldType);
            }

            set
            {
                _FieldType = value;
                _SQLParameter.DbType = DataBaseParameterFieldType2DBType(value);
            }
        }

        #endregion


        #region Public, read only methods

        public SqlParameter NativeParameter
        {
            get { return (_SQLParameter); }
        }

        #endregion


        #region IDatabaseParameter casting methods

        /// <summary>
        /// Convert.ToBoolean returns false for a null value, while DBNull.Value throws and is
        /// wrapped.
        /// </summary>
        public bool ToBool()
        {
            object value = Value;

            try
            {
                return (Convert.ToBoolean(value));
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorOutputParameterConversionException("Boolean", ex);
            }
        }

        public DateTime ToDateTime()
        {
            object value = Value;

            try
            {
                return (Convert.ToDateTime(value));
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorOutputParameterConversionException("DateTime", ex);
            }
        }

        /// <summary>
        /// Convert.ToInt32 returns 0 for null, rounds fractional numbers to the nearest even
        /// integer and throws on DBNull or overflow, which is wrapped.
        /// </summary>
        public int ToInteger()
        {
            object value = Value;

            try
            {
                return (Convert.ToInt32(value));
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorOutputParameterConversionException("Integer", ex);
            }
        }

        public long ToLong()
        {
            object value = Value;

            try
            {
                return (Convert.ToInt64(value));
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorOutputParameterConversionException("Long", ex);
            }
        }

        /// <summary>
        /// A null value casts to a null array without error; DBNull or any non-byte[] value fails
        /// the cast and is wrapped.
        /// </summary>
        public byte[] ToByteArray()
        {
            object value = Value;

            try
            {
                return ((byte[])value);
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorOutputParameterConversionException("ByteArray", ex);
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Anything other than InputOutput or Output maps to Input.
        /// </summary>
        private ParameterDirection DatabaseParameterDirection2ParameterDirection(DatabaseParameterDirection parameterDirection)
        {
            switch (parameterDirection)
            {
                case DatabaseParameterDirection.InputOutput:
                    return (ParameterDirection.InputOutput);

                case DatabaseParameterDirection.Output:
                    return (ParameterDirection.Output);
            }

            return (ParameterDirection.Input);
        }

        /// <summary>
        /// BigInteger and Long both map to Int64; SmallDateTime maps to DbType.DateTime and
        /// DateTime to DbType.DateTime2; any unlisted field type falls back to String.
        /// </summary>
        private DbType DataBaseParameterFieldType2DBType(DatabaseParameterFieldType parameterFieldType)
        {
            switch (parameterFieldType)
            {
                case DatabaseParameterFieldType.Boolean:
                    return (DbType.Boolean);

                case DatabaseParameterFieldType.ByteArray:
                    return (DbType.Binary);

                case DatabaseParameterFieldType.String:
                    return (DbType.String);

                case DatabaseParameterFieldType.Byte:
                    return (DbType.Byte);

                case DatabaseParameterFieldType.Integer:
                    return (DbType.Int32);

                case DatabaseParameterFieldType.BigInteger:
                    return (DbType.Int64);

                case DatabaseParameterFieldType.Long:
                    return (DbType.Int64);

                case DatabaseParameterFieldType.SmallDateTime:
                    return (DbType.DateTime);

                case DatabaseParameterFieldType.DateTime:
                    return (DbType.DateTime2);

                case DatabaseParameterFieldType.GUID:
                    return (DbType.Guid);

                case DatabaseParameterFieldType.Double:
                    return (DbType.Double);
            }

            return (DbType.String);
        }

        #endregion
    }
}
