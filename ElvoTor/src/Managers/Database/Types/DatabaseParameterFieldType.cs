/*
 * Parameter field types; String is zero and therefore the default, and Long is a separate member
 * from BigInteger.
 */
using System;

namespace ElvoTor.Managers.Database.Types
{
    public enum DatabaseParameterFieldType
    {
        String,
        Boolean,
        Byte,
        Integer,
        BigInteger,
        Long,
        ByteArray,
        SmallDateTime,
        DateTime,
        GUID,
        Double
    }
}
