using ElvoTor.Managers.Database.Types;
using System;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// One command parameter, holding its name, value, size, direction and field type, with
    /// converters that read it as bool, DateTime, int, long or bytes.
    /// </summary>
    public interface IDatabaseParameter
    {
        String Name { get; set; }
        Object Value { get; set; }
        int Size { get; set; }

        DatabaseParameterDirection Direction { get; set; }
        DatabaseParameterFieldType FieldType { get; set; }

        bool ToBool();
        DateTime ToDateTime();
        int ToInteger();
        Int64 ToLong();
        byte[] ToByteArray();
    }
}
